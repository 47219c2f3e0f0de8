/*
 * Routes copy, cut and paste from the motion pattern view to one of two controllers: the list
 * controller while SelectedPanel is MotionPanel.List, and the section controller for any other
 * panel. The manager subscribes to both controllers and to the view model. A binding on its
 * CanCopy, CanCut or CanPaste is therefore told to re-read when a controller reports a change, or
 * when the selected panel or error state changes. UnregisterEvent detaches these handlers and the
 * section controller's own subscriptions.
 */
using System.ComponentModel;
using GalaSoft.MvvmLight;
using Views.Common;

namespace Views.Motion.ViewModel
{
    public class CopyPasteManager : ObservableObject
    {
        private MotionPatternViewModel _motionPatternViewModel;
        private ListCopyPasteController _listCopyPasteController;
        private SectionCopyPasteController _copyPasteController;


        public CopyPasteManager(MotionPatternViewModel model)
        {
            _motionPatternViewModel = model;
            _copyPasteController = new SectionCopyPasteController(model.MotionPattern);
            _listCopyPasteController = new ListCopyPasteController(model.SectionListSetting);
            RegisterEvent();
        }

        /// <summary>
        /// Evaluated on every access, so each Can* read and each command goes to whichever
        /// controller matches the panel selected at that moment.
        /// </summary>
        private ICopyPasteController Current => _motionPatternViewModel.SelectedPanel == MotionPanel.List ? _listCopyPasteController : (ICopyPasteController)_copyPasteController;

        private void RegisterEvent()
        {
            _copyPasteController.PropertyChanged += OnPropertyChanged;
            _listCopyPasteController.PropertyChanged += OnPropertyChanged;
            _motionPatternViewModel.PropertyChanged += OnPropertyChanged;

        }

        public void UnregisterEvent()
        {
            _motionPatternViewModel.PropertyChanged -= OnPropertyChanged;
            _listCopyPasteController.PropertyChanged -= OnPropertyChanged;
            _copyPasteController.PropertyChanged -= OnPropertyChanged;
            _copyPasteController.UnregisterEvent();
        }


        /// <summary>
        /// Controller notifications are forwarded under the same name. A panel switch or a
        /// HasErrors change re-raises all three, because Current may now point at the other
        /// controller.
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ICopyPasteController.CanCopy) 
                || e.PropertyName == nameof(ICopyPasteController.CanCut) 
                || e.PropertyName == nameof(ICopyPasteController.CanPaste))
            {
                RaisePropertyChanged(e.PropertyName);
            }
            else if (e.PropertyName == nameof(MotionPatternViewModel.SelectedPanel) || e.PropertyName == "HasErrors")
            {
                RaisePropertyChanged(nameof(ICopyPasteController.CanCopy));
                RaisePropertyChanged(nameof(ICopyPasteController.CanCut));
                RaisePropertyChanged(nameof(ICopyPasteController.CanPaste));
            }
        }


        public bool CanCopy => Current.CanCopy;
        public bool CanCut => Current.CanCut;
        public bool CanPaste => Current.CanPaste;

        public void Copy() => Current.Copy();
        public void Cut() => Current.Cut();
        public void Paste() => Current.Paste();
    }
}
