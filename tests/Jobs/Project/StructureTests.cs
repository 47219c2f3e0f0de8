namespace Tests.Jobs.Project
{
    using System.Collections.Generic;
    using System.Linq;

    using global::GalaSoft.MvvmLight.Messaging;
    using global::ModelService;
    using global::ModelService.Component.Project;
    using global::ModelService.Exceptions;
    using global::SyneRia.Extensions;
    using global::Views.Common;
    using global::Views.Project;
    using global::Views.Result.ViewModel;

    using Xunit;

    /// <summary>
    /// The project tree: adding, copying, removing, moving and renaming groups, and the steps the
    /// views ask for. Every axis needs WPF (see ProjectFileTests), so the trees here hold groups;
    /// the group rules are the ones ProjectManager and its helpers apply to every item.
    /// </summary>
    [Collection("ModelService")]
    public class StructureTests
    {
        private readonly ProjectSetting setting;

        private readonly IMessenger messenger = new Messenger();

        public StructureTests()
        {
            ProgramStart.Run();
            this.setting = ProjectSettingUtilty.CreteInitProjectSetting();
        }

        private MAxisGroup Group(int number, MultiAxisType type, string name = null)
            => new MAxisGroup(
                new SubViewModelBase[] { new GroupResultListViewModel(), new GroupResultDetailViewModel() },
                this.setting.CreateInitGroupSetting(this.messenger, number, name ?? "Group" + number, type));

        private ProjectManager Project(params MAxisGroup[] groups)
        {
            var project = new ProjectManager(this.setting);
            foreach (var group in groups)
            {
                project.Root.Add(group, false);
            }
            project.CurrentGroup = groups.First();
            return project;
        }

        [Fact]
        public void GroupsAreLimitedAndAChildGroupSharesItsConvertersSupply_AxesNeedWpf()
        {
            var converter = this.Group(1, MultiAxisType.SimpleConverter);
            var project = this.Project(converter, this.Group(2, MultiAxisType.None));
            Assert.True(project.IsMultiPrj);
            var drive = new GroupCategory(MultiAxisType.MultiAxisServoAmp, ParentType.None, 0);

            // Six groups below the root leave room for a seventh, numbered with the first free id.
            Assert.Equal(3, PrjMgrHelper.CanAddGroup(project, drive, 1, 1, false).Fold(l => 0, r => r));
            for (var number = 3; number <= 7; number++)
            {
                project.Root.Add(this.Group(number, MultiAxisType.None), false);
            }
            var refused = PrjMgrHelper.CanAddGroup(project, drive, 1, 1, false).Fold(l => l.Single(), r => null);
            Assert.Equal(AlertNo.TooManyGroup, ((AlertException)refused.Exception).AlertNo);

            // A group added under the converter takes the converter's supply and shows its name.
            var child = new MAxisGroup(
                new SubViewModelBase[] { new GroupResultListViewModel(), new GroupResultDetailViewModel() },
                PrjMgrHelper.CreateGroupSetting(project, 8, "Child", new GroupCategory(MultiAxisType.MultiAxisDriveUnit, ParentType.SimpleConverter, 0)));
            Assert.True(converter.CanAddGroup(child));
            converter.Add(child, false);
            Assert.Same(converter.GroupSetting.PowerSupply, child.GroupSetting.PowerSupply);
            Assert.Equal("Group1", child.GroupSetting.ParentGroupName);
            Assert.False(child.GroupSetting.IsParent);
            Assert.Equal(2, converter.GroupCount);
            Assert.NotSame(converter.GroupSetting.PowerSupply,
                PrjMgrHelper.CreateGroupSetting(project, 9, "Root", new GroupCategory(MultiAxisType.MultiAxisDriveUnit, ParentType.None, 0)).PowerSupply);

            // A converter takes no converter below it.
            Assert.False(converter.CanAddGroup(new GroupCategory(MultiAxisType.BoostTypeSimpleConverter, ParentType.SimpleConverter, 0)));

            // A boost-type simple converter group is fixed to the 200 V supply.
            Assert.Equal(200, this.Group(10, MultiAxisType.BoostTypeSimpleConverter).GroupSetting.PowerSupply.VoltageValue);
        }

        [Fact]
        public void CopiedGroupIsPastedWithFreeNumbersAndRemovalAndMoveKeepTheOrder_AxesNeedWpf()
        {
            var converter = this.Group(1, MultiAxisType.SimpleConverter);
            var child = this.Group(2, MultiAxisType.MultiAxisDriveUnit);
            converter.Add(child, false);
            var other = this.Group(3, MultiAxisType.None);
            var project = this.Project(converter, other);

            // The copy goes to the clipboard as XML of the tree item, as PrjCopyPasteController stores it.
            var copy = (MAxisGroup)((MAxisAbs)converter).SerializeToXML().DeserializeFromXML<MAxisAbs>();
            var pasted = MAxisGroup.RenewalGroup(copy, copy.GroupSetting, this.messenger,
                project.Root.GroupList.Select(g => g.GroupSetting.GroupId), project.Root.AxisList.Select(a => a.AxisSetting.AxisId),
                "Group1(1)", this.setting);
            Assert.Equal("Group1(1)", pasted.Name);
            Assert.Equal(4, pasted.GroupSetting.GroupId);
            Assert.Equal(MultiAxisType.SimpleConverter, pasted.SystemType);
            var pastedChild = pasted.OfType<MAxisGroup>().Single();
            Assert.Equal(5, pastedChild.GroupSetting.GroupId);
            Assert.Same(pasted.GroupSetting.PowerSupply, pastedChild.GroupSetting.PowerSupply);
            project.Root.Add(pasted, false);
            Assert.Equal(new[] { 1, 3, 4 }, project.Root.Select(g => ((MAxisGroup)g).GroupSetting.GroupId));

            // The last child of a group cannot be removed; others can, and the rest keep their order.
            Assert.False(child.CanRemove);
            Assert.True(other.CanRemove);
            project.Root.Remove(other);
            Assert.Equal(new[] { converter, pasted }, project.Root.Cast<MAxisGroup>());

            project.Root.Move(pasted, converter, false);
            Assert.Equal(new[] { pasted, converter }, project.Root.Cast<MAxisGroup>());
            Assert.Equal(new[] { 0, 1 }, project.Root.Select(g => g.SortOrder));
        }

        [Fact]
        public void RenamedGroupIsShownUnderItsChildrenAndABlankNameIsIgnored()
        {
            var converter = this.Group(1, MultiAxisType.SimpleConverter);
            var child = this.Group(2, MultiAxisType.MultiAxisDriveUnit);
            converter.Add(child, false);

            converter.Name = "Line A";
            Assert.Equal("Line A", converter.GroupSetting.GroupName);
            Assert.Equal("Line A", child.GroupSetting.ParentGroupName);

            converter.Name = " ";
            Assert.Equal("Line A", converter.Name);
        }

        [Fact]
        public void EveryStepTheViewsAskForShowsItsPageOfTheAxis_CollectionViewSourceNeedsWpf()
        {
            // An axis as Selection.SelectionAxis builds it; MAxis.OnSelectionStepChanged shows the
            // page its sizing model gives for the step asked.
            var axis = new Selection.SelectionAxis();
            var asked = new List<SelectionStep>();
            axis.Messenger.Register<SelectionStep>(this, asked.Add);
            this.messenger.Register<SelectionStep>(this, asked.Add);

            axis.Transmission.LinkToMotorCommand.Execute(null);
            this.Group(1, MultiAxisType.MultiAxisServoAmp).GroupSizingModel.GroupResultListViewModel.ToDriveSelectionCommand.Execute(null);
            asked.Add(axis.Setting.CurrentStep);

            Assert.Equal(new[] { SelectionStep.MotorSelection, SelectionStep.DriveSelection, SelectionStep.Mechanism }, asked.ToArray());
            Assert.Equal(new SubViewModelBase[] { axis.MotorStep, axis.DriveStep, axis.Mechanism }, asked.Select(axis.Model.GetViewModel));
        }
    }
}
