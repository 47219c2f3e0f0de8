/*
 * Wraps the sizing results of one multi-axis group as a serializable model. It takes a list view
 * model and a detail view model from the supplied sub view models, links the list to the detail,
 * and initializes both from the group setting. The group category in that setting decides the
 * compatible version and which names are printed. Modification checks and event registration are
 * passed on to the two view models.
 */
using GalaSoft.MvvmLight.Messaging;
using ModelService.Component;
using ModelService.Component.Project;
using SyneRia.CustomAttribute;
using SyneRia.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Views.Common;
using Views.Result.ViewModel;

namespace Views.Project
{
    [DataContract]
    public class GroupSizingModel : SizingModelAbs
    {
        [DataMember]
        private GroupResultListViewModel _groupResultListViewModel;
        [DataMember]
        private GroupResultDetailViewModel _groupResultDetailViewModel;

        /// <summary>
        /// Both view models must be fetched before initialization, because the list view model
        /// receives the detail view model; it also gets an empty string sequence as its third
        /// argument.
        /// </summary>
        public GroupSizingModel(IEnumerable<SubViewModelBase> modelData, IMessenger msg, MAxisGroupSetting grpSetting)
        {
            GroupSetting = grpSetting;

            GroupResultListViewModel = GetViewModel<GroupResultListViewModel>(modelData);
            GroupResultDetailViewModel = GetViewModel<GroupResultDetailViewModel>(modelData);

            GroupResultListViewModel.Initialize(grpSetting, GroupResultDetailViewModel, Enumerable.Empty<string>());
            GroupResultDetailViewModel.Initialize(grpSetting);

            SetMessengerInstance(msg);
        }

        [CollectionTargetProperty]
        public GroupResultListViewModel GroupResultListViewModel
        {
            get { return _groupResultListViewModel; }
            private set { _groupResultListViewModel = value; }
        }

        [CollectionTargetProperty]
        public GroupResultDetailViewModel GroupResultDetailViewModel
        {
            get { return _groupResultDetailViewModel; }
            private set { _groupResultDetailViewModel = value; }
        }

        private MAxisGroupSetting GroupSetting { get; }
        /// <summary>
        /// The version is read from the CompatibiltyAttribute on the group's multi-axis type value.
        /// </summary>
        public override AppVersion CompatibleVersion => GroupSetting.GroupCategory.Type.GetAttribute<CompatibiltyAttribute>().Version;

        /// <summary>
        /// Every type except MultiAxisType.None prints a group name.
        /// </summary>
        public bool ShouldPrintGroupName => GroupSetting.GroupCategory.Type != MultiAxisType.None;

        public bool ShouldPrintPowerRegenerativeConverterName => GroupSetting.GroupCategory.IsPowerRegenerationConverter;

        public bool ShouldPrintDriveName => GroupSetting.GroupCategory.IsMultiAxisDrive;

        public bool ShouldPrintRegenertiveOptionName => GroupSetting.GroupCategory.Type == MultiAxisType.PowerRegenerationCommonConverter;

        public bool ShouldPrintSimpleConverterName => GroupSetting.GroupCategory.IsSimpleConverter;

        public bool ShouldPrintMultifunctionConverterName => GroupSetting.GroupCategory.Type == MultiAxisType.MultifunctionConverter;

        /// <summary>
        /// Reports a change when either view model differs from its counterpart in original, after
        /// original is cast to GroupSizingModel.
        /// </summary>
        public override bool IsModify(SizingModelAbs original)
        {
            GroupSizingModel casted = original as GroupSizingModel;
            return _groupResultListViewModel.IsModify(casted._groupResultListViewModel) || _groupResultDetailViewModel.IsModify(casted._groupResultDetailViewModel);
        }

        /// <summary>
        /// The callback is passed only to the detail view model; the list view model registers
        /// without it.
        /// </summary>
        public void RegisterEvent(Action<MotorizeCommonKeyAbs, bool> onResultUpdated)
        {
            GroupResultListViewModel.RegisterEvent();
            GroupResultDetailViewModel.RegisterEvent(onResultUpdated);
        }

        /// <summary>
        /// Unregisters in reverse order of RegisterEvent, detail first.
        /// </summary>
        public void UnregisterEvent()
        {
            GroupResultDetailViewModel.UnregisterEvent();
            GroupResultListViewModel.UnregisterEvent();
        }
    }
}
