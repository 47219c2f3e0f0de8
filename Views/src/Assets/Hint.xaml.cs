/*
 * Lets markup attach a caption and a description to a ContentControl and shows them as a hint in
 * the element's content. Only a change of Description rebuilds the hint, and it reads whatever
 * Caption holds at that moment. Caption should therefore be set before Description, because
 * changing Caption alone leaves the shown hint unchanged.
 */
using BrareTraService.Component;
using ModelService.Component.Tools;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Views.Assets
{
    public class Hint : UserControl
    {
        public static readonly DependencyProperty CaptionProperty = DependencyProperty.RegisterAttached("Caption", typeof(object), typeof(Hint), new FrameworkPropertyMetadata(null, null));
        public static readonly DependencyProperty DescriptionProperty = DependencyProperty.RegisterAttached("Description", typeof(object), typeof(Hint), new FrameworkPropertyMetadata(null, OnDescriptionChanged));

        public static object GetCaption( DependencyObject obj )
        {
            return obj.GetValue(CaptionProperty);
        }

        public static void SetCaption( DependencyObject obj, object value )
        {
            obj.SetValue(CaptionProperty, value);
        }

        public static object GetDescription( DependencyObject obj )
        {
            return obj.GetValue(DescriptionProperty);
        }

        public static void SetDescription( DependencyObject obj, object value )
        {
            obj.SetValue(DescriptionProperty, value);
        }

        /// <summary>
        /// Expects a ContentControl whose Caption and Description hold strings, because the casts
        /// fail for other value types. A null or empty description collapses the element. A later
        /// non-empty description makes it visible again and replaces Content with a new
        /// one-paragraph hint.
        /// </summary>
        private static void OnDescriptionChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            var target = d as ContentControl;
            if (String.IsNullOrEmpty((string)GetDescription(target)))
            {
                target.Visibility = Visibility.Collapsed;
                return;
            }
            if (target.Visibility == Visibility.Collapsed)
            {
                target.Visibility = Visibility.Visible;
            }

            var control = new BrareTraService.Component.Hint(new[] { new BrareTraService.Component.Paragraph((string)GetCaption(target), (string)GetDescription(target)) }, "Hint");
            target.Content = control;
        }
    }
}
