/*
 * Implements copy, cut and paste of sections in a motion pattern. The copied section is kept in
 * the store under this controller's Key, and cut, release and paste are delegated to the pattern's
 * SectionManager. Availability depends on the pattern's error state and on whether the section
 * manager is in a start-section or point-data-section selection mode. The controller subscribes to
 * the section manager on construction, and UnregisterEvent detaches it.
 */
using System;
using System.ComponentModel;
using ModelService.Component.Motion;
using SyneRia.Core;
using Views.Common;
using BrareTraService.MMvvmLight;

namespace Views.Motion.ViewModel
{
    public class SectionCopyPasteController : CopyPasteControllerBase<SectionAbs>
    {
        private MotionPattern _motionPattern;

        public SectionCopyPasteController(MotionPattern motionPattern) : base("SectionCopyPasteController")
        {
            _motionPattern = motionPattern;

            RegisterEvent();
        }

        public override bool CanCopy
            => !_motionPattern.SectionManager.IsSelectingStartSection 
            && !_motionPattern.HasError 
            && !_motionPattern.SectionManager.IsSelectingPointDataSection;
        public override bool CanCut => CanCopy;
        /// <summary>
        /// Unlike copy, paste ignores the selection modes; it needs only an error-free pattern and
        /// data stored under Key.
        /// </summary>
        public override bool CanPaste => !_motionPattern.HasError && ContainsData(Key);


        protected override Action OnCopy => () =>
        {
            SectionAbs copySection = _motionPattern.SectionManager.SelectedSection;

            StoreCopyData(Key, copySection);
        };

        protected override Action<Guid> OnCut => (Guid id) =>
        {
            // The selected section is stored before CutSection is called with id.
            SectionAbs copySection = _motionPattern.SectionManager.SelectedSection;

            StoreCopyData(Key, copySection);
            _motionPattern.SectionManager.CutSection(id);
        };
        protected override Action<Guid> OnCutRelease => (Guid id) =>
        {
            _motionPattern.SectionManager.ReleaseCuttedSection(id);
        };

        protected override Action<Option<Guid>> OnPaste => (Option<Guid> id) =>
        {
            var copySection = RestoreCopyData(Key);

            // When the paste follows a cut, RemoveCuttedSection runs for that id before the stored
            // section is pasted. After a plain copy, id is empty and only the paste runs. If
            // nothing is stored, the paste step does nothing.
            id.Match(
                () => { },
                (cutID) =>
                {
                    _motionPattern.SectionManager.RemoveCuttedSection(cutID);
                });


            copySection.Match(
                () => { },
                (data) =>
                {
                    _motionPattern.SectionManager.Paste(data);
                });
        };


        private void RegisterEvent()
        {
            _motionPattern.SectionManager.PropertyChanged += OnTargetPropertyChanged;
            _motionPattern.SectionManager.AllSectionUpdated += OnAllSectionUpdated;
        }
        public void UnregisterEvent()
        {
            _motionPattern.SectionManager.AllSectionUpdated -= OnAllSectionUpdated;
            _motionPattern.SectionManager.PropertyChanged -= OnTargetPropertyChanged;
        }

        /// <summary>
        /// Only these two property names are passed on to the base handler; other section manager
        /// notifications are dropped.
        /// </summary>
        protected override void OnTargetPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(SectionManager.IsSelectingStartSection)
                || e.PropertyName == nameof(MotionPattern.HasError))
            {
                base.OnTargetPropertyChanged(sender, e);
            }
        }

        /// <summary>
        /// Any full section update clears the pending cut id.
        /// </summary>
        private void OnAllSectionUpdated(object sender, AllSectionUpdatedEventArgs args)
        {
            ResetCutID();
        }
    }
}
