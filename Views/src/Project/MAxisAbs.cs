/*
 * Forms the shared base for nodes in an axis tree, where each node holds its parent group and
 * works out its depth and topmost group by walking parent links up to the root. It also holds
 * calculation state. Setting CalculationStatus re-raises change notifications for every property
 * derived from it and broadcasts the new status on the project messenger under the token
 * "CalculationStatus". The result and candidate counts feed the progress text shown while
 * calculating, and the derived class's CreateCandidateMessage supplies the text at other times. A
 * cut marker is kept as a Guid, with Guid.Empty meaning not cut.
 */
using System;
using System.Runtime.Serialization;
using GalaSoft.MvvmLight.Messaging;
using ModelService.Calculation;
using ModelService.Component.Project;
using SyneRia.Core;
using BrareTra.Localization;
using BrareTraService.MMvvmLight;

namespace Views.Project
{
    [DataContract(Namespace = "")]
    [KnownType(typeof(MAxis))]
    [KnownType(typeof(MAxisGroup))]
    public abstract class MAxisAbs : SerializableObservableObject
    {

        /// <summary>
        /// Fixed limit of 32 for names; nothing in this class applies it to Name.
        /// </summary>
        public static int NameLengthLimit
        {
            get
            {
                return 32;
            }
        }

        public abstract string Name { get; set; }
        private Guid _cutID = Guid.Empty;

        public MAxisGroup Parent { get; set; }

        /// <summary>
        /// Requires Parent to be set; the result is the ancestor group sitting directly under the
        /// root.
        /// </summary>
        public MAxisGroup TopParent
        {
            get { return GetTopGroup(Parent); }
        }

        /// <summary>
        /// A node whose Parent is the root has depth 1, and one whose Parent's Parent is the root
        /// has depth 2.
        /// </summary>
        public int Depth
        {
            get { return GetDepth(Parent, 0); }
        }

        public abstract bool HasChildren { get; }

        public abstract int SortOrder { get; set; }

        public abstract bool IsComplete { get; }

        /// <summary>
        /// True only for the ServoPack system type.
        /// </summary>
        public bool IsNotCommonBus
        {
            get { return SystemType == MultiAxisType.ServoPack; }
        }

        public abstract MultiAxisType SystemType { get; }

        private CalculationStatus _calculationStatus;
        public CalculationStatus CalculationStatus
        {
            get { return _calculationStatus; }
            // The dependent properties are computed from the status, so each is re-raised after
            // storing it. The messenger send comes last, so listeners see the status already
            // stored.
            protected set
            {
                Set(ref _calculationStatus, value);
                RaisePropertyChanged("IsCalculating");
                RaisePropertyChanged("CalculationMessage");
                RaisePropertyChanged("CandidateMessage");
                RaisePropertyChanged("CancelCommandIsEnabled");
                RaisePropertyChanged("CancelCommandHintVisible");
                ProjectMessenger.Send(CalculationStatus, "CalculationStatus");
            }
        }
        public bool IsCalculating
        {
            // Calculating, Editing and FixEditing all count as busy, but a requested cancel masks
            // all three.
            get { return (CalculationStatus == CalculationStatus.Calculating || CalculationStatus == CalculationStatus.Editing || CalculationStatus == CalculationStatus.FixEditing) && !IsCalculationCancel; }
        }

        private int _calculationResultCount;
        public string CalculationMessage
        {
            get {
                if(IsCalculating)
                {
                    // With 3 results out of 10 candidate series this gives "[<translated
                    // label>(3/10)...]". If the translate delegate is unset, the null-conditional
                    // yields null and that slot formats as empty.
                    return string.Format("[{0}({1}/{2})...]", TranslateExtension.Translate?.Invoke("Calculating", false), _calculationResultCount.ToString(), _candidateSeriesCount.ToString());
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public string CandidateMessage
        {
            get
            {
                // Empty while busy; otherwise the derived class builds the text.
                if (IsCalculating == true) return string.Empty;

                return CreateCandidateMessage();
            }
        }

        private bool _isCalculationCancel = false;
        public bool IsCalculationCancel
        {
            get { return _isCalculationCancel; }
            set { Set(ref _isCalculationCancel, value); }
        }

        public bool IsCalculationDuringuCancel
        {
            // True after non-convergence or once a cancel has been requested.
            get { return CalculationStatus == CalculationStatus.NonConvergence || IsCalculationCancel; }
        }

        public bool CancelCommandIsEnabled
        { get { return IsCalculating || IsCalculationDuringuCancel; } }
        public bool CancelCommandHintVisible
        { get { return IsCalculating; } }


        public int CalculationResultCount 
        {
            get { return _calculationResultCount; }
            // Only the two message properties that embed the counts are re-raised.
            protected set
            {
                _calculationResultCount = value;
                RaisePropertyChanged("CalculationMessage");
                RaisePropertyChanged("CandidateMessage");
            }
        }

        private int _candidateSeriesCount;
        public int CandidateSeriesCount
        { 
            get { return _candidateSeriesCount; }
            protected set
            {
                _candidateSeriesCount = value;
                RaisePropertyChanged("CalculationMessage");
                RaisePropertyChanged("CandidateMessage");
            }
        }

        public abstract int GroupCount { get; }

        public abstract int ChildGroupCount { get; }

        public abstract int AxisCount { get; }

        public abstract IMessenger ProjectMessenger { get; }

        public abstract bool HasCandidates { get; }

        public abstract bool IsSelectedPartnerGearBox { get; }

        public bool CanRemove
        {
            // Removal is allowed only while the parent has more than one child, so a group keeps
            // at least one member; Parent must be set.
            get { return Parent.ChildCount > 1; }
        }

        public Guid CutID 
        {
            get { return _cutID; }
            // IsCutted is derived from this Guid, so it is re-raised on every assignment.
            set
            {
                _cutID = value;
                RaisePropertyChanged("IsCutted");
            }
        }

        public bool IsCutted
        {
            get { return CutID != Guid.Empty; }
        }

        /// <summary>
        /// Nullable and starts as true.
        /// </summary>
        private bool? _isPrintTarget = true;
        public bool? IsPrintTarget
        {
            get { return _isPrintTarget; }
            set { Set(ref _isPrintTarget, value); }
        }

        public void ReleaseCutID()
        {
            CutID = Guid.Empty;
        }

        /// <summary>
        /// Adds one for each group climbed, including the root itself.
        /// </summary>
        private static int GetDepth(MAxisGroup parent, int depth)
        {
            if (parent.IsRoot)
            {
                return depth + 1;
            }

            return GetDepth(parent.Parent, depth + 1);
        }

        /// <summary>
        /// Climbs until it reaches a group whose own Parent is the root, so the root itself is
        /// never returned.
        /// </summary>
        private static MAxisGroup GetTopGroup(MAxisGroup group)
        {
            if (group.Parent.IsRoot)
            {
                return group;
            }

            return GetTopGroup(group.Parent);
        }

        public abstract void AcceptChanges();

        public abstract bool IsModify();

        public abstract void RegisterEvent();

        public abstract void UnregisterEvent();

        protected abstract string CreateCandidateMessage();
    }

}
