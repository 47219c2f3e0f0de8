/*
 * Handles copy, cut and paste of project tree items on top of CopyPasteControllerBase, using a
 * clipboard key. It caches a CopyItemCount that records the group and axis counts of the copied
 * item. Copy and cut set the count from the current item. A clipboard change resets it to None
 * when the key is absent or the clipboard text matches no item in the project, and CanPaste
 * restores it lazily from stored data. Cut tags the current item with an ID, and a paste that
 * carries that ID removes the cut item from the project.
 */
using System;
using System.Linq;
using SyneRia.Core;
using SyneRia.Extensions;
using Views.Common;

namespace Views.Project
{
    public class PrjCopyPasteController : CopyPasteControllerBase<MAxisAbs>
    {
        public PrjCopyPasteController(ProjectManager prj) : base(nameof(PrjCopyPasteController))
        {
            this.Project = prj;
            this.CopyItemCount = Views.Project.CopyItemCount.None;
        }

        private ProjectManager Project { get; }

        private CopyItemCount CopyItemCount { get; set; }

        public override bool CanCopy => this.Project.CanCopy();

        public override bool CanCut => this.Project.CurrentItem.CanRemove;

        public override bool CanPaste
        {
            get
            {
                // The getter has a side effect: when the cache is None and clipboard data exists,
                // the count is rebuilt from it. None is a shared instance compared by reference,
                // so a count built from an item with zero groups and axes is not treated as None.
                if (this.CopyItemCount == CopyItemCount.None)
                {
                    if (!ContainsData(Key))
                    {
                        return false;
                    }
                    this.CopyItemCount = new CopyItemCount(RestoreCopyData(Key).GetOr(() => null));
                }
                // Once data is available, pasting is allowed only in a multi-axis project.
                return this.Project.IsMultiPrj;
            }
        }

        protected override void OnClipboardChanged()
        {
            if (!ContainsData(Key))
            {
                this.CopyItemCount = CopyItemCount.None;
            }
            else
            {
                var clip = GetClipboardString(Key);
                // The clipboard text is compared with each descendant's XML serialisation; when
                // none matches, the cache is cleared.
                if (!this.Project.Root.DescendantsList.Any(child => child.SerializeToXML().Equals(clip)))
                {
                    this.CopyItemCount = CopyItemCount.None;
                }
            }
            base.OnClipboardChanged();
        }

        protected override Action OnCopy
        {
            get
            {
                // The count is recorded when the action is fetched, while the returned action
                // reads CurrentItem only when it is invoked.
                this.CopyItemCount = new CopyItemCount(this.Project.CurrentItem);
                return () => StoreCopyData(Key, this.Project.CurrentItem);
            }
        }

        protected override Action<Guid> OnCut
        {
            get
            {
                return id =>
                {
                    this.CopyItemCount = new CopyItemCount(this.Project.CurrentItem);
                    StoreCopyData(Key, this.Project.CurrentItem);
                    // The cut ID lets a later paste find and remove the original item.
                    this.Project.CurrentItem.CutID = id;
                };
            }
        }

        protected override Action<Option<Guid>> OnPaste
        {
            get
            {
                // Without a cut ID nothing happens; otherwise the cut item is removed, which turns
                // the paste into a move.
                return id => id.Match(() => { }, cutID => this.Project.RemoveCuttedItem(cutID));
            }
        }

        public Option<MAxisAbs> CopyData => RestoreCopyData(Key);

        /// <summary>
        /// Ignores the given ID and has the project release its cut item.
        /// </summary>
        protected override Action<Guid> OnCutRelease => _ => { this.Project.ReleaseCuttedItem(); };

        public void UpdateStatus()
        {
            this.RaisePropertyChanged(nameof(this.CanCopy));
            this.RaisePropertyChanged(nameof(this.CanCut));
            this.RaisePropertyChanged(nameof(this.CanPaste));
        }

        /// <summary>
        /// Clears the cut ID on both the controller and the item.
        /// </summary>
        public void ReleaseCutId(MAxisAbs item)
        {
            this.CutID = Option<Guid>.None;
            item.ReleaseCutID();
        }
    }

    /// <summary>
    /// Immutable snapshot of an item's group and axis counts; None holds zeros for both.
    /// </summary>
    public class CopyItemCount
    {
        public CopyItemCount(MAxisAbs copyItem)
        {
            this.GroupCount = copyItem.GroupCount;
            this.AxisCount = copyItem.AxisCount;
        }

        private CopyItemCount()
        {
            this.GroupCount = 0;
            this.AxisCount = 0;
        }

        public int GroupCount { get; }

        public int AxisCount { get; }

        public static readonly CopyItemCount None = new CopyItemCount();
    }
}
