// Stand-in for ComponentOne (C1.WPF.MediaPlayer): a plain stand-in hosting a WPF MediaElement.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;

namespace C1.WPF.MediaPlayer
{
    /// <summary>
    /// A media file to play, with its title.
    /// </summary>
    public class C1MediaItem
    {
        public string Title { get; set; }

        public Uri MediaSource { get; set; }
    }

    /// <summary>
    /// Plays the first of its Items in a MediaElement; a click starts or pauses it.
    /// </summary>
    public class C1MediaPlayer : ContentControl
    {
        private readonly MediaElement _media = new MediaElement
        {
            LoadedBehavior = MediaState.Manual,
            UnloadedBehavior = MediaState.Stop,
        };
        private bool _playing;

        public C1MediaPlayer()
        {
            Content = _media;
            Items.CollectionChanged += (s, e) =>
            {
                if (_media.Source == null)
                {
                    _media.Source = Items.FirstOrDefault()?.MediaSource;
                }
            };
            _media.MediaEnded += (s, e) =>
            {
                _media.Stop();
                _playing = false;
            };
        }

        public ObservableCollection<C1MediaItem> Items { get; } = new ObservableCollection<C1MediaItem>();

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (_playing)
            {
                _media.Pause();
            }
            else
            {
                _media.Play();
            }
            _playing = !_playing;
        }
    }
}
