/*
 * Adapts copy and paste for the section list panel by forwarding them to the SectionListSetting
 * copy and paste commands, passing itself as the command parameter.
 */
using System;
using Views.Common;
using SyneRia.Core;

namespace Views.Motion.ViewModel
{
    public class ListCopyPasteController : CopyPasteControllerBase<string>
    {
        public SectionListSetting SectionListSetting { get; }

        public ListCopyPasteController(SectionListSetting sectionListSetting) : base("ListCopyPasteController")
        {
            SectionListSetting = sectionListSetting;
        }

        /// <summary>
        /// Copy is always offered and cut never is, which is why the cut callbacks below do
        /// nothing; paste availability comes from SectionListSetting.
        /// </summary>
        public override bool CanCopy => true;
        public override bool CanCut => false;
        public override bool CanPaste => SectionListSetting.CanPaste;


        protected override Action OnCopy => () =>
        {
            SectionListSetting.CopyCommand?.Execute(this);
        };

        protected override Action<Guid> OnCut => (Guid id) =>
        {
        };

        protected override Action<Guid> OnCutRelease => (Guid id) =>
        {
        };

        protected override Action<Option<Guid>> OnPaste => (Option<Guid> id) =>
        {
            SectionListSetting.PasteCommand?.Execute(this);
        };
    }
}
