/*
 * Builds the motor catalog tree shown in a catalog dialog and exposes it, the selected node and
 * the titles as bindable properties. The tree's top level has Servo, Inverter and SensorLessServo
 * branches, each enabled by the current axis's target drive type. Below each branch are motor type
 * nodes, then series nodes, then leaf nodes that carry the motor series data. The constructor
 * builds the tree, then either restores the saved expand state or applies a default expand state,
 * and computes the dialog title. InitializeSelectedMotorCatalogNode is called separately to set
 * the selection. Node names are composite strings with {0}-style placeholders and backtick
 * segments, and this class never fills those placeholders in.
 */
using GalaSoft.MvvmLight;
using ModelService;
using ModelService.Component.Catalog;
using ModelService.Component.MModel;
using ModelService.Component.Project;
using ModelService.Component.SecretFunction;
using Views.Project;
using MotorSelect = ModelService.Component.MotorDriveSelection.MotorSelectionManager;
using SyneRia.Extensions;
using System;
using System.Linq;
using System.Collections.Generic;

namespace Views.Catalog.ViewModel
{
    /// <summary>
    /// Derives from MvvmLight's ObservableObject, so each Set call below raises PropertyChanged
    /// only when the stored value actually changes.
    /// </summary>
    public class CatalogViewModel : ObservableObject
    {
        private IEnumerable<ICatalogNode> _motorCatalogTree;
        private ICatalogNode _selectedMotorCatalogNode;
        private string _dialogTitle;

        public CatalogViewModel(ProjectManager project, IEnumerable<NodeState> tree)
        {
            // Project must be assigned first, because CreateMotorCatalogTree and GetDialogTitle
            // both read the current axis through it.
            this.Project = project;

            //モーターカタログツリーを作成する
            MotorCatalogTree = this.CreateMotorCatalogTree();

            // The saved expand state is restored only when the freshly built tree's node-state
            // list matches the passed list element by element. The restore reads
            // App.ViewStateManager.CatalogView.PreviousTree rather than the tree argument. A null
            // argument or any difference instead expands everything, then collapses every distinct
            // leaf parent except the first. For example, leaves under parents A, A, B, C give A,
            // B, C, and after skipping A only B and C are collapsed.
            if (tree != null
                    && CatalogTreeHelper.ToNodeStateList(MotorCatalogTree).SequenceEqual(tree) == true)
            {
                //状態が変わっていない場合は、前回の状態を反映する
                CatalogTreeHelper.RestoreExpandState(MotorCatalogTree, App.ViewStateManager.CatalogView.PreviousTree);
            }
            else
            {
                //状態が変わっている場合は、初回選択時の状態にする
                if (MotorCatalogTree.Any() == true)
                {
                    //末端ノードの親をopenにするのを繰り返し、
                    //すべての末端ノードを表示
                    CatalogTreeHelper.ExpandAll(MotorCatalogTree, true);

                    //すべての親をcloseにする
                    foreach (var n in CatalogTreeHelper.GetBottomNodes(MotorCatalogTree)
                                                        .Where(n => n.HasParent).Select(n => n.Parent)
                                                        .Distinct()
                                                        .Skip(1))
                    {
                        // Only parents of leaves are collapsed here, so their ancestors stay
                        // expanded from ExpandAll and the first leaf group stays visible.
                        n.IsExpanded = false;
                    }
                }
            }

            // Computed after the tree is built, and only once; a later change to the axis or the
            // project mode does not update it.
            this.DialogTitle = this.GetDialogTitle();
        }

        private ProjectManager Project { get; }

        public IEnumerable<ICatalogNode> MotorCatalogTree
        {
            get
            {
                return this._motorCatalogTree;
            }

            private set
            {
                this.Set(ref this._motorCatalogTree, value);
            }
        }

        public ICatalogNode SelectedMotorCatalogNode
        {
            get
            {
                return this._selectedMotorCatalogNode;
            }

            set
            {
                this.Set(ref this._selectedMotorCatalogNode, value);
                // CatalogTitle has no backing field and is derived from the selection, so its
                // change has to be announced explicitly whenever the selection is set.
                this.RaisePropertyChanged("CatalogTitle");
            }
        }

        public string CatalogTitle
        {
            get
            {
                // A null selection yields an empty title rather than a null string.
                return this.SelectedMotorCatalogNode != null
                            ? this.SelectedMotorCatalogNode.NodeName
                            : string.Empty;
            }
        }

        public string DialogTitle
        {
            get
            {
                return this._dialogTitle;
            }

            private set
            {
                this.Set(ref this._dialogTitle, value);
            }
        }

        public bool DisableAllTargetDriveTypes
        {
            get
            {
                // Read live from the current axis on each get, and no change notification is
                // raised for it in this class.
                return this.Project.CurrentAxis.AxisSetting.TargetDriveType.DisableAll;
            }
        }

        /// <summary>
        /// The selected argument is dereferenced only when the tree has nodes, so it must not be
        /// null in that case. An empty tree ignores it and stores CatalogNode.Empty.
        /// </summary>
        public void InitializeSelectedMotorCatalogNode(NodeState selected)
        {
            if (this.MotorCatalogTree.Any() == true)
            {
                // When several nodes in the tree share the selected NodeName, the first of them
                // is taken; no match falls back to the first leaf.
                var initialNode = CatalogTreeHelper.GetAllNodes(this.MotorCatalogTree).FirstOrDefault(n => n.NodeName == selected.NodeName);

                if (initialNode != null)
                {
                    this.SelectedMotorCatalogNode = initialNode;
                }
                else
                {
                    // This fallback picks the first leaf in tree order.
                    this.SelectedMotorCatalogNode = CatalogTreeHelper.GetBottomNodes(this.MotorCatalogTree).First();
                }
            }
            else
            {
                //ノードがDriveTypeで無効化されている時に入る。(全DriveType無効状態)
                //ノードがない場合は、空の情報を入れておく。
                this.SelectedMotorCatalogNode = CatalogNode.Empty;
            }
        }

        private string GetDialogTitle()
        {
            // In multi-project mode the title joins a format prefix with the axis path from
            // GetGroupNames. Otherwise it is a fixed key.
            bool isMultiPrj = this.Project.IsMultiPrj;
            var axis = this.Project.CurrentAxis;

            if (isMultiPrj == true)
            {
                return "{0}[{1}]`@Catalog`" + GetGroupNames(axis, axis.Name);
            }
            else
            {
                return "Catalog";
            }
        }

        /// <summary>
        /// Climbs the axis's parents and prepends each non-root name with a hyphen, stopping at a
        /// null or root parent, so the root name is never included. For example, root &gt; G1 &gt;
        /// G2 &gt; Ax traces as (Ax,"Ax") → (G2,"G2-Ax") → (G1,"G1-G2-Ax"), and then returns
        /// because G1's parent is the root.
        /// </summary>
        private static string GetGroupNames(MAxisAbs axis, string name)
        {
            if (axis.Parent != null && axis.Parent.IsRoot == false)
            {
                return GetGroupNames(axis.Parent, axis.Parent.Name + "-" + name);
            }
            else
            {
                return name;
            }
        }

        /// <summary>
        /// The three branches are checked independently and added in a fixed order: servo,
        /// inverter, sensorless. If no drive type is enabled the list is empty, which makes
        /// InitializeSelectedMotorCatalogNode store CatalogNode.Empty. A branch node is still added
        /// when its enabled drive type has no matching motors, in which case it has no children.
        /// </summary>
        private IEnumerable<ICatalogNode> CreateMotorCatalogTree()
        {
            List<ICatalogNode> tree = new List<ICatalogNode>();

            string mecName = this.Project.CurrentAxis.AxisSetting.SelectedMechanismName;
            GroupCategory group = this.Project.CurrentAxis.AxisSetting.GroupCategory;
            // The secret function codes from the user's valid function list decide which extra
            // model names are passed to every collection query below.
            Code[] validSecretFunction = UserSettingInfo.ValidFuncList.ValidFuncName.Select(vf => vf.SecretFunctionCode).ToArray();
            IEnumerable<string> secretModelNames = MotorSelect.GetSecretModelNames(validSecretFunction);
            bool canServo = this.Project.CurrentAxis.AxisSetting.TargetDriveType.EnableServo;
            bool canInverter = this.Project.CurrentAxis.AxisSetting.TargetDriveType.EnableInverter;
            bool canSensorLess = this.Project.CurrentAxis.AxisSetting.TargetDriveType.EnableSensorless;

            // サーボの場合
            if (canServo == true)
            {
                // Collections flagged as custom data sheets are left out of every branch.
                IEnumerable<MotorSeriesCollection> motorSeriesColl =
                    ApplicationInfo.GetServoMotorCollection(mecName, group, secretModelNames).Where(msc => msc.IsCustomDataSheet == false);

                var servoTree = new CatalogNode(
                    "{0}`@Servo" /*サーボ*/,
                    CreateMotorTypeNodes(motorSeriesColl).ToArray(),
                    null);

                tree.Add(servoTree);
            }

            // インバータの場合
            if (canInverter == true)
            {
                IEnumerable<InvMotorSeriesCollection> invMotorSeriesColl =
                    ApplicationInfo.GetInverterMotorCollection(mecName, group, secretModelNames).Where(msc => msc.IsCustomDataSheet == false);

                var invertorTree = new CatalogNode(
                    "{0}`@Inverter" /*インバータ*/,
                    CreateMotorTypeNodes(invMotorSeriesColl).ToArray(),
                    null);

                tree.Add(invertorTree);
            }

            // センサレスの場合
            if (canSensorLess == true)
            {
                IEnumerable<InvMotorSeriesCollection> sensorlessMotorSeriesColl =
                    ApplicationInfo.GetSensorlessServoMotorCollection(mecName, group, secretModelNames).Where(msc => msc.IsCustomDataSheet == false);

                var sensorLessTree = new CatalogNode(
                    "{0}`@SensorLessServo" /*センサレスサーボ*/,
                    CreateMotorTypeNodes(sensorlessMotorSeriesColl).ToArray(),
                    null);

                tree.Add(sensorLessTree);
            }

            return tree;
        }

        /// <summary>
        /// Runs as a lazy iterator, and the callers force it with ToArray. Sorting by MotorType
        /// before GroupBy fixes the child order, because GroupBy keeps the order in which keys
        /// first appear. Any MotorType without a case in the switch yields no node, so its motors
        /// are dropped from the tree.
        /// </summary>
        private static IEnumerable<ICatalogNode> CreateMotorTypeNodes(IEnumerable<IMotorProductInfo> motorProductInfoList)
        {
            //モータ情報を系列名毎で分ける
            foreach (var motorProductInfo in motorProductInfoList.OrderBy(mpi => mpi.MotorType).GroupBy(mpi => mpi.MotorType))
            {
                var motorType = motorProductInfo.Key;
                switch (motorType)
                {
                    case MotorType.RotaryServo:
                        yield return new CatalogNode(
                            "{0}`@RotaryServoMotors",
                            CreateMotorSeriesNodes(motorProductInfo).ToArray(),
                            null);
                        break;

                    case MotorType.DirectDrive:
                        yield return new CatalogNode(
                            "{0}`@DirectDriveMotors",
                            CreateMotorSeriesNodes(motorProductInfo).ToArray(),
                            null);
                        break;

                    case MotorType.LinearServo:
                        yield return new CatalogNode(
                            "{0}`@LinearServoMotors",
                            CreateMotorSeriesNodes(motorProductInfo).ToArray(),
                            null);
                        break;

                    case MotorType.InductionInv:
                        yield return new CatalogNode(
                            "{0}`@InductionMotor",
                            CreateMotorSeriesNodes(motorProductInfo).ToArray(),
                            null);
                        break;

                    case MotorType.IPMInv:
                        yield return new CatalogNode(
                            "{0}`@IPMMotor",
                            CreateMotorSeriesNodes(motorProductInfo).ToArray(),
                            null);
                        break;

                    case MotorType.SensorlessServo:
                        yield return new CatalogNode(
                            "{0}`@PMSensorless",
                            CreateMotorSeriesNodes(motorProductInfo).ToArray(),
                            null);
                        break;

                    case MotorType.SynRM:
                        yield return new CatalogNode(
                            "{0}`@SynRM",
                            CreateMotorSeriesNodes(motorProductInfo).ToArray(),
                            null);
                        break;
                }
            }
        }

        /// <summary>
        /// The shape of the input decides the grouping, and an empty input passes the first All
        /// check. Servo collections are flattened into one list of series, sorted by PriorityNumber
        /// and grouped by SeriesName, so series nodes appear in order of their lowest priority
        /// number. Inverter collections are grouped by the collection Name instead, and the series
        /// inside each group are sorted by priority. A mix of the two types yields no nodes.
        /// </summary>
        private static IEnumerable<ICatalogNode> CreateMotorSeriesNodes(IEnumerable<IMotorProductInfo> motorProductInfoList)
        {
            if (motorProductInfoList.All(mpi => mpi is MotorSeriesCollection))
            {
                return motorProductInfoList
                        .SelectMany(s => s.SeriesList)
                        .OrderBy(msi => msi.PriorityCollection.PriorityNumber)
                        .GroupBy(msi => msi.SeriesName)
                        .Select(msi => new CatalogNode(
                            msi.Key + " {0}`@Series",
                            CreateMotorCatalogDataNodes(msi).ToArray(),
                            null));
            }
            else if (motorProductInfoList.All(mpi => mpi is InvMotorSeriesCollection))
            {
                //{HG-JR-K5 3000 r/min（600V級）}
                return motorProductInfoList
                    .GroupBy(mpi => mpi.Name)
                    .Select(mpi => new CatalogNode(
                        mpi.Key + " {0}`@Series",
                        CreateMotorCatalogDataNodes(Enumerable.OrderBy(mpi.SelectMany(msi => msi.SeriesList), msi => msi.PriorityCollection.PriorityNumber)).ToArray(),
                        null));
            }
            else
            {
                return Enumerable.Empty<ICatalogNode>();
            }
        }

        /// <summary>
        /// On the servo path, series are grouped by supply voltage, voltage category, rated speed
        /// and the max-speed-up flag, with one leaf per group carrying every series in that group.
        /// On the inverter path, series are grouped by supply voltage and rated speed only. A mix
        /// of series types yields no leaves.
        /// </summary>
        private static IEnumerable<ICatalogNode> CreateMotorCatalogDataNodes(IEnumerable<IMotorSeriesInfo> motorSeriesInfoList)
        {
            if (motorSeriesInfoList.All(msi => msi is MotorSeriesAbs))
            {
                var grouped = motorSeriesInfoList.OfType<MotorSeriesAbs>()
                    .OrderBy(msi => msi.PowerSupplyVoltage)
                    .ThenBy(msi => msi.VoltageCategory)
                    .ThenBy(msi => msi.RatedSpeed)
                    .ThenBy(msi => msi.IsMaxSpeedUpMotor())
                    .GroupBy(msi => new {
                        PowerSupplyVoltage = msi.PowerSupplyVoltage,
                        VoltageCategory = msi.VoltageCategory,
                        RatedSpeed = msi.RatedSpeed,
                        IsMaxSpeedUpMotor = msi.IsMaxSpeedUpMotor(),
                    });

                // If even one series has duplicate motor names, every series takes this path and
                // the voltage and speed groups are dropped. Each series is split by
                // GroupingApplicableAmpSeries, and each piece becomes its own leaf holding a
                // one-element list. A series without duplicates comes back as a single piece
                // containing all of its motors.
                if (grouped.SelectMany(grp => grp)
                    .Any(msi => HasDifferentAmpSeries(msi.MotorInfos)))
                {
                    var groupngList = grouped.SelectMany(grp => grp)
                        .Select(msi => GroupingApplicableAmpSeries(msi));

                    List<ICatalogNode> nodes = new List<ICatalogNode>();
                    foreach (var groups in groupngList)
                    {
                        foreach (var m in groups)
                        {
                            List<MotorSeriesAbs> motorSeries = new List<MotorSeriesAbs>{ m };
                            nodes.Add(new CatalogNode(
                                GetMotorCatalogDataNameSv(motorSeries),
                                Enumerable.Empty<ICatalogNode>(),
                                motorSeries));
                        }
                    }

                    return nodes;
                }
                else
                {
                    // {3000r/min HG-KR 200V   * HF-KN-0*(1)-S* }
                    return grouped.Select(msi => new CatalogNode(
                        GetMotorCatalogDataNameSv(msi),
                        Enumerable.Empty<ICatalogNode>(),
                        msi));
                }
            }
            else if (motorSeriesInfoList.All(msi => msi is InvMotorSeries))
            {
                // {1800 r/min 200V 60Hz 4極}
                // {3200 r/min 50Hz  （200V級）}
                return motorSeriesInfoList
                .OrderBy(msi => msi.PowerSupplyVoltage)
                .ThenBy(msi => msi.RatedSpeed)
                .GroupBy(msi=>new {
                        PowerSupplyVoltage = msi.PowerSupplyVoltage,
                        RateSpeed = msi.RatedSpeed})
                .Select(msi => new CatalogNode(
                    GetMotorCatalogDataNameInv(msi),
                    Enumerable.Empty<ICatalogNode>(),
                    msi));
            }
            else
            {
                return Enumerable.Empty<ICatalogNode>();
            }
        }

        /// <summary>
        /// Returns true when at least two motors share a Name. For example, names [A, A, B] give
        /// true and [A, B] give false.
        /// </summary>
        private static bool HasDifferentAmpSeries(IEnumerable<MotorInfoAbs> motors)
        {
            return motors
                    .GroupBy(m => m.Name)
                    .Any(grp => grp.Count() >= 2);
        }

        /// <summary>
        /// Deals each name group's motors out by position. The i-th motor of every Name goes into
        /// list i, and each list becomes a new RotateMotorSeries that copies the source series'
        /// properties. For example, A1, A2 and B1 give a maximum group size of 2, so list0 holds
        /// [A1, B1] and list1 holds [A2]. Max throws on an empty sequence, so MotorInfos must not
        /// be empty.
        /// </summary>
        private static IEnumerable<MotorSeriesAbs> GroupingApplicableAmpSeries(MotorSeriesAbs motorSeries)
        {
            var groupedBySeriesName = motorSeries.MotorInfos.GroupBy(m => m.Name);

            int motorInfoCount = groupedBySeriesName.Max(grp => grp.Count());
            var motorInfoList = new List<MotorInfoAbs>[motorInfoCount];
            for (int i = 0; i < motorInfoList.Count(); i++)
            {
                motorInfoList[i] = new List<MotorInfoAbs>();
            }

            foreach (var groups in groupedBySeriesName) //各モータ型式( HA-FF, HA-FF-D など)
            {
                for (int i = 0; i < motorInfoList.Count(); i++)
                {
                    // A name group shorter than the longest group has no motor at index i, so null
                    // is skipped rather than added.
                    var motor = groups.ElementAtOrDefault(i);
                    if (motor != null)
                    {
                        motorInfoList[i].Add(motor);
                    }
                }
            }

            IEnumerable<MotorSeriesAbs> motorSeriesAbs = motorInfoList.Select(motors => new RotateMotorSeries(
                  motorSeries.MotorSeriesName,
                  motorSeries.RatedSpeed,
                  motorSeries.MotorType,
                  motorSeries.PowerSupplyVoltage,
                  motorSeries.IsConnectedToBoostTypeSimpleconveter,
                  motorSeries.VoltageCategory,
                  motorSeries.IsTorqUp,
                  motorSeries.CadUrlLinkCollection,
                  motorSeries.PriorityCollection,
                  motors));

            return motorSeriesAbs;
        }

        private static string GetMotorCatalogDataNameSv(IEnumerable<IMotorSeriesInfo> motorSeriesInfoList)
        {
            // Only the first series in the input is used for the label. The other series in a
            // group share the grouping keys, but their names are not consulted.
            MotorSeriesAbs motorSeries = motorSeriesInfoList.First() as MotorSeriesAbs;
            string voltageCategory = motorSeries.VoltageCategorySymbol;
            string maxSpeedSymbol = motorSeries.GetMaxSpeedSpecialSymbol();
            // Adds an extra separator only for the HK-KT and HK-ST series names.
            string singlePhaseTieSymbol = motorSeries.SeriesName.IsMatch("^HK-(K|S)T$") ? "_" : string.Empty;
            string voltageWideRangeSymbol = motorSeries.GetVoltageWideRangeSymbol();

            // The raw string always has a separator after SeriesName, for example "HG-KR_" when
            // every symbol is empty. The patterns "_+" and "_$" passed to ReplaceEx target runs of
            // separators and a trailing separator.
            string seriesName = string.Format("{0}{1}{2}{3}{4}{5}",
                motorSeries.SeriesName, "_", voltageCategory, maxSpeedSymbol, singlePhaseTieSymbol, voltageWideRangeSymbol)
                .ReplaceEx("_+", "_")
                .ReplaceEx("_$", string.Empty);

            string displayRatedSpeed = motorSeries.GetDisplayRatedSpeed();
            string powerSupplyVoltage = GetPowerSupplyVoltage(motorSeries);

            return $"{seriesName} {displayRatedSpeed} {powerSupplyVoltage}";
        }

        private static string GetPowerSupplyVoltage(MotorSeriesAbs motorSeries)
        {
            var keyName = motorSeries.GetDisplayPowerSupplyVoltage();

            // The MR-JN connection variant is chosen only when the series name contains HG-KR and
            // at least one motor lists an applicable amp model containing MR-JN.
            if (motorSeries.SeriesName.Contains("HG-KR")
                && motorSeries.MotorInfos.Any(
                    motor => motor.ApplicableAmpModels.Any(amp => amp.Contains("MR-JN"))))
            {
                return "({0}：" + $"{keyName}" + ") *MR-JN {1}`@PowerSupplyVoltage`@Connection";
            }
            else
            {
                return "({0}：" + $"{keyName}" + ")`@PowerSupplyVoltage";
            }
        }

        /// <summary>
        /// Only the first series is read. A SeriesName that contains "r/min" keeps only the text
        /// before its first space, so "X 3000 r/min" becomes "X".
        /// </summary>
        private static string GetMotorCatalogDataNameInv(IEnumerable<IMotorSeriesInfo> motorSeriesInfoList)
        {
            InvMotorSeries motorSeries = motorSeriesInfoList.First() as InvMotorSeries;

            string serisName = motorSeries.SeriesName.Contains("r/min") ? motorSeries.SeriesName.Split(' ')[0] : motorSeries.SeriesName;

            if (motorSeries.RatedType == MotorRatedType.Hz)
            {
                // In the interpolated strings the doubled braces emit literal {0} and {1}
                // placeholders. Hz-rated labels carry two placeholders and Rpm-rated labels carry
                // one.
                return $"{serisName} {motorSeries.DisplayRatedFreq} {motorSeries.Pole}{{0}}" + 
                       $" ({{1}}："+ motorSeries.GetDisplayPowerSupplyVoltage() +$")`@Pole`@PowerSupplyVoltage";
            }
            else if (motorSeries.RatedType == MotorRatedType.Rpm)
            {
                return $"{serisName} {motorSeries.GetDisplayRatedSpeed()}" +
                       $" ({{0}}：" + motorSeries.GetDisplayPowerSupplyVoltage() + $")`@PowerSupplyVoltage";
            }
            else
            {
                // A rated type other than Hz or Rpm produces a leaf with an empty name.
                return string.Empty;
            }
        }
    }
}
