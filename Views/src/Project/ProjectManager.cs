/*
 * Holds one open motion-sizing project: a tree of axis groups and axes under Root, the current
 * selection, and the project-wide setting and messenger. Static factories create a new project or
 * load one from a file dialog or a path, and each returns a WrongCollection on failure or a
 * ProjectManager on success. Instance members add, paste, move, remove and rebuild groups and
 * axes, and keep print-target flags and the motion pattern total in step after each change.
 * Setting CurrentItem also updates CurrentGroup and CurrentAxis, so the other operations act on
 * whatever is selected. RegisterEvent must be called to receive messenger traffic, and
 * UnregisterEvent releases it.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Windows.Threading;
using System.IO;
using System.Text.RegularExpressions;

using SyneRia.Core;
using SyneRia.Extensions;
using SyneRia.Extensions.Object;

using BrareTra.UIKit;
using BrareTra.Win32;
using BrareTra.Localization;

using GalaSoft.MvvmLight.Messaging;

using ModelService;
using ModelService.Component;
using ModelService.Component.Project;
using ModelService.Component.MotorDriveSelection;
using ModelService.Calculation;
using ModelService.Exceptions;
using Views.MainFrame.View;
using GalaSoft.MvvmLight;
using ModelService.Component.Unit;
using ModelService.Component.Print;
using ModelService.Component.Result;

namespace Views.Project
{
    public class ProjectManager : ObservableObject, IEnumerable<MAxisAbs>
    {
        string _projectFilePath;
        /// <summary>
        /// Backing field for the selected tree node, which may be a group or an axis. CurrentGroup
        /// and CurrentAxis are derived from it whenever it changes.
        /// </summary>
        MAxisAbs _currentItem;
        MAxisGroup _currentGroup;
        MAxis _currentAxis;
        PrintSetting _printSetting;

        public ProjectManager(ProjectSetting prjSetting)
        {
            ProjectSetting = prjSetting;
            // Root is taken from the static MAxisGroup.Root property. Every later tree operation
            // works through it.
            Root = MAxisGroup.Root;
        }

        public ProjectManager(IEnumerable<MAxisGroup> grp, string projectFilePath, ProjectSetting prjSetting, IMessenger prjMsg) : this(prjSetting)
        {
            // The groups are added before AcceptChanges so that a freshly loaded project reports
            // itself as unmodified.
            Root.AddRange(grp);
            ProjectFilePath = projectFilePath;
            AcceptChanges();
            // The controller must exist before CurrentItem is assigned, because the CurrentItem
            // setter calls CopyPasteController.UpdateStatus.
            CopyPasteController = new PrjCopyPasteController(this);
            CurrentItem = FileSelectedAxis;
            ProjectMessenger = prjMsg;
            // Recomputes the project's motion pattern total from the loaded axes.
            UpdateMotionPatternCount();
        }

        public MAxisGroup Root { get; }
        public string ProjectFilePath
        {
            get => _projectFilePath;
            set => Set(ref _projectFilePath, value);
        }
        public ProjectSetting ProjectSetting { get; }
        public PrjCopyPasteController CopyPasteController { get; }

        public MAxisAbs CurrentItem
        {
            get => _currentItem;
            set
            {
                // The follow-up work runs only when Set reports an actual change, so assigning the
                // same item again does nothing.
                if (Set(ref _currentItem, value))
                {
                    if (_currentItem is MAxisGroup)
                    {
                        var g = (MAxisGroup)_currentItem;
                        CurrentGroup = g;
                        // Selecting a group makes its first axis current. First throws if the
                        // group holds no axis.
                        CurrentAxis = g.AxisList.First();
                    }
                    else
                    {
                        // Any item that is not a group is cast to MAxis, and its parent group
                        // becomes CurrentGroup.
                        var a = (MAxis)_currentItem;
                        CurrentGroup = a.Parent;
                        CurrentAxis = a;
                    }
                    CopyPasteController.UpdateStatus();
                    // Both flags depend on the new selection, so bindings are told to read them
                    // again.
                    RaisePropertyChanged(nameof(CanRemove));
                    RaisePropertyChanged(nameof(CanAddChildGroup));
                    CurrentGroup.GroupSizingModel.GroupResultListViewModel.UpdateResultGroups();
                    CurrentAxis.SizingModel.ResultListViewModel.UpdateResultGroups();
                }
            }
        }

        public MAxisGroup CurrentGroup
        {
            get => _currentGroup;
            set => Set(ref _currentGroup, value);
        }
        public MAxis CurrentAxis
        {
            get => _currentAxis;
            set => Set(ref _currentAxis, value);
        }

        /// <summary>
        /// A project counts as multi-axis when any group in Root.GroupList has a category type
        /// other than MultiAxisType.None.
        /// </summary>
        public bool IsMultiPrj => Root.GroupList.Any(g => g.GroupSetting.GroupCategory.Type != MultiAxisType.None);

        public bool CanAddChildGroup => CurrentGroup.CanAddChildGroup;

        public PrintSetting PrintSetting
        {
            get => _printSetting;
            set => Set(ref _printSetting, value);
        }

        public IMessenger ProjectMessenger { get; }

        public bool CanRemove => CurrentItem.CanRemove;

        /// <summary>
        /// Finds the axis whose id matches ProjectSetting.CurrentAxisId, which SaveProject stores.
        /// Single throws when no axis, or more than one axis, has that id.
        /// </summary>
        public MAxis FileSelectedAxis => Root.AxisList.Single(ax => ax.AxisSetting.AxisId == ProjectSetting.CurrentAxisId);

        public AppVersion CompatibleVersion
        {
            get
            {
                // Takes the highest compatible version over all axes and groups, and the fixed
                // project version below acts as a floor. For example, if every model reports a
                // lower version, the fixed one is returned.
                var axVers = Root.AxisList.Select(ax => ax.SizingModel.CompatibleVersion);
                var grpVers = Root.GroupList.Select(grp => grp.GroupSizingModel.CompatibleVersion);
                var axGrpVer = axVers.Concat(grpVers).Max();
                var prjVer = new AppVersion("1.040S");
                return new[] { axGrpVer, prjVer }.Max();
            }
        }

        public bool IsCalculating
        {
            get
            {
                // In a multi-axis project any calculating group makes the project busy. Otherwise
                // only the current axis is checked.
                if (IsMultiPrj)
                {
                    return Root.GroupList.Any(ax => ax.IsCalculating);
                }
                return CurrentAxis.IsCalculating;
            }
        }

        /// <summary>
        /// The default name prefix is translated, and NewProject, CreateGroup and AddAxis append a
        /// number to it.
        /// </summary>
        static string InitialAxisName => TranslateExtension.Translate("Axis", false);
        static string InitialGroupName => TranslateExtension.Translate("Group", false);

        /// <summary>
        /// Lists Root.GroupList first and then Root.AxisList. The cut-item lookups search this
        /// sequence.
        /// </summary>
        IEnumerable<MAxisAbs> MAxisAbsSequence => Root.GroupList.Cast<MAxisAbs>().Concat(Root.AxisList);

        // ---------- Register ----------

        public void RegisterEvent()
        {
            // Mechanism name changes arrive as string messages tagged with typeof(MAxisSetting),
            // and calculation status messages use the "CalculationStatus" token.
            ProjectMessenger.Register<string>(this, typeof(MAxisSetting), OnChangingMechanism);
            ProjectMessenger.Register<Tuple<MAxis, SelectionStep>>(this, OnCurrentAxisChanged);
            ProjectMessenger.Register<SelectionStep>(this, OnSelectionStepChanged);
            ProjectMessenger.Register<CalculationStatus>(this, "CalculationStatus", OnCalculationStatusChanged);
            ProjectSetting.PropertyChanged += OnProjectSettingChanged;
        }

        public void UnregisterEvent()
        {
            ProjectSetting.PropertyChanged -= OnProjectSettingChanged;
            // Removes every messenger registration this manager made, then lets each group drop
            // its own.
            ProjectMessenger.Unregister(this);
            foreach (var grp in Root.GroupList)
            {
                grp.UnregisterEvent();
            }
        }

        void OnCalculationStatusChanged(CalculationStatus status)
        {
            // Only raises the notification, so IsCalculating is read again from the groups or the
            // current axis.
            RaisePropertyChanged(nameof(IsCalculating));
        }

        void OnProjectSettingChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Whenever a change of MotionPatternCount is reported, the value is written back as
            // the sum over the axes. The stored count therefore follows the axes rather than the
            // value that was written.
            if (e.PropertyName == nameof(ProjectSetting.MotionPatternCount))
            {
                UpdateMotionPatternCount();
            }
        }

        void UpdateMotionPatternCount()
        {
            // Adds each axis's motion pattern count. For example, axes with 3 and 5 patterns give
            // 8.
            ProjectSetting.MotionPatternCount = Root.AxisList.Sum(axis => axis.SizingModel.MotionPatternViewModel.Count);
        }

        void OnCurrentAxisChanged(Tuple<MAxis, SelectionStep> selected)
        {
            MAxis currentAxis = selected.Item1;
            SelectionStep currentStep = selected.Item2;

            // Setting CurrentItem first moves CurrentAxis to the chosen axis, so the step below
            // goes to the new axis.
            CurrentItem = currentAxis;
            CurrentAxis.Send(currentStep);
        }

        void OnSelectionStepChanged(SelectionStep step)
        {
            CurrentAxis.Send(step);
        }

        // ---------- Project Operation ----------

        public static Either<WrongCollection, ProjectManager> NewProject(MultiAxisType sys)
        {
            // A new project always starts with group number 1, so the names become the translated
            // prefixes followed by 1.
            var groupNo = 1;
            var initPrjSetting = ProjectSettingUtilty.CreteInitProjectSetting();
            // Each project gets its own Messenger instance, which is passed to every group and
            // axis setting.
            var prjMsg = new Messenger();
            var groupSet = ProjectSettingUtilty.CreateInitGroupSetting(initPrjSetting, prjMsg, groupNo, InitialGroupName + groupNo, sys);
            var axis = ProjectSettingUtilty.CreateInitAxisSetting(initPrjSetting, prjMsg, groupNo, InitialAxisName + groupNo, groupSet, string.Empty);

            // An empty file path marks the project as never saved. If the default group cannot be
            // built, the Left result is returned instead.
            return DefalutProjectLoader.CreateDefaultGroup(groupSet, axis).Select(grp => new ProjectManager(new List<MAxisGroup> { grp }, string.Empty, initPrjSetting, prjMsg));
        }

        public static Either<WrongCollection, ProjectManager> LoadProject()
        {
            IEnumerable<string> filterString;
            IEnumerable<string> extensionString;
            // The filter names and extension patterns are parallel lists, so entry i of one
            // matches entry i of the other. The three extra formats are offered only when the
            // converter is enabled.
            if (ModelService.UserSettingInfo.EnableProjectConverter)
            {
                filterString = new string[] { "ProjectFileFilter", "MOTSZ111", "SW2-SEL", "SW2-SEL-SSV" };
                extensionString = new string[] { "*.mz", "*.svm", "*.ina", "*.ssv" };
            }
            else
            {
                filterString = new string[] { "ProjectFileFilter" };
                extensionString = new string[] { "*.mz" };
            }
            // Cancelling the dialog yields a Left carrying AlertNo.Cancel, and a chosen path goes
            // on to LoadProject(path).
            var res = FileDialogHelper.SelectFilePath(false, filterString, extensionString, string.Empty, typeof(MainFrameView), () => new WrongCollection(new Wrong(new AlertException(AlertNo.Cancel))))
               .SelectMany(path => LoadProject(path), (path, prj) => prj);
            return res;
        }

        public static Either<WrongCollection, ProjectManager> LoadProject(string path)
        {
            try
            {
                // Listeners are told that loading has started before the file is read.
                Messenger.Default.Send(ProjectFileManagerCommon.FileLoadState.Loading);
                // The extension is upper-cased, so ".mz" and ".MZ" follow the same branch.
                switch (Path.GetExtension(path).ToUpperInvariant())
                {
                    case ".MZ":// *.mz
                        return ProjectFileManagerLoad.Execute(path)
                            .Select(prj => prj);
                    case ".SVM":// *.svm
                    case ".INA":// *.ina
                    case ".SSV":// *.ssv
                        if (ModelService.UserSettingInfo.EnableProjectConverter)
                        {
                            // A foreign file is first converted to a new file, and that new path
                            // is then loaded as a native project.
                            return Converter.MZProjectConverter.ConvertProject(path)
                                .SelectMany(newPath => ProjectFileManagerLoad.Execute(newPath), (_, prj) => prj);
                        }
                        // With the converter disabled, foreign extensions fail exactly like
                        // unknown ones.
                        return Either<ProjectManager>.Left(new WrongCollection(new Wrong(new AlertException(AlertNo.ErrorFailedToReadFile))));
                    default:
                        return Either<ProjectManager>.Left(new WrongCollection(new Wrong(new AlertException(AlertNo.ErrorFailedToReadFile))));
                }
            }
            finally
            {
                // Runs on every exit, including exceptions. The Loaded message is queued on the UI
                // dispatcher at Loaded priority rather than sent at once.
                Application.Current.Dispatcher.InvokeAsync(() => Messenger.Default.Send(ProjectFileManagerCommon.FileLoadState.Loaded), DispatcherPriority.Loaded);
            }
        }


        public Either<WrongCollection, string> SaveProject(bool isOverwrite)
        {
            // Records the current axis id so that FileSelectedAxis selects the same axis when the
            // file is loaded again.
            ProjectSetting.CurrentAxisId = CurrentAxis.AxisSetting.AxisId;
            // The current ProjectFilePath and isOverwrite are passed to GetSavePath. The chosen
            // file is then written by ProjectFileManagerSave, and its result is returned.
            var res = FileDialogHelper.GetSavePath(isOverwrite, "ProjectFileFilter", "*.mz", ProjectFilePath, typeof(MainFrameView), () => new WrongCollection(new Wrong(new AlertException(AlertNo.Success))))
                .SelectMany(saveTargetFile => ProjectFileManagerSave.Execute(saveTargetFile, this), (saveTargetFile, saveRes) => saveRes);
            return res;
        }

        public Either<WrongCollection, MAxisGroup> AddGroup(GroupCategory category)
        {
            var groupRes = CreateGroup(category);
            // The group is only attached inside the Right thunk, so a failed CreateGroup leaves
            // the tree untouched.
            return groupRes.SelectMany(grp => Either<WrongCollection>.Right(() =>
            {
                AddGroup(grp);
                return grp;
            }), (grp, obj) => obj);
        }

        void AddGroup(MAxisGroup group)
        {
            // A new or pasted group starts with its changes accepted.
            group.AcceptChanges();
            // The group is nested under CurrentGroup only when that group accepts it and its
            // category names a parent type. Otherwise it becomes a top-level group in Root.
            if (CurrentGroup.CanAddGroup(group) && group.GroupSetting.GroupCategory.ParentType != ParentType.None)
            {
                CurrentGroup.Add(group, false);
            }
            else
            {
                Root.Add(group, false);
            }
            // The new node takes its print flag from whichever parent it was attached to.
            UpdatePrintTargetForAdd(group);
        }

        Either<WrongCollection, MAxisGroup> CreateGroup(GroupCategory category)
        {
            // Each step runs only if the step before it succeeded. The capacity check yields the
            // new group number, a group setting is built with that number, a free axis number is
            // taken, and finally a default group with one axis is created.
            var canAddGroupRes = PrjMgrHelper.CanAddGroup(this, category, 1, 1, false);
            var groupSettingRes = canAddGroupRes
                .SelectMany(gn => Either.Right<WrongCollection, MAxisGroupSetting>(PrjMgrHelper.CreateGroupSetting(this, gn, InitialGroupName + gn, category)), (gn, gs) => new { gn, gs });
            var axisNumberRes = groupSettingRes
                .SelectMany(a => Either.Right<WrongCollection, int>(PrjMgrHelper.GetFreeAxisNumber(this)), (a, an) => new { a, an });
            return axisNumberRes.SelectMany(a =>
                       DefalutProjectLoader.CreateDefaultGroup(a.a.gs, ProjectSettingUtilty.CreateInitAxisSetting(ProjectSetting, ProjectMessenger, a.an, InitialAxisName + a.an, a.a.gs, string.Empty)),
                   (a, gr) => gr);
        }

        public Either<WrongCollection, MAxis> AddAxis()
        {
            // CanAddAxis yields the number for the new axis, which is used both as its id and as
            // the suffix of its default name.
            var canAddAxisRes = CanAddAxis();
            var axisRes = canAddAxisRes.SelectMany(an => CurrentGroup.AddNewAxis(ProjectSettingUtilty.CreateInitAxisSetting(ProjectSetting, ProjectMessenger, an, InitialAxisName + an, CurrentGroup.GroupSetting, string.Empty)), (an, na) => new { an, na });
            return axisRes.SelectMany(a => Either<WrongCollection>.Right(() =>
            {
                UpdatePrintTargetForAdd(a.na);
                return a.na;
            }), (a, _) => a.na);
        }

        Either<WrongCollection, int> CanAddAxis()
        {
            // The project-wide limit is checked first. The group check runs only if that passes,
            // and its axis number is the result.
            return PrjMgrHelper.CanAddAxisToPrj(this)
                .SelectMany(_ => PrjMgrHelper.CanAddAxisToGrp(this), (_, an) => an);
        }

        public Either<WrongCollection, MAxisAbs> Paste()
        {
            // When nothing has been copied, the result is an empty WrongCollection Left.
            return CopyPasteController.CopyData
                .Match(() => Either<MAxisAbs>.Left(() => new WrongCollection()),
                       copy =>
                       {
                           if (copy is MAxis axis)
                           {
                               // A pasted axis needs a name that differs from every axis name in
                               // CurrentGroup, and the capacity check must pass first.
                               var canAddAxisRes = CanAddAxis();
                               var copyRes = canAddAxisRes.SelectMany(_ =>
                                                 CreateUniqueName(axis, CurrentGroup.Where(ax => ax is MAxis).Select(ax => ax.Name)),
                                             (_, na) => new { _, na });
                               return copyRes
                                   .SelectMany(a => PasteAxis(axis, a.na), (a, ax) => ax);
                           }
                           else
                           {
                               var grp = (MAxisGroup)copy;
                               // Checks project capacity for the whole copied subtree, using its
                               // axis and group counts.
                               var canGroupInPrjRes = PrjMgrHelper.CanAddGroup(this, grp.GroupSetting.GroupCategory, grp.AxisCount, grp.GroupCount, isPaste: true);
                               var copyRes = canGroupInPrjRes.SelectMany(_ =>
                                                 CreateUniqueName(grp, CreateGroupNameList(CurrentGroup, grp.GroupSetting.GroupCategory)),
                                             (_, na) => new { _, na });

                               return copyRes.SelectMany(a => PasteGroup(grp, a.na), (a, gr) => gr);
                           }
                       });
        }

        Either<WrongCollection, MAxisAbs> PasteGroup(MAxisGroup group, string newName)
        {
            if (CanPasteGroup(group))
            {
                // If a cut item is waiting where the group would land (inside CurrentGroup if it
                // can hold the group, otherwise in Root), the paste completes a move. The cut
                // group is kept, and only its cut mark is cleared.
                if (CurrentGroup.CanAddGroup(group) && CurrentGroup.Any(ax => ax.CutID != Guid.Empty) || !CurrentGroup.CanAddGroup(group) && Root.Any(ax => ax.CutID != Guid.Empty))
                {
                    // Single throws unless exactly one top-level group carries a cut id.
                    var grp = Root.GroupList.Single(gr => gr.CutID != Guid.Empty);
                    CopyPasteController.ReleaseCutId(grp);
                    return Either<WrongCollection>.Right<MAxisAbs>(grp);
                }
                else
                {
                    CopyPasteController.Paste();
                    var pasteGs = group.GroupSetting;
                    if (CurrentGroup.CanAddGroup(group))
                    {
                        // When nesting under CurrentGroup, a new setting is built with the same id
                        // and name, and its parent type comes from CurrentGroup's system type.
                        pasteGs = PrjMgrHelper.CreateGroupSetting(this, pasteGs.GroupId, group.GroupSetting.GroupName, new GroupCategory(pasteGs.GroupCategory.Type, CurrentGroup.SystemType.ConvertToParentType(), 0));
                    }
                    else if (group.GroupSetting.GroupCategory.ParentType != ParentType.None)
                    {
                        // When the group goes to the top level but its category still names a
                        // parent, the category is reset to ParentType.None.
                        pasteGs = MAxisGroupSetting.CreateSetting(pasteGs, ProjectSetting, new GroupCategory(pasteGs.GroupCategory.Type, ParentType.None, 0));
                    }
                    // RenewalGroup receives the group ids and axis ids already in use in the
                    // project, along with the unique name.
                    var ng = MAxisGroup.RenewalGroup(group, pasteGs, ProjectMessenger,
                                                     Root.GroupList.Select(gr => gr.GroupSetting.GroupId),
                                                     Root.AxisList.Select(ax => ax.AxisSetting.AxisId), newName, ProjectSetting
                                                    );
                    AddGroup(ng);
                    return Either<WrongCollection>.Right<MAxisAbs>(ng);
                }
            }
            else
            {
                return Either<MAxisAbs>.Left(() => new WrongCollection());
            }
        }

        Either<WrongCollection, MAxisAbs> PasteAxis(MAxis axis, string newName)
        {
            if (CanPasteAxis(axis))
            {
                MAxis na;
                // A cut axis inside CurrentGroup means the paste completes a move, so that axis
                // stays where it is and only its cut mark is released.
                if (CurrentGroup.Any(ax => ax.CutID != Guid.Empty))
                {
                    na = CurrentGroup.AxisList.Single(ax => ax.CutID != Guid.Empty);
                    CopyPasteController.ReleaseCutId(na);
                }
                else
                {
                    CopyPasteController.Paste();
                    // A copy is made with a fresh axis number obtained lazily through the
                    // delegate.
                    na = CurrentGroup.RenewalAxis(axis, ProjectSetting, ProjectMessenger, () => PrjMgrHelper.GetFreeAxisNumber(this), newName, true);
                    CurrentGroup.Add(na, false);
                    UpdatePrintTargetForAdd(na);
                }
                return Either<WrongCollection>.Right<MAxisAbs>(na);
            }
            else
            {
                return Either<MAxisAbs>.Left(() => new WrongCollection());
            }
        }

        bool CanPasteGroup(MAxisGroup group)
        {
            //Check IsConverter
            if (group.SystemType == MultiAxisType.Converter && !(CurrentGroup.GroupSetting.GroupCategory.Type == MultiAxisType.MultiAxes))
            {
                AlertMessenger.Show((int)AlertNo.InformationPasteConverter, _ => { });
                return false;
            }
            //Check Point Count
            if (Root.AxisList.Sum(ax => ax.SizingModel.MotionPatternViewModel.Count) + group.AxisList.Sum(ax => ax.SizingModel.MotionPatternViewModel.Count) > ProjectSetting.UpperLimitOfPoints)
            {
                AlertMessenger.Show((int)AlertNo.InformationPasteCuttedPointExcess, _ => { });
                return false;
            }

            //Check Mismatch Group
            if (!CurrentGroup.CanAddGroup(group) && group.GroupSetting.GroupCategory.ParentType == ParentType.None ||
                CurrentGroup.CanAddGroup(group) && CurrentGroup.GroupSetting.PowerSupply.EqualSerializeData(group.GroupSetting.PowerSupply)
                && group.GroupSetting.GroupCategory.ParentType != ParentType.None && IsMatchParentAndChildType(group))
            {
                return true;
            }
            else
            {
                // Otherwise the user may accept that the group's candidates are reset, and the
                // paste then proceeds.
                if (ConfirmSettingInitialize())
                {
                    group.InitializeCandidates();
                    return true;
                }
                return false;
            }
        }

        bool IsMatchParentAndChildType(MAxisGroup group)
        {
            // Only a simple converter parent restricts which children fit, and a child that is
            // itself a parent group is exempt. A SimpleConverter takes Converter children, and
            // SimpleManipulatorAxes takes ManipulatorAxes children.
            if (CurrentGroup.GroupSetting.GroupCategory.IsSimpleConverter && !group.GroupSetting.GroupCategory.IsParentGroup)
            {
                return (CurrentGroup.GroupSetting.GroupCategory.Type == MultiAxisType.SimpleConverter && group.GroupSetting.GroupCategory.ParentType == ParentType.Converter) ||
                      (CurrentGroup.GroupSetting.GroupCategory.Type == MultiAxisType.SimpleManipulatorAxes && group.GroupSetting.GroupCategory.ParentType == ParentType.ManipulatorAxes);
            }
            return true;
        }

        bool CanPasteAxis(MAxis axis)
        {
            //Check Point Count
            if (Root.AxisList.Sum(ax => ax.SizingModel.MotionPatternViewModel.Count) + axis.SizingModel.MotionPatternViewModel.Count > ProjectSetting.UpperLimitOfPoints)
            {
                AlertMessenger.Show((int)AlertNo.InformationPasteCuttedPointExcess, _ => { });
                return false;
            }

            //Check Mismatch Axis
            if (axis.AxisSetting.PowerSupply.EqualSerializeData(CurrentGroup.GroupSetting.PowerSupply)
                && axis.AxisSetting.GroupCategory.EqualSerializeData(CurrentGroup.GroupSetting.GroupCategory))
            { return true; }
            // Confirming the reset lets the mismatched axis be pasted anyway.
            if (ConfirmSettingInitialize()) { return true; }
            return false;
        }

        static bool ConfirmSettingInitialize()
        {
            // The answer is read right after Show returns. Unless a callback has run by then,
            // result stays false and the call counts as cancelled.
            bool result = false;
            Action<string> okCallback = _ => { result = true; };
            Action<string> cancelCallback = _ => { result = false; };

            AlertMessenger.Show((int)AlertNo.ConfirmSettingInitialize, okCallback, cancelCallback);
            return result;
        }

        static Either<WrongCollection, string> CreateUniqueName(MAxisAbs item, IEnumerable<string> nameList)
        {
            var newName = CreateUniqueName(item.Name, nameList);

            // The limit is checked after the suffix is added, so a name that fitted before can
            // fail once "(n)" is appended.
            if (newName.Length > MAxisAbs.NameLengthLimit)
            {
                // The limit, the original name and the new name are packed into one alert
                // argument, separated by backticks.
                return Either<string>.Left(() => new WrongCollection(new Wrong(new AlertException(AlertNo.InformationPasteCuttedNameCharCountOver, "`" + MAxisAbs.NameLengthLimit.ToInvariantString() + "`" + item.Name + "`" + newName))));
            }
            else
            {
                return Either<WrongCollection>.Right(() => newName);
            }
        }

        /// <summary>
        /// Recursively adds or increments a trailing "(n)" until the name is not in nameList.
        /// </summary>
        static string CreateUniqueName(string name, IEnumerable<string> nameList)
        {
            // Check name duplication
            if (nameList.Contains(name))
            {
                // Check already has number sequence
                var pattern = @"\(-?\d+\)$";
                var match = Regex.Match(name, pattern);
                int pasteCount;
                // With "Axis1" and "Axis1(1)" both taken, "Axis1" becomes "Axis1(1)" and then
                // "Axis1(2)". A negative "(-1)" steps to "(0)". A count at int.MaxValue, or one
                // too long to parse, is not incremented, and "(1)" is appended instead.
                if (match.Success && int.TryParse(match.Value.Replace("(", string.Empty).Replace(")", string.Empty), out pasteCount) && pasteCount < int.MaxValue)
                {
                    return CreateUniqueName(Regex.Replace(name, pattern, "(" + (pasteCount + 1).ToInvariantString() + ")"), nameList);
                }
                else
                {
                    return CreateUniqueName(name + "(1)", nameList);
                }
            }
            else
            {
                return name;
            }
        }

        IEnumerable<string> CreateGroupNameList(MAxisGroup grp, GroupCategory pasteGroupCategory)
        {
            // The name list covers the groups directly inside grp when it can hold the pasted
            // category, and otherwise the groups directly in Root.
            if (grp.CanAddGroup(pasteGroupCategory))
            {
                return grp.Where(ax => ax is MAxisGroup).Select(g => g.Name);
            }
            return Root.Where(ax => ax is MAxisGroup).Select(g => g.Name);
        }

        int GetGroupHierarchyDepth(MAxisGroup group, int depth)
        {
            var groups = group.OfType<MAxisGroup>();
            if (groups.Any())
            {
                depth++;
                return groups.Max(grp => GetGroupHierarchyDepth(grp, depth));
            }
            return depth;
        }

        public void ChangeGroupAndInitialze(GroupCategory category, System.Action<WrongCollection> failedAction)
        {
            MAxisGroup targetGroup;
            // Works on the top-level group: CurrentGroup itself when its parent is Root, otherwise
            // its parent.
            if (CurrentGroup.Parent.IsRoot)
            {
                targetGroup = CurrentGroup;
            }
            else
            {
                targetGroup = CurrentGroup.Parent;
            }
            // The rebuilt group keeps the old group id and reuses the id of the old first axis for
            // its single new axis.
            var axisNumber = targetGroup.AxisList.First().AxisSetting.AxisId;
            var groupRes = Either.Right<WrongCollection, MAxisGroupSetting>(PrjMgrHelper.CreateGroupSetting(this, targetGroup.GroupSetting.GroupId, InitialGroupName + targetGroup.GroupSetting.GroupId.ToString(), category))
                                       .SelectMany(gs => DefalutProjectLoader.CreateDefaultGroup(gs, ProjectSettingUtilty.CreateInitAxisSetting(ProjectSetting, ProjectMessenger, axisNumber, InitialAxisName + axisNumber.ToString(), gs, string.Empty)), (gs, gr) => gr);
            groupRes.Fold(
                l => failedAction(l),
                r =>
                {
                    r.AcceptChanges();
                    // On success the new group replaces the old one in Root and becomes the
                    // selection. On failure the tree is left as it was and failedAction receives
                    // the errors.
                    Root.Overwrite(r, targetGroup);
                    CurrentItem = r;
                });
        }

        public void Remove(MAxisAbs target, bool isCut = false)
        {
            MAxisGroup parent = target.Parent;
            // The index must be read before removal so that a neighbour can be selected
            // afterwards.
            var targetIndex = parent.IndexOf(target);
            parent.Remove(target);
            // A cut item is removed without moving the selection.
            if (!isCut) { MoveCurrentItem(parent, targetIndex); }
            UpdatePrintTargetForRemove();
        }

        void MoveCurrentItem(MAxisGroup parent, int index)
        {
            // If RemoveTarget was bottom, minus index
            if (parent.Count() == index)
            {
                CurrentItem = parent[index - 1];
                return;
            }
            // Otherwise the item that moved into the removed slot is selected.
            CurrentItem = parent[index];
        }

        public static void Move(MAxisAbs src, MAxisAbs dst, bool isAfter)
        {
            MAxisGroup group = src.Parent;
            // Reorders src next to dst inside src's own parent. isAfter chooses the side of dst.
            group.Move(src, dst, isAfter);
        }

        public void MoveAxis(MAxisAbs traget)
        {
            // Marks the current selection as cut, selects the target, and pastes, so the pasted
            // node lands relative to the target.
            CopyPasteController.Cut();
            CurrentItem = traget;
            Paste();
        }

        public void RemoveCuttedItem(Guid id)
        {
            // Only the first item with the given cut id is removed, and an unknown id does
            // nothing.
            var item = MAxisAbsSequence.FirstOrDefault(ax => ax.CutID == id);
            if (item != null)
            {
                Remove(item, true);
            }
        }

        public void ReleaseCuttedItem()
        {
            foreach (var item in MAxisAbsSequence)
            {
                item.ReleaseCutID();
            }
        }

        public bool IsModify()
        {
            // The project counts as modified if any child of Root reports a modification.
            return Root.Any(gr => gr.IsModify());
        }

        public void AcceptChanges()
        {
            Root.ForEach(gr => gr.AcceptChanges());
        }

        void OnChangingMechanism(string mechName)
        {
            // A modified axis asks for confirmation before it is replaced. An unmodified one is
            // replaced straight away.
            if (CurrentAxis.IsModify())
            {
                ConfirmSelectedChange(this, mechName);
            }
            else
            {
                ChangeMechanism(this, mechName);
            }
        }

        static void ConfirmSelectedChange(ProjectManager prj, string mechName)
        {
            // The rebuild runs only from the OK callback, and cancel leaves the axis unchanged.
            Action<string> okCallback = _ => { ChangeMechanism(prj, mechName); };
            Action<string> cancelCallback = _ => { };

            AlertMessenger.Show((int)AlertNo.ConfirmMotorSelectChange, okCallback, cancelCallback);
        }

        static void ChangeMechanism(ProjectManager prj, string mechName)
        {
            // By default the new axis keeps the current group's power supply, regenerative option
            // and drive conditions.
            var powerSupply = prj.CurrentGroup.GroupSetting.PowerSupply;
            var regenerativeOption = prj.CurrentGroup.GroupSetting.RegenerativeOptionSetting;
            var driveTemp = prj.CurrentGroup.GroupSetting.DriveTemperature;
            var driveAlt = prj.CurrentGroup.GroupSetting.DriveAltitude;

            // A standalone axis group or a ManipulatorAxes group instead takes a copy of the
            // project supply voltage, a new regenerative option, and the mechanism's initial
            // temperature and altitude.
            if (prj.CurrentGroup.GroupSetting.GroupCategory.Type == MultiAxisType.None || prj.CurrentGroup.GroupSetting.GroupCategory.Type == MultiAxisType.ManipulatorAxes)
            {
                var initDriveCondition = ApplicationInfo.GetInitialDriveConditionGroupList(mechName);
                powerSupply = new PowerSupply(prj.ProjectSetting.PowerSupplyVoltage.Copy<ConditionGroup>());
                regenerativeOption = new RegenerativeOptionSetting();
                driveTemp = initDriveCondition.TemperatureCondition;
                driveAlt = initDriveCondition.AltitudeCondition;
            }

            var mechCondition = ApplicationInfo.GetInitialMotorConditionGroupList(mechName);

            // The axis keeps its id, name and group category, takes the drive type and motor
            // conditions for the new mechanism, and restarts at SelectionStep.Mechanism.
            var axisSetting = new MAxisSetting(prj.ProjectSetting, prj.ProjectMessenger,
                                               prj.CurrentAxis.AxisSetting.AxisId, prj.CurrentAxis.AxisSetting.AxisName,
                                               prj.ProjectSetting.GetTargetDriveType(mechName).Copy(), prj.CurrentAxis.AxisSetting.GroupCategory.Copy(),
                                               powerSupply, mechCondition.MaximallyIncreasedTorqueCondition, mechCondition.GearOptionCondition, regenerativeOption,
                                               mechName, SelectionStep.Mechanism,
                                               new MultiAxisChartCondition(prj.CurrentAxis.AxisSetting.AxisId), prj.CurrentGroup.GroupSetting.GroupUnitList, UnitUtility.GetUnitTypes().Copy<IEnumerable<UnitTypeAbs>>(),
                                               driveTemp, driveAlt);
            var axisRes = DefalutProjectLoader.CreateDefaultAxis(prj.CurrentGroup, axisSetting);

            // A failed rebuild is silently ignored. On success the new axis replaces the current
            // one in its group and is selected.
            axisRes.Fold(
                l => { },
                r =>
                {
                    prj.CurrentGroup.Overwrite(r, prj.CurrentAxis);
                    prj.CurrentItem = r;
                });
        }

        static void UpdatePrintTargetForAdd(MAxisAbs axisAbs)
        {
            // A parent in the mixed (null) state is treated as false, so new nodes start
            // unselected for printing.
            var printTarget = axisAbs.Parent.IsPrintTarget ?? false;
            axisAbs.IsPrintTarget = printTarget;
            if (axisAbs is MAxisGroup grp)
            {
                // A group passes the same flag down to every descendant.
                foreach (var ax in grp.DescendantsList)
                {
                    ax.IsPrintTarget = printTarget;
                }
            }
        }

        void UpdatePrintTargetForRemove()
        {
            // Groups are recomputed in reverse list order, and Root is recomputed last.
            foreach (var group in Root.GroupList.Reverse())
            {
                UpdatePrintTargetForRemoveInner(group);
            }
            UpdatePrintTargetForRemoveInner(Root); // for remove first group
        }

        static void UpdatePrintTargetForRemoveInner(MAxisGroup group)
        {
            // Each group becomes a tri-state summary of its descendants: false when none is
            // marked, null when some are marked and some are false, and true when none is false. A
            // group with no descendants becomes false.
            if (group.DescendantsList.All(ax => ax.IsPrintTarget == false))
            {
                group.IsPrintTarget = false;
            }
            else if (group.DescendantsList.Any(ax => ax.IsPrintTarget == false))
            {
                group.IsPrintTarget = null;
            }
            else
            {
                group.IsPrintTarget = true;
            }
        }
        // ---------- Interface ----------

        public IEnumerator<MAxisAbs> GetEnumerator() => Root.GetEnumerator();
        /// <summary>
        /// Enumeration goes straight to Root, so the manager yields the same items as Root does.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator() => Root.GetEnumerator();
    }
}
