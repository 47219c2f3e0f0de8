/*
 * Builds the selection tool format file from the project's axis tree. Initialize rebuilds
 * GroupList with one source tree per top-level axis group, and each node is hooked so that check
 * changes refresh IsEnabledCommand. The execute command makes sure the checked groups share one
 * command interface, or that the user accepts a mix, and then asks for an .mzs save path. Under a
 * standby indicator, it turns each checked group into converter, drive and motor entries according
 * to its system type and writes the file. Changing SelectedOutputTarget re-enables the groups for
 * that target and clears every check.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using ModelService;
using ModelService.Component.Project;
using ModelService.Component.Result;
using ModelService.Component.Tools;
using ModelService.Component.Tools.SelectionTool;
using SyneRia.Extensions;
using BrareTra.Controls;
using BrareTra.Localization;
using BrareTra.UIKit;
using BrareTra.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using SyneRia.Core;
using Views.Project;
using SyneRia.Globalization;
using ModelService.Component.MModel;
using ModelService.Exceptions;

namespace Views.Tools.ViewModel
{
    public class SelectionToolFileExportViewModel : ViewModelBase, IToolContent
    {
        #region Private Field

        string _projectName;
        UserNotes _userNotes;
        RelayCommand _executeCommand;
        RelayCommand _selectAllCommand;
        RelayCommand _cancelAllCommand;
        OutputTarget _selectedOutputTarget;

        #endregion

        #region Constructor
        public SelectionToolFileExportViewModel()
        {
            GroupList = new ObservableCollection<TargetSelectorSource>();
            _userNotes = new UserNotes();
        }
        #endregion

        #region Pubilc Property

        public ToolType Type => ToolType.ExportTool;
        public string Caption => "CreateSelectionToolFormatFile";
        public string CommandCaption => "CreateFile";
        public IToolSummary Summary { get; private set; }
        public IAdditionalObject FreeSpace => _userNotes;

        /// <summary>
        /// Each command object is created on first read and then reused, so bindings always see the
        /// same instance.
        /// </summary>
        public RelayCommand ExecuteCommand => _executeCommand ?? (_executeCommand = new RelayCommand(() => CreateXMLFile()));

        public RelayCommand SelectAllCommand => _selectAllCommand ?? (_selectAllCommand = new RelayCommand(() =>
        {
            foreach (var group in GroupList)
            {
                group.UpdateIsChecked(true);
            }
        }));

        public RelayCommand CancelAllCommand => _cancelAllCommand ?? (_cancelAllCommand = new RelayCommand(() =>
           {
               foreach (var group in GroupList)
               {
                   group.UpdateIsChecked(false);
               }
           }));

        public bool IsEnabledCommand
        {
            get
            {
                // Only top-level groups are considered. If two groups are checked and one has a
                // partner gearbox selected, the command is disabled, and it is also disabled when
                // nothing is checked.
                var selectedList = GroupList.Where(src => src.IsChecked);
                return selectedList.Any() && selectedList.All(src => !src.IsSelectedPartnerGearBox);
            }
        }

        public ObservableCollection<TargetSelectorSource> GroupList { get; private set; }

        /// <summary>
        /// Only checked top-level groups are exported; which children of a group count is decided
        /// per system type in ExecuteInner.
        /// </summary>
        private IEnumerable<TargetSelectorSource> ExportList => GroupList.Where(grp => grp.IsChecked);
        public bool IsVisible { get; private set; }
        public OutputTarget SelectedOutputTarget
        {
            get { return _selectedOutputTarget; }
            set
            {
                Set(ref _selectedOutputTarget, value);
                // Every group is refreshed for the new target and unchecked, so switching the
                // target always discards the current selection.
                foreach (var group in GroupList)
                {
                    group.UpdateIsEnabled(SelectedOutputTarget);
                    group.UpdateIsChecked(false);
                }
            }
        }
        #endregion

        #region Pubilc Method
        public void Initialize(ProjectManager project)
        {
            // IsVisible has no notifying setter, so its change is announced explicitly at the end.
            IsVisible = project.IsMultiPrj;
            Summary = new SelectionToolFileExportSummary(project.IsMultiPrj);
            var projectFile = (!String.IsNullOrEmpty(project.ProjectFilePath)) ? new FileInfo(project.ProjectFilePath) : null;
            // The project file name without its extension becomes the default save name, so
            // Line1.prj gives Line1. A project that has never been saved uses the translated
            // NewProjectTitle instead.
            _projectName = (projectFile != null) ? projectFile.Name.Replace(projectFile.Extension, String.Empty) : TranslateExtension.Translate("NewProjectTitle", false);
            // Old sources are dropped, and the tree is rebuilt from the current project with
            // groups in SortOrder.
            GroupList.Clear();
            foreach (var grp in project.Root.OfType<MAxisGroup>().OrderBy(grp => grp.SortOrder))
            {
                GroupList.Add( CreateTreeSource( grp ) );
            }
            // Set after the list is filled so that the new groups receive this target's enablement
            // and start unchecked.
            SelectedOutputTarget = OutputTarget.Servo;

            // Update
            RaisePropertyChanged(nameof(IsVisible));
            RaisePropertyChanged(nameof(IsEnabledCommand));
        }

        private TargetSelectorSource CreateTreeSource( MAxisAbs axisAbs )
        {
            // Each node carries the selected result of its axis or group. Subgroups are built
            // recursively in SortOrder, and every node is subscribed, not just the top level.
            var src = new TargetSelectorSource(axisAbs, GetResultItem(axisAbs));
            if (axisAbs is MAxisGroup grp)
            {
                foreach (var child in grp.OrderBy(maxis => maxis.SortOrder))
                {
                    src.AddChild(CreateTreeSource(child));
                }
            }
            src.PropertyChanged += OnIsChackedChanged;
            return src;
        }

        private void CreateXMLFile()
        {
            // When the checked groups use more than one command interface, the user must confirm,
            // and declining ends the export.
            if(!IsSelectInterfaceSingle())
            {
                AlertMessenger.Show(AlertNo.ConfirmCommInterface, _ => CreateXMLFileInner(), _ => { });
            }
            else
            {
                CreateXMLFileInner();
            }
        }

        private bool IsSelectInterfaceSingle()
        {
            // Zero or one distinct interface counts as single, so groups on interfaces A and A
            // pass, while A and B do not.
            var cmdInterfaces = ExportList.SelectMany(source => source.CmdInterfaceList).Distinct();
            return (cmdInterfaces.Count() <= 1) ? true : false;
        }

        private Either<WrongCollection, string> CreateXMLFileInner()
        {
            var savePath = FileDialogHelper.GetSavePath(false, "SelectionToolFormatFile", "*.mzs",
                                                    _projectName, typeof(Views.MainFrame.View.MainFrameView),
                                                    () => new WrongCollection(new Wrong(new AlertException(AlertNo.Export))));

            // Execute runs only when a path was chosen; a cancelled dialog yields the
            // WrongCollection built above, and nothing is written.
            return savePath.SelectMany(path => Execute(path), (path, saveRes) => saveRes);
        }

        private Either<WrongCollection, string> Execute(string path)
        {
            // The result is an empty success whatever ExecuteInner does, once ShowStandby returns.
            IndicatorController.ShowStandby(() => ExecuteInner(path));
            return Either.Right<WrongCollection, string>(String.Empty);
        }

        private void ExecuteInner(string path)
        {
            // The root gets the project name, the user's notes and the Convert result of each
            // checked group, and converter entries are appended to it below.
            var root = SelectionToolHelper.CreateRoot(_projectName, _userNotes.Notes, ExportList.Select(grp => grp.Convert()));
            foreach (var grp in ExportList)
            {
                switch (grp.Source.SystemType)
                {
                    // Groups without a common bus: each checked axis gets its own converter and
                    // drive, with one motor.
                    case MultiAxisType.None:
                    case MultiAxisType.NotCommonBus:
                        foreach (var child in grp.Children.Where(src => src.IsChecked))
                        {

                            var res = GetResultItem(child.Source);
                            var converterTag = SelectionToolHelper.CreateCommonConverterTag(res);
                            var driveTag = SelectionToolHelper.CreateDriveTag(res);
                            driveTag.AddMotor(SelectionToolHelper.CreateMotorItem(res));
                            converterTag.CommonBusInfo.Add(driveTag);
                            root.SelectionInfo.Add(converterTag);
                        }
                        break;
                    // Multi-axis drives: one converter and one drive built from the group result,
                    // with a motor for every child, checked or not.
                    case MultiAxisType.MultiAxisServoAmp:
                    case MultiAxisType.MultiAxisDriveUnit:
                        // For example, three children with only one checked give one converter,
                        // one drive and three motors.
                        var xyRes = GetResultItem(grp.Source);
                        var xyConverter = SelectionToolHelper.CreateCommonConverterTag(xyRes);
                        var xyDrive = SelectionToolHelper.CreateDriveTag(xyRes);
                        foreach (var maxis in grp.Children)
                        {
                            var motorItem = SelectionToolHelper.CreateMotorItem(GetResultItem(maxis.Source));
                            xyDrive.AddMotor(motorItem);
                        }
                        xyConverter.CommonBusInfo.Add(xyDrive);
                        root.SelectionInfo.Add(xyConverter);
                        break;
                    // Converter groups share one converter built from the group result and add a
                    // drive for each checked child. An axis child gives one motor; a subgroup
                    // child gives one motor per member. Other system types add nothing.
                    case MultiAxisType.PowerRegenerationConverterJ5:
                    case MultiAxisType.PowerRegenerationCommonConverter:
                    case MultiAxisType.SimpleConverter:
                    case MultiAxisType.MultifunctionConverter:
                    case MultiAxisType.BoostTypeSimpleConverter:
                        var res2 = GetResultItem(grp.Source);
                        var converterTag2 = SelectionToolHelper.CreateCommonConverterTag(res2);
                        // For example, checked axis A, checked subgroup B with two members and
                        // unchecked axis C give one converter with two drives: one motor for A and
                        // two for B.
                        foreach (var child in grp.Children.Where(src => src.IsChecked))
                        {
                            var res3 = GetResultItem(child.Source);
                            var driveTag = SelectionToolHelper.CreateDriveTag(res3);
                            if (child.Source is MAxis)
                            {
                                driveTag.AddMotor(SelectionToolHelper.CreateMotorItem(res3));
                            }
                            else
                            {
                                foreach (var child2 in child.Children)
                                {
                                    var motorItem = SelectionToolHelper.CreateMotorItem(GetResultItem(child2.Source));
                                    driveTag.AddMotor(motorItem);
                                }
                            }
                            converterTag2.CommonBusInfo.Add(driveTag);
                        }
                        root.SelectionInfo.Add(converterTag2);
                        break;
                }
            }

            // The format follows the first drive of the first converter: DriveType SV is
            // serialized, and any other type is written with WriteXml. First throws if no
            // converter or drive was added.
            if (root.SelectionInfo.First().CommonBusInfo.First().Item.DriveType == "SV")
            {
                root.Serialize(path);
            }
            else
            {
                root.WriteXml(path);
            }
        }

        private static ResultItemAbs GetResultItem(MAxisAbs maxis)
        {
            // Axes give their sizing model's selected result. Any other node must be an
            // MAxisGroup, whose group result is used, or the cast throws.
            if (maxis is MAxis _maxis)
            {
                return _maxis.SizingModel.ResultDetailViewModel.SelectedItem;
            }
            else
            {
                return ((MAxisGroup)maxis).GroupSizingModel.GroupResultDetailViewModel.SelectedItem;
            }
        }

        private void OnIsChackedChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only check changes matter, and they can come from any node of any tree.
            if(e.PropertyName == nameof(TargetSelectorSource.IsChecked))
            {
                RaisePropertyChanged(nameof(IsEnabledCommand));
            }
        }
        #endregion
    }
}
