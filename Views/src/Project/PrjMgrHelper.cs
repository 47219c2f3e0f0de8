/*
 * Provides extension helpers over the project tree of axis groups and axes, used when adding items
 * and when building a new project. Per-system-type constants set how many axes and groups may be
 * added, and recursive enumerators walk nested groups. The CanAdd methods test the project-wide
 * totals and the current group against these limits. Each returns an Either: the Left side holds
 * an alert, and the Right side holds true or the next free axis or group number.
 * CreateProjectManager builds a new project in three steps: project settings, then group settings
 * from them, then axis settings from the group, giving one group holding one axis.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using SyneRia.Core;
using SyneRia.Extensions;
using SyneRia.Extensions.Object;
using ModelService;
using ModelService.Component.Project;
using ModelService.Component.Result;
using ModelService.Component.MotorDriveSelection;
using ModelService.Component.Unit;
using Views.Common;
using Views.Mechanism.ViewModel;
using Views.Transmission.ViewModel;
using Views.Motion.ViewModel;
using Views.MotorSelection.ViewModel;
using Views.DriveSelection.ViewModel;
using Views.Result.ViewModel;
using ModelService.Exceptions;

namespace Views.Project {
	public static class PrjMgrHelper {

		/// <summary>
		/// Capacity limits by system type, read by GetAddableAxisCount, GetAddableGroupCount and
		/// the CanAdd checks.
		/// </summary>
		private const int AddableAxisCountForMultiAmp = 3;
		private const int AddableAxisCountForSimpleCnv = 18;
		private const int AddableAxisCountForBoostTypeSimpleCnv = 3;
		private const int AddableAxisCountForMRCVJ5D = 75;
		private const int AddableAxisCountForFRXC = 16;
		private const int AddableGroupCountForSimpleCnv = 6;
		private const int AddableGroupCountForBoostTypeSimpleCnv = 1;
		private const int AddableGroupCountForMRCVJ5D = 25;

		#region ProjectManagerのカテゴリ判定拡張メソッド
		/// <summary>
		/// SimpleConverter, NotCommonBus and DensoCenter share the limit of 18. The two amp types
		/// share 3, and any unlisted type gives 0.
		/// </summary>
		public static int GetAddableAxisCount ( this MAxisGroup group) {
			switch (group.SystemType) {
				case MultiAxisType.MultiAxisServoAmp:
				case MultiAxisType.MultiAxisDriveUnit:
					return AddableAxisCountForMultiAmp;
				case MultiAxisType.MultiAxisRealTime:
					return AddableAxisCountForMRCVJ5D;
				case MultiAxisType.SimpleConverter:
				case MultiAxisType.NotCommonBus:
				case MultiAxisType.DensoCenter:
					return AddableAxisCountForSimpleCnv;
				case MultiAxisType.BoostTypeSimpleConverter:
					return AddableAxisCountForBoostTypeSimpleCnv;
				case MultiAxisType.FreeSetting:
					return AddableAxisCountForFRXC;
				default:
					return 0;
			}
		}
		/// <summary>
		/// Only three system types have a group limit; every other type, the amp types included,
		/// returns 0.
		/// </summary>
		public static int GetAddableGroupCount (this MAxisGroup group) {
			switch(group.SystemType) {
				case MultiAxisType.MultiAxisRealTime:
					return AddableGroupCountForMRCVJ5D;
				case MultiAxisType.SimpleConverter:
					return AddableGroupCountForSimpleCnv;
				case MultiAxisType.BoostTypeSimpleConverter:
					return AddableGroupCountForBoostTypeSimpleCnv;
				default:
					return 0;
			}
		}
		/// <summary>
		/// Pre-order depth first: each nested group is yielded before its own subgroups, and axes
		/// are skipped.
		/// </summary>
		public static IEnumerable<MAxisGroup> GetGroupList ( this MAxisGroup group ) {
			foreach (var element in group) {
				if (element is MAxisGroup grp) {
					yield return grp;
					foreach (var child in GetGroupList(grp)) {
						yield return child;
					}
				}
			}
		}
		/// <summary>
		/// Yields axes in tree order. Any element that is not an MAxis is treated as a group and
		/// searched recursively.
		/// </summary>
		public static IEnumerable<MAxis> GetAxisList ( this MAxisGroup group ) {
			foreach (var element in group) {
				if (element is MAxis axis) {
					yield return axis;
				} else {
					foreach (var ax in GetAxisList(element.Cast<MAxisGroup>())) {
						yield return ax;
					}
				}
			}
		}
		#endregion

		#region ProjectManager拡張メソッド

		private static bool IsSingleMRJ5DProject(this ProjectManager project) {
			// Needs exactly one child group of type MultiAxisRealTime; an empty root gives false
			// because ChildCount is 0.
			return project.Root.ChildCount == 1 && project.Root.All(grp => grp.SystemType == MultiAxisType.MultiAxisRealTime);
		}
		/// <summary>
		/// The limit is 75 for a single MultiAxisRealTime project and 18 otherwise. For example, 18
		/// existing axes in a normal project gives 19 &gt; 18, so the result carries the
		/// TooManyAxes alert; 17 axes gives 18, which passes, and the result is true.
		/// </summary>
		public static Either<WrongCollection, bool> CanAddAxisToPrj(this ProjectManager prj) {
			if (IsSingleMRJ5DProject(prj)) {
				//MR-CV-J5D単軸のプロジェクトに対して軸を追加するとき
				return Either.AsEither(
					prj.Root.AxisCount + 1 > AddableAxisCountForMRCVJ5D,
					() => new WrongCollection(new Wrong(new AlertException(AlertNo.TooManyAxesMRCVJ5D), 0)),
					() => true
				);
			} else {
				//通常時
				return Either.AsEither(
					prj.Root.AxisCount + 1 > AddableAxisCountForSimpleCnv,
					() => new WrongCollection(new Wrong(new AlertException(AlertNo.TooManyAxes), 0)),
					() => true
				);
			}
		}
		/// <summary>
		/// Checks only the current group, and never the project total. For amp or drive-unit groups
		/// with 3 axes, 3 + 1 &gt; 3 gives a Left. Groups whose type is not listed skip straight to
		/// a free axis number.
		/// </summary>
		public static Either<WrongCollection, int> CanAddAxisToGrp(this ProjectManager prj) {


			// カテゴリが「R-Parallel」or「SingleAxis」の場合
			if (prj.CurrentGroup.SystemType == MultiAxisType.MultiAxisDriveUnit || prj.CurrentGroup.SystemType == MultiAxisType.MultiAxisServoAmp) {
				if (prj.CurrentGroup.AxisCount + 1 > AddableAxisCountForMultiAmp) {
					return Either.Left<WrongCollection, int>(new WrongCollection(new Wrong(new AlertException(AlertNo.UnableToAxesstable, "`" + AddableAxisCountForMultiAmp), 0)));
				} else if (prj.CurrentGroup.Parent.IsRoot == false && prj.CurrentGroup.Parent.SystemType == MultiAxisType.BoostTypeSimpleConverter) {
					if (prj.CurrentGroup.Parent.AxisCount + 1 > AddableAxisCountForMultiAmp) {
						return Either.Left<WrongCollection, int>(new WrongCollection(new Wrong(new AlertException(AlertNo.UnableToAxesstable, "`" + AddableAxisCountForMultiAmp), 0)));
					}
				}
			} else if (prj.CurrentGroup.SystemType == MultiAxisType.FreeSetting) {
				if (prj.CurrentGroup.AxisCount + 1 > AddableAxisCountForFRXC) {
					return Either.Left<WrongCollection, int>(new WrongCollection(new Wrong(new AlertException(AlertNo.UnableToAxesstable, "`" + AddableAxisCountForFRXC), 0)));
				}
			} else if (prj.CurrentGroup.SystemType == MultiAxisType.BoostTypeSimpleConverter) {
				if (prj.CurrentGroup.AxisCount + 1 > AddableAxisCountForBoostTypeSimpleCnv) {
					return Either.Left<WrongCollection, int>(new WrongCollection(new Wrong(new AlertException(AlertNo.UnableToAxesstable, "`" + AddableAxisCountForBoostTypeSimpleCnv), 0)));
				}
			}
			return Either.Right<WrongCollection, int>(prj.GetFreeAxisNumber());
		}

		/// <summary>
		/// The root-level group test allows the limit plus one. For example, in a normal project 7
		/// child groups plus 1 added gives 8 &gt; 6 + 1, so it fails. In a single MultiAxisRealTime
		/// project, adding a MultiAxisServoAmp category uses the 25/75 limits with the MRCVJ5D
		/// alerts, and any other category uses 6/18 with the OfAxisAdded alerts.
		/// </summary>
		public static Either<WrongCollection, int> CanAddGroup(this ProjectManager project, GroupCategory additionalCategory, int additionalAxisCount, int additionalGroupCount, bool isPaste) {
			//MR-CV-J5D単軸プロジェクトか
			if (IsSingleMRJ5DProject(project)) {
				//追加しようとしているカテゴリがMR-Jの時,追加後のグループ数がAddableGroupCountForMRCVJ5Dを超えるときか,追加後の軸数がAddableAxisCountForMRCVJ5D数を超えるとき
				if (additionalCategory.Type == MultiAxisType.MultiAxisServoAmp) {
					if (project.Root.ChildGroupCount + additionalGroupCount > (AddableGroupCountForMRCVJ5D + 1)) {
						return Either.Left<WrongCollection, int>(
							new WrongCollection(new Wrong(new AlertException(AlertNo.TooManyGroupMRCVJ5D), 0))
						);
					}
					if (project.Root.AxisCount + additionalAxisCount > AddableAxisCountForMRCVJ5D) {
						return Either.Left<WrongCollection, int>(
							new WrongCollection(new Wrong(new AlertException(AlertNo.TooManyAxesMRCVJ5D), 0))
						);
					}
				} else {//追加しようとしているカテゴリがMR-Jでない
						//追加後のグループ数がAddableGroupCountForSimpleCnv数を超えるとき,
						//追加後の軸数がAddableAxisCountForSimpleCnv数を超えるとき
					if (project.Root.ChildGroupCount + additionalGroupCount > (AddableGroupCountForSimpleCnv + 1)) {
						return Either.Left<WrongCollection, int>(
							new WrongCollection(new Wrong(new AlertException(AlertNo.TooManyGroupOfAxisAdded), 0))
						);
					}
					if (project.Root.AxisCount + additionalAxisCount > AddableAxisCountForSimpleCnv) {
						return Either.Left<WrongCollection, int>(
							new WrongCollection(new Wrong(new AlertException(AlertNo.TooManyAxesOfAxisAdded), 0))
						);
					}
				}
			} else {
				//MR-CV-J5D単軸プロジェクト以外
				//コンバータ追加後のグループ数がAddableGroupCountForSimpleCnv数を超えるとき
				//追加後の軸数がAddableAxisCountForSimpleCnv数を超えるとき
				if (project.Root.ChildGroupCount + additionalGroupCount > (AddableGroupCountForSimpleCnv + 1)) {
					return Either.Left<WrongCollection, int>(
						new WrongCollection(new Wrong(new AlertException(AlertNo.TooManyGroup), 0))
					);
				}
				if (project.Root.AxisCount + additionalAxisCount > AddableAxisCountForSimpleCnv) {
					return Either.Left<WrongCollection, int>(
						new WrongCollection(new Wrong(new AlertException(AlertNo.TooManyAxes), 0))
					);
				}
			}

			// A drive-unit group added under a current BoostTypeSimpleConverter group must also
			// fit that converter's own limits of 1 group and 3 axes.
			if (additionalCategory.Type == MultiAxisType.MultiAxisDriveUnit && project.CurrentGroup.SystemType == MultiAxisType.BoostTypeSimpleConverter) {
				// By operator precedence this reads as (!isPaste && parent is SimpleConverter) ||
				// isPaste, so a paste is always checked.
				if (!isPaste && additionalCategory.ParentType == ParentType.SimpleConverter || isPaste) {
					if (project.CurrentGroup.ChildGroupCount + additionalGroupCount > AddableGroupCountForBoostTypeSimpleCnv) {
						return Either.Left<WrongCollection, int>(
							new WrongCollection(new Wrong(
								new AlertException(AlertNo.UnableToAddGroup, "`" + AddableGroupCountForBoostTypeSimpleCnv), 0
							))
						);
					}

					if (project.CurrentGroup.AxisCount + additionalAxisCount > AddableAxisCountForBoostTypeSimpleCnv) {
						return Either.Left<WrongCollection, int>(
							new WrongCollection(new Wrong(
								new AlertException(AlertNo.UnableToAxesstable, "`" + AddableAxisCountForBoostTypeSimpleCnv), 0
							))
						);
					}
				}
			}

			// Reached only when every check passed, so the Right side is a new group id.
			return Either.Right<WrongCollection, int>(project.GetFreeGroupNumber());
		}

		public static MAxisGroupSetting CreateGroupSetting ( ProjectManager prj, int grpNo, string name, GroupCategory category ) {
			var c = category.Copy();
			// A group with a parent type passes the current group's power supply, regenerative,
			// unit list, temperature and altitude objects straight through. A group without one
			// gets new settings, taking its temperature and altitude from the "BallScrew" initial
			// drive conditions.
			if (c.ParentType != ParentType.None) {
				return new MAxisGroupSetting(
					prj.ProjectSetting,
					prj.ProjectMessenger,
					grpNo,
					name,
					c,
					prj.CurrentGroup.GroupSetting.PowerSupply,
					prj.CurrentGroup.GroupSetting.RegenerativeOptionSetting,
					prj.CurrentGroup.GroupSetting.GroupUnitList,
					prj.CurrentGroup.GroupSetting.DriveTemperature,
					prj.CurrentGroup.GroupSetting.DriveAltitude
				);
			} else {
				var condition = ApplicationInfo.GetInitialDriveConditionGroupList("BallScrew");
				return new MAxisGroupSetting(
					prj.ProjectSetting,
					prj.ProjectMessenger,
					grpNo,
					name,
					c,
					//Convertors are in parallel connection
					new PowerSupply(prj.ProjectSetting.PowerSupplyVoltage.Copy()),
					new RegenerativeOptionSetting(),
					UnitUtility.GetUnitTypes().Copy(),
					condition.TemperatureCondition,
					condition.AltitudeCondition
				);
			}
		}

		/// <summary>
		/// Collects the ids of all axes from the root, so the number is free across the whole
		/// project and not just the current group.
		/// </summary>
		public static int GetFreeAxisNumber ( this ProjectManager prj ) {
			return prj.Root.AxisList.Select(ax => ax.AxisSetting.AxisId).FindFreeNumber();
		}

		public static int GetFreeGroupNumber ( this ProjectManager prj ) {
			return prj.Root.GroupList.Select(grp => grp.GroupSetting.GroupId).FindFreeNumber();
		}
		#endregion

		#region ProjectManagerプロパティゲッター
		public static bool CanCopy(this ProjectManager prj) {
			// Copy needs both a selected item and a multi-project.
			return prj.CurrentItem != null && prj.IsMultiPrj;
		}
		public static int MotionPatternTotalCount(this ProjectManager prj) {
			// Counts the motion patterns of every axis in the project; this is 0 when there are no
			// axes.
			return prj.Root.AxisList.Sum(axis => axis.SizingModel.MotionPatternViewModel.Count);
		}
		#endregion

		#region プロジェクトの作成時に使用するメソットたち

		//プロジェクトの作成
		public static ProjectManager CreateProjectManager(string mechaName, string voltage, TargetDriveType tdt, string path) {
			// The order is fixed: the group settings need prjSettings, and the axis settings read
			// their power, regenerative and environment objects from grpSettings.
			// UnitUtility.GetUnitTypes is called separately for each step.
			var prjSettings = CreateProjectSetting(mechaName, UnitUtility.GetUnitTypes());
			var grpSettings = CreateMAxisGroupSetting(mechaName, voltage, prjSettings, UnitUtility.GetUnitTypes());
			var axSettings = CreateMAxisSetting(prjSettings, tdt, mechaName, grpSettings, UnitUtility.GetUnitTypes());

			// Each per-axis view model is keyed by the mechanism name that was stored in the axis
			// settings.
			var mecVM = new MechanismViewModel(axSettings.SelectedMechanismName);
			var transVM = new TransmissionViewModel(axSettings.SelectedMechanismName);
			var motionVM = new MotionPatternViewModel();
			var motorVM = new MotorSelectionViewModel(axSettings.SelectedMechanismName);
			var driveVM = new DriveSelectionViewModel(axSettings.SelectedMechanismName);
			var resultViewModel = new ResultListViewModel();
			var resultDetailVM = new ResultDetailViewModel();
			var grpResultList = new GroupResultListViewModel();
			var grpResult = new GroupResultDetailViewModel();


			var group = new MAxisGroup(new SubViewModelBase[] { grpResultList, grpResult }, grpSettings);
			// The group's CalculateMultiAxisAsync is handed to the axis so that the axis can
			// trigger group-level calculation, and the axis is then added into that group.
			var axis = new MAxis(new SubViewModelBase[] { mecVM, transVM, motionVM, motorVM, driveVM, resultViewModel, resultDetailVM }, axSettings, group.CalculateMultiAxisAsync);
			group.AddRange(new[] { axis });


			return new ProjectManager(new[] { group }, path, prjSettings, new Messenger());
		}

		//プロジェクトに関する情報
		static ProjectSetting CreateProjectSetting(string mechaName, IEnumerable<UnitTypeAbs> units) {
			// The project uses a default TargetDriveType and the initial supply-voltage condition
			// for the given mechanism.
			return new ProjectSetting(
				new TargetDriveType(),
				ApplicationInfo.GetInitialMotorConditionGroupList(mechaName).PowerSupplyVoltageCondition,
				units,
				ApplicationInfo.InitialWaveDisplaySettings,
				new ResultSetting());
		}

		//先頭グループに関する情報
		static MAxisGroupSetting CreateMAxisGroupSetting(string mechaName, string voltage, ProjectSetting projectSetting, IEnumerable<UnitTypeAbs> units) {
			//電源の設定
			var pow = new PowerSupply(projectSetting.PowerSupplyVoltage);

			// Only the condition whose SpecName equals voltage is set true. If no SpecName
			// matches, all of them end up false.
			foreach (Condition vol in pow.Voltage.Conditions) {
				vol.Value = voltage == vol.Spec.SpecName ? true : false;
			}
			//回生設定
			var reg = new RegenerativeOptionSetting();
			//ドライブ設定
			var condition = ApplicationInfo.GetInitialDriveConditionGroupList(mechaName);

			// The first group has type None, which makes CreateMAxisSetting give the axis its own
			// copies of the group's settings.
			var category = new GroupCategory(MultiAxisType.None, ParentType.None, 0);

			// The first group always gets id 1 and an empty name.
			return new MAxisGroupSetting(
				projectSetting,
				new Messenger(),
				1,
				string.Empty,
				category,
				pow,
				reg,
				units,
				condition.TemperatureCondition,
				condition.AltitudeCondition
			);
		}

		//先頭軸に関する情報
		static MAxisSetting CreateMAxisSetting(ProjectSetting projectSetting, TargetDriveType tdt, string mechaName, MAxisGroupSetting groupSetting, IEnumerable<UnitTypeAbs> units) {

			var pow = groupSetting.PowerSupply;
			var reg = groupSetting.RegenerativeOptionSetting;
			//駆動時
			var drv_temp = groupSetting.DriveTemperature;
			var drv_alt = groupSetting.DriveAltitude;
			// For None or NotCommonBus groups the axis works on copies of these objects. For any
			// other type the axis and group pass the same instances.
			if (groupSetting.GroupCategory.Type == MultiAxisType.None ||
					groupSetting.GroupCategory.Type == MultiAxisType.NotCommonBus) {
				pow = pow.Copy();
				reg = reg.Copy();
				drv_temp = drv_temp.Copy();
				drv_alt = drv_alt.Copy();
			}

			var condition = ApplicationInfo.GetInitialMotorConditionGroupList(mechaName);
			// The first axis has id 1 and starts at the Mechanism selection step. The same units
			// are passed for both unit parameters.
			return new MAxisSetting(
				projectSetting,
				new Messenger(),
				1,
				string.Empty,
				tdt,
				new GroupCategory(groupSetting.GroupCategory.Type, ParentType.None, 0),
				pow,
				condition.MaximallyIncreasedTorqueCondition,
				condition.GearOptionCondition,
				reg,
				mechaName,
				SelectionStep.Mechanism,
				new MultiAxisChartCondition(1),
				units,
				units,
				drv_temp,
				drv_alt
			);
		}
		#endregion
	}
}
