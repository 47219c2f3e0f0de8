/*
 * Models a load mechanism as a serializable collection of Elements, gathered from its element
 * groups and looked up by symbol text. MechType is parsed from Name on every access. It picks
 * which static calculator handles distance-per-revolution and the two motor sizing paths, and
 * whether crank-only validation applies. For crank mechanisms, RegisterEvent ties crank length
 * changes and conrod unit changes to a recalculation of the conrod's lower bound. UnregisterEvent
 * must later detach those handlers on the same instance. Wave captions and specification info come
 * from WaveSpecificationInfos first, then from ApplicationInfo.LoadMechanismDependentInfos.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Linq;
using SyneRia.Extensions;
using SyneRia;
using SyneRia.Core;
using Calculation;
using Calculation.Data;
using Calculation.History;
using Calculation.LoadMechanism;
using Calculation.Scripting;
using ModelService.Component.Unit;
using ModelService.Component.Motion;
using BrareTraService.Chart;

namespace ModelService.Component.Mechanism
{
    /// <summary>
    /// KnownType lets the data contract serializer accept a WinderLoadMechanism wherever a
    /// LoadMechanism is declared.
    /// </summary>
    [DataContract(Namespace = "")]
    [KnownType(typeof(WinderLoadMechanism))]
    public class LoadMechanism : IEnumerable<Element>, ISerializeDataEquatable, IAnyHelp
    {
        /// <summary>
        /// Leaves LoadElementGroups null, so it must be assigned, for example by deserialization,
        /// before enumerating, indexing or reading TargetElements.
        /// </summary>
        public LoadMechanism()
        {

        }

        public LoadMechanism(string name)
        {
            this.Name = name;
        }

        /// <summary>
        /// Name must be a MechanismType member name, because MechType parses it.
        /// </summary>
        public LoadMechanism(string name, IEnumerable<ElementGroup> elementGrp)
        {
            this.Name = name;
            this.LoadElementGroups = elementGrp;
        }

        /// <summary>
        /// Sets every serialized member, including the three with private setters, which no other
        /// constructor assigns.
        /// </summary>
        public LoadMechanism(string name, int orderNum, string imgPath, LoadMechanismType loadMechType, IEnumerable<ElementGroup> elementGrp, bool isDecreasingTrq, Dictionary<SpecificationType, SpecificationInfo> waveSpecificationInfos, InclinationType inclinationType)
        {
            Name = name;
            OrderNum = orderNum;
            ImagePath = imgPath;
            LoadMechanismType = loadMechType;
            LoadElementGroups = elementGrp;
            IsDecreasingTorqueLoad = isDecreasingTrq;
            WaveSpecificationInfos = waveSpecificationInfos;
            InclinationType = inclinationType;
        }

        public Element this[string symbol]
        {
            get
            {
                // Searches every element yielded by GetEnumerator, nested ones included, comparing
                // Symbol.ToString() with the text. It returns null when none match and throws
                // InvalidOperationException when two or more match.
                return this.SingleOrDefault(elm => elm.Symbol.ToString() == symbol);
            }
        }

        /// <summary>
        /// 機構タイプ
        /// </summary>
        public MechanismType MechType
        {
            get
            {
                // Enum.Parse is case-sensitive on member names and throws ArgumentException when
                // Name matches none. Every switch on MechType re-parses Name.
                return (MechanismType)Enum.Parse(typeof(MechanismType), Name);
            }
        }

        /// <summary>
        /// アプリケーションデータが要求するアプリバージョン
        /// </summary>
        public AppVersion CompatibleVersion
        {
            get
            {
                var mechanismVersion = MechType.GetAttribute<CompatibiltyAttribute>().Version;
                // Only elements with an InputSupportManager contribute, each giving the
                // CompatibleVersion of every item in its inertia list.
                var inertiaVersions = this.Where(e => e.InputSupportManager != null).SelectMany(e => e.InputSupportManager.InputSupportData.InertiaList.Select(i => i.CompatibleVersion));
                // The mechanism type's own required version is combined with the inertia versions,
                // and the highest one is returned, so the data demands the newest version any part
                // needs.
                return mechanismVersion.Cons(inertiaVersions).Max();
            }
        }

        /// <summary>
        /// The Order values 1 to 8 fix the order in which members are written. Only members marked
        /// DataMember are serialized, so MechType, TargetElements and the error flags are always
        /// recomputed.
        /// </summary>
        [DataMember(Order = 1)]
        public string Name { get; set; }

        [DataMember(Order = 2)]
        public int OrderNum { get; set; }

        [DataMember(Order = 3)]
        public string ImagePath { get; set; }

        [DataMember(Order = 4)]
        public LoadMechanismType LoadMechanismType { get; set; }

        [DataMember(Order = 5)]
        public IEnumerable<ElementGroup> LoadElementGroups { get; set; }

        /// <summary>
        /// 負荷軸トルクが減算方向にも作用するか
        /// </summary>
        [DataMember(Order = 6)]
        public bool IsDecreasingTorqueLoad { get; private set; }

        /// <summary>
        /// 波形で使用する項目の情報
        /// </summary>
        [DataMember(Order = 7)]
        public Dictionary<SpecificationType, SpecificationInfo> WaveSpecificationInfos { get; private set; }

        /// <summary>
        /// 入力可能な機構液一覧
        /// </summary>
        public IEnumerable<Element> TargetElements => LoadElementGroups.SelectMany(grp => grp.Elements.Flatten(ec => new Element[] { ec.Behavior.Selected }));

        /// <summary>
        /// 傾斜タイプ
        /// </summary>
        [DataMember(Order = 8)]
        public InclinationType InclinationType { get; private set; }

        /// <summary>
        /// 傾斜面に設置されているか
        /// </summary>
        public bool IsInclining
        {
            get
            {
                // AlwaysInclining is true regardless of input. DependingInclinationAngle depends
                // on the θ element. Any other type is false.
                if (InclinationType == InclinationType.AlwaysInclining)
                {
                    return true;
                }
                else if (InclinationType == InclinationType.DependingInclinationAngle)
                {
                    // Single throws if TargetElements holds no θ element, or more than one. Only
                    // an exact StandardValue of 0 counts as level.
                    if (TargetElements.Single(e => e.Symbol.ToString() == "θ").StandardValue != 0m)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// いずれかの入力項目がエラー状態か
        /// </summary>
        public virtual bool HasError
        {
            get
            {
                // For a crank, the crank and conrod lengths are left out of the per-element check
                // and judged together by HasRelationalElementError. Other types simply report an
                // error if any target element has one.
                switch (MechType)
                {
                    case MechanismType.Crank:
                        return HasRelationalElementError || TargetElements.Where(el => el.Symbol != CrankLength.Symbol).Where(el => el.Symbol != ConrodLength.Symbol).Any(elm => elm.HasError);
                    default:
                        return TargetElements.Any(elm => elm.HasError);
                }
            }
        }

        /// <summary>
        /// 要素間で関連する項目の入力値がエラー状態もしくは無効な値か
        /// </summary>
        public virtual bool HasRelationalElementError
        {
            get
            {
                switch (MechType)
                {
                    case MechanismType.Crank:
                        // A crank error makes the pair invalid before the conrod is examined.
                        if (CrankLength.HasError)
                        {
                            return true;
                        }
                        // Conrod display text that cannot be parsed as a number counts as an
                        // error.
                        if (!TryGetDisplayValue(ConrodLength).HasValue)
                        {
                            return true;
                        }
                        var conrodLength = TryGetDisplayValue(ConrodLength).GetOr(() => -1m);
                        //表示単位では全ての値が0となる場合のみ入力検査を飛ばす
                        if (conrodLength == 0m)
                        {
                            return false;
                        }
                        // The parsed display value is checked against 0.001 and against the
                        // maximum of the second validation entry. ElementAt(1) needs at least two
                        // validation entries.
                        if (conrodLength < 0.001m || conrodLength > ConrodLength.ValidationProvider.Validations.ElementAt(1).MaxValue)
                        {
                            return true;
                        }
                        // Both lengths are converted from their display text into standard values,
                        // and the conrod must exceed the crank by at least 0.001. For example,
                        // crank 0.05 and conrod 0.0505 give 0.051 > 0.0505, which is an error.
                        if (GetUnverifiedValue(CrankLength) + 0.001m > GetUnverifiedValue(ConrodLength))
                        {
                            return true;
                        }
                        return false;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// For example, a Name of Crank gives HELP_Crank.
        /// </summary>
        public string HelpId => "HELP_" + Name;

        public string HelpCaption => Name;

        /// <summary>
        /// Null when no element has the symbol LCrk, so crank-only paths depend on the crank
        /// mechanism defining it, as ConrodLength does for LRod.
        /// </summary>
        public Element CrankLength
        {
            get
            {
                return this["LCrk"];
            }
        }

        public Element ConrodLength
        {
            get
            {
                return this["LRod"];
            }
        }

        /// <summary>
        /// Reads the typed display text rather than the element's verified StandardValue, so it
        /// works even while the element is in error. Unparsable text gives a StandardValue of 0.
        /// Otherwise the number is converted using the currently selected unit.
        /// </summary>
        protected static StandardValue GetUnverifiedValue(Element element)
        {
            var op = TryGetDisplayValue(element);
            return op.Match(() => new StandardValue(0m),
                            value => element.UnitTypeProvider.SelectedUnit.ConvertToStandardValue(value));
        }

        protected static Option<decimal> TryGetDisplayValue(Element element)
        {
            decimal value;
            // NumberStyles.Number accepts leading and trailing whitespace, a leading or trailing
            // sign, thousands separators and a decimal point. It does not accept exponents.
            var success = element.ValueProvider.DisplayValue.TryParseToInvariantDecimal(out value, System.Globalization.NumberStyles.Number);
            if (success) return value.AsOption();
            else return Option<decimal>.None;
        }

        private Option<Element> TryGetValue(string symbol)
        {
            return this[symbol].AsOption();
        }

        public Option<Element> TryGetLoad()
        {
            // A mass element WL is preferred, and the inertia element JL is the fallback, so a
            // mechanism with both reports only WL.
            var mass = this["WL"];
            if (mass != null)
            {
                return Option.AsOption(true, () => mass);
            }
            else
            {
                return TryGetValue("JL");
            }
        }

        public Option<Element> TryGetExternalForce()
        {
            // The force element FC is preferred over the torque element TC in the same way.
            var force = this["FC"];
            if (force != null)
            {
                return Option.AsOption(true, () => force);
            }
            else
            {
                return this.TryGetValue("TC");
            }
        }

        #region 波形情報用

        /// <summary>
        /// Both lookups go through GetSpecificationInfo, so per-mechanism overrides take precedence
        /// over the shared tables.
        /// </summary>
        public UnitUtility.UnitType GetSpecificationUnitType(SpecificationType type) => GetSpecificationInfo(type).UnitType;

        public string GetSpecificationName(SpecificationType type) => GetSpecificationInfo(type).Name;

        #endregion
        /// <summary>
        /// 1回転あたりの移動量を算出
        /// </summary>
        /// <param name="args">要素の行列、スクリプト関連変数管理props、プログラム上触っていない要素のメタデータ</param>
        /// <returns></returns>
        public virtual decimal CalculateDistancePerRev(ScriptGlobalsForDistancePerRev args)
        {
            // Each listed MechanismType goes to the static calculator of the same name. Any other
            // type throws NotImplementedException. The method is virtual, so a derived mechanism
            // can replace this dispatch.
            switch (this.MechType)
            {
                case MechanismType.BallScrew:
                    return BallScrew.CalcDistancePerRev(args);
                case MechanismType.Cart:
                    return Cart.CalcDistancePerRev(args);
                case MechanismType.Conveyor:
                    return Conveyor.CalcDistancePerRev(args);
                case MechanismType.Crank:
                    return Crank.CalcDistancePerRev(args);
                case MechanismType.ElevatorHoist:
                    return ElevatorHoist.CalcDistancePerRev(args);
                case MechanismType.Fan:
                    return Fan.CalcDistancePerRev(args);
                case MechanismType.GenericLinear:
                    return GenericLinear.CalcDistancePerRev(args);
                case MechanismType.GenericRotary:
                    return GenericRotary.CalcDistancePerRev(args);
                case MechanismType.LinearServo:
                    return LinearServo.CalcDistancePerRev(args);
                case MechanismType.Pump:
                    return Pump.CalcDistancePerRev(args);
                case MechanismType.RackAndPinion:
                    return RackAndPinion.CalcDistancePerRev(args);
                case MechanismType.RollFeed:
                    return RollFeed.CalcDistancePerRev(args);
                case MechanismType.RotaryTable:
                    return RotaryTable.CalcDistancePerRev(args);
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// 負荷側パラメータ計算（モーター選定）
        /// </summary>
        /// <param name="mech"></param>
        /// <param name="motion"></param>
        /// <returns></returns>
        public virtual ScriptResult<decimal, DecimalAdapter, DecimalArray, DecimalArrayAdapter> CalculateForMotorSizing(HistoricalArray mech, Segments motion)
        {
            // Uses the same calculators as CalculateForCalcHistory, but with decimal value and
            // array types, and passes null as the history argument. A new mechanism type must be
            // added to all three switches.
            switch (this.MechType)
            {
                case MechanismType.BallScrew:
                    return BallScrew.CalcForMotorSizing<decimal, DecimalAdapter, DecimalArray, DecimalArrayAdapter>(mech, motion, null);
                case MechanismType.Cart:
                    return Cart.CalcForMotorSizing<decimal, DecimalAdapter, DecimalArray, DecimalArrayAdapter>(mech, motion, null);
                case MechanismType.Conveyor:
                    return Conveyor.CalcForMotorSizing<decimal, DecimalAdapter, DecimalArray, DecimalArrayAdapter>(mech, motion, null);
                case MechanismType.Crank:
                    return Crank.CalcForMotorSizing<decimal, DecimalAdapter, DecimalArray, DecimalArrayAdapter>(mech, motion, null);
                case MechanismType.ElevatorHoist:
                    return ElevatorHoist.CalcForMotorSizing<decimal, DecimalAdapter, DecimalArray, DecimalArrayAdapter>(mech, motion, null);
                case MechanismType.Fan:
                    return Fan.CalcForMotorSizing<decimal, DecimalAdapter, DecimalArray, DecimalArrayAdapter>(mech, motion, null);
                case MechanismType.GenericLinear:
                    return GenericLinear.CalcForMotorSizing<decimal, DecimalAdapter, DecimalArray, DecimalArrayAdapter>(mech, motion, null);
                case MechanismType.GenericRotary:
                    return GenericRotary.CalcForMotorSizing<decimal, DecimalAdapter, DecimalArray, DecimalArrayAdapter>(mech, motion, null);
                case MechanismType.LinearServo:
                    return LinearServo.CalcForMotorSizing<decimal, DecimalAdapter, DecimalArray, DecimalArrayAdapter>(mech, motion, null);
                case MechanismType.Pump:
                    return Pump.CalcForMotorSizing<decimal, DecimalAdapter, DecimalArray, DecimalArrayAdapter>(mech, motion, null);
                case MechanismType.RackAndPinion:
                    return RackAndPinion.CalcForMotorSizing<decimal, DecimalAdapter, DecimalArray, DecimalArrayAdapter>(mech, motion, null);
                case MechanismType.RollFeed:
                    return RollFeed.CalcForMotorSizing<decimal, DecimalAdapter, DecimalArray, DecimalArrayAdapter>(mech, motion, null);
                case MechanismType.RotaryTable:
                    return RotaryTable.CalcForMotorSizing<decimal, DecimalAdapter, DecimalArray, DecimalArrayAdapter>(mech, motion, null);
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// 負荷側パラメータ計算（再計算）
        /// </summary>
        /// <param name="mech"></param>
        /// <param name="motion"></param>
        /// <returns></returns>
        public virtual ScriptResult<HistoricalValue, HistoricalValueAdapter, HistoricalArray, HistoricalArrayAdapter> CalculateForCalcHistory(HistoricalArray mech, Segments motion, CalcHistory history)
        {
            // Instantiates the calculators with HistoricalValue types and forwards the supplied
            // history. The result therefore has the same value and array types as the historical
            // path.
            switch (this.MechType)
            {
                case MechanismType.BallScrew:
                    return BallScrew.CalcForMotorSizing<HistoricalValue, HistoricalValueAdapter, HistoricalArray, HistoricalArrayAdapter>(mech, motion, history);
                case MechanismType.Cart:
                    return Cart.CalcForMotorSizing<HistoricalValue, HistoricalValueAdapter, HistoricalArray, HistoricalArrayAdapter>(mech, motion, history);
                case MechanismType.Conveyor:
                    return Conveyor.CalcForMotorSizing<HistoricalValue, HistoricalValueAdapter, HistoricalArray, HistoricalArrayAdapter>(mech, motion, history);
                case MechanismType.Crank:
                    return Crank.CalcForMotorSizing<HistoricalValue, HistoricalValueAdapter, HistoricalArray, HistoricalArrayAdapter>(mech, motion, history);
                case MechanismType.ElevatorHoist:
                    return ElevatorHoist.CalcForMotorSizing<HistoricalValue, HistoricalValueAdapter, HistoricalArray, HistoricalArrayAdapter>(mech, motion, history);
                case MechanismType.Fan:
                    return Fan.CalcForMotorSizing<HistoricalValue, HistoricalValueAdapter, HistoricalArray, HistoricalArrayAdapter>(mech, motion, history);
                case MechanismType.GenericLinear:
                    return GenericLinear.CalcForMotorSizing<HistoricalValue, HistoricalValueAdapter, HistoricalArray, HistoricalArrayAdapter>(mech, motion, history);
                case MechanismType.GenericRotary:
                    return GenericRotary.CalcForMotorSizing<HistoricalValue, HistoricalValueAdapter, HistoricalArray, HistoricalArrayAdapter>(mech, motion, history);
                case MechanismType.LinearServo:
                    return LinearServo.CalcForMotorSizing<HistoricalValue, HistoricalValueAdapter, HistoricalArray, HistoricalArrayAdapter>(mech, motion, history);
                case MechanismType.Pump:
                    return Pump.CalcForMotorSizing<HistoricalValue, HistoricalValueAdapter, HistoricalArray, HistoricalArrayAdapter>(mech, motion, history);
                case MechanismType.RackAndPinion:
                    return RackAndPinion.CalcForMotorSizing<HistoricalValue, HistoricalValueAdapter, HistoricalArray, HistoricalArrayAdapter>(mech, motion, history);
                case MechanismType.RollFeed:
                    return RollFeed.CalcForMotorSizing<HistoricalValue, HistoricalValueAdapter, HistoricalArray, HistoricalArrayAdapter>(mech, motion, history);
                case MechanismType.RotaryTable:
                    return RotaryTable.CalcForMotorSizing<HistoricalValue, HistoricalValueAdapter, HistoricalArray, HistoricalArrayAdapter>(mech, motion, history);
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>自身の値を指定されたもので上書きします（ただし拡張項目は除く）</summary>
        public virtual void UpdateValue(LoadMechanism other)
        {
            // UpdateConrodLengthValidation runs on each matching source element before its value
            // is copied. The conrod's lower bound therefore comes from the other mechanism before
            // its value does.
            UpdateElementValue(other, UpdateConrodLengthValidation);
        }

        /// <summary>自身の値を指定されたものに上書きします（ただし拡張項目は除く）（ただし指定したactionの実行前）</summary>
        protected void UpdateElementValue(LoadMechanism other, Action<Element> preUpdateElement)
        {
            // Walks every element of this mechanism, nested ones included. Elements with no match
            // in other are left unchanged.
            using (var e = this.GetEnumerator())
            {
                while (e.MoveNext())
                {
                    var element = e.Current;
                    // Matching compares Symbol values directly, not their text. SingleOrDefault
                    // throws if other holds two elements with the same symbol.
                    var otherElement = other.SingleOrDefault(e2 => e2.Symbol == element.Symbol);
                    if (otherElement != null)
                    {
                        // The pre-update action may be null, in which case only the value is
                        // copied.
                        preUpdateElement?.Invoke(otherElement);
                        element.UpdateValue(otherElement);
                    }
                }
            }
        }

        private void OnCrankLengthValueChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Reacts to StandardValue changes, and to HasError changes only when the new state is
            // an error. The sender must be a ValueProvider, or the cast throws.
            if (e.PropertyName == nameof(ValueProvider.StandardValue) || e.PropertyName == nameof(ValueProvider.HasError))
            {
                if (e.PropertyName == nameof(ValueProvider.HasError) && !((ValueProvider)sender).HasError) return;

                // When the crank is in error, the recalculation falls back to the bare 0.001
                // minimum.
                UpdateConrodLengthValidationAndValidate();
            }
        }

        private void OnConrodLengthUnitChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The conrod's minimum is stored in its display unit, so a unit change needs the bound
            // recomputed.
            if (e.PropertyName == nameof(UnitTypeProvider.SelectedUnitWithOption))
            {
                UpdateConrodLengthValidationAndValidate();
            }
        }

        private void UpdateConrodLengthValidationAndValidate()
        {
            // 0.001 is the fallback minimum when the crank length has an error and cannot supply a
            // bound.
            var min = 0.001m;
            if (!CrankLength.HasError)
            {
                // The crank's standard value plus 0.001 is converted into the conrod's display
                // unit, matching the margin used in HasRelationalElementError.
                min = ConrodLength.ConvertFromStandardValue((CrankLength.StandardValue + 0.001m));
                // Rounding down to the display scale keeps the displayed bound at or below the
                // exact limit. For example, 50.06 with one decimal place becomes 50.0.
                min = min.Round(DecimalExtensions.RoundType.RoundDown, ConrodLength.ValueProvider.DisplayDecimalScale);
            }
            var prev = ConrodLength.ValidationProvider.Validations.ElementAt(1);
            // Only the minimum changes. The second validation entry's maximum and unit are carried
            // over.
            var next = new ElementValidationInfo(min, prev.MaxValue, prev.Unit);
            ConrodLength.UpdateValidationInfoAndValidate(prev, next);
        }

        private void UpdateConrodLengthValidation(Element other)
        {
            // Only the LRod element's bound is copied, and every other element passes through
            // untouched.
            if (other.Symbol.ToString() == "LRod")
            {
                var prev = ConrodLength.ValidationProvider.Validations.ElementAt(1);
                var next = new ElementValidationInfo(other.ValidationProvider.Validations.ElementAt(1).MinValue,
                                                     prev.MaxValue,
                                                     prev.Unit);
                // Unlike UpdateConrodLengthValidationAndValidate, this only replaces the bound and
                // does not validate. The value copy that follows in UpdateElementValue comes after
                // it.
                ConrodLength.ValidationProvider.UpdateValidationInfo(prev, next);
            }
        }

        #region 波形関連

        /// <summary>仕様情報からWaveCaptionを生成する</summary>
        public WaveCaption CreateWaveCaption(SpecificationType type, Func<UnitUtility.UnitType, IUnit> unitGetter)
        {
            var info = GetSpecificationInfo(type);
            // When UnitType is None, the fixed unit text is used and unitGetter is never called.
            if (info.UnitType == UnitUtility.UnitType.None)
            {
                return WaveCaptionHelper.CreateWaveCaption(info.Name, info.StaticUnitText);
            }

            var unit = unitGetter(info.UnitType);

            //MotionUnitの場合のみ移動方向区別がつくように設定する
            var motionUnit = unit as MotionUnitBase;
            if (motionUnit != null)
            {
                // A motion unit returns here before the crank check, so crank captions apply only
                // to non-motion units.
                return WaveCaptionHelper.CreateWaveCaption(info.Name, motionUnit.CaptionDetail, motionUnit.Text, true);
            }

            if (this.MechType == MechanismType.Crank)
            {
                // Crank position, speed and acceleration are labelled as the crank end. The
                // CrankLoad variants are labelled as the load end. Other specification types fall
                // through to the plain caption.
                switch (type)
                {
                    case SpecificationType.Position:
                    case SpecificationType.SpeedCommand:
                    case SpecificationType.Acceleration:
                        return WaveCaptionHelper.CreateWaveCaption(info.Name, "CrankEndOfMachine", unit.Text, true);

                    case SpecificationType.CrankLoadPosition:
                    case SpecificationType.CrankLoadSpeed:
                    case SpecificationType.CrankLoadAcceleration:
                        return WaveCaptionHelper.CreateWaveCaption(info.Name, "LoadEndOfMachine", unit.Text, true);
                }
            }

            return WaveCaptionHelper.CreateWaveCaption(info.Name, unit.Text);
        }

        /// <summary>
        /// Entries in this mechanism's WaveSpecificationInfos override the application-wide tables,
        /// keyed by LoadMechanismType.
        /// </summary>
        private SpecificationInfo GetSpecificationInfo(SpecificationType type)
        {
            if (WaveSpecificationInfos.ContainsKey(type))
            {
                return WaveSpecificationInfos[type];
            }

            return ApplicationInfo.LoadMechanismDependentInfos.Get(this.LoadMechanismType, type);
        }

        #endregion

        #region イベント登録解除

        /// <summary>イベントを登録する</summary>
        public virtual void RegisterEvent()
        {
            // Only crank mechanisms subscribe. C# events keep duplicate subscriptions, so calling
            // this twice without UnregisterEvent would run each handler twice per change.
            if (this.MechType == MechanismType.Crank)
            {
                this.CrankLength.ValueProvider.PropertyChanged += OnCrankLengthValueChanged;
                this.ConrodLength.UnitTypeProvider.PropertyChanged += OnConrodLengthUnitChanged;
            }
        }

        /// <summary>イベントの登録を解除する</summary>
        public virtual void UnregisterEvent()
        {
            // Must see the same MechType and the same element instances as RegisterEvent, or the
            // handlers stay attached. Removing a handler that was never added has no effect.
            if (this.MechType == MechanismType.Crank)
            {
                this.CrankLength.ValueProvider.PropertyChanged -= OnCrankLengthValueChanged;
                this.ConrodLength.UnitTypeProvider.PropertyChanged -= OnConrodLengthUnitChanged;
            }
        }

        #endregion

        #region ISerializeDataEquatable メンバー

        /// <summary>このインスタンスとの保存値比較を行います</summary>
        /// <returns>保存データ上に値の差があった場合はfalseを、それ以外はtrueを返します</returns>
        public virtual bool EqualSerializeData(object value)
        {
            // Only Name and the element groups' saved data are compared. OrderNum, ImagePath,
            // LoadMechanismType, IsDecreasingTorqueLoad, WaveSpecificationInfos and
            // InclinationType do not affect equality.
            var o = value as LoadMechanism;
            var result = o != null
                && this.Name == o.Name
                && LoadElementGroups.SequenceEqualSerializeData(o.LoadElementGroups);
            return result;
        }

        #endregion
        #region IEnumerable<Element> メンバー

        /// <summary>列挙子を返します</summary>
        public IEnumerator<Element> GetEnumerator()
        {
            //要素管理マネージャを含んだ状態で返す
            return LoadElementGroups.SelectMany(grp => grp.Elements.Flatten(ec => ec.Elements)).GetEnumerator();
        }

        #endregion

        #region IEnumerable メンバー

        /// <summary>列挙子を返します</summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // The non-generic enumerator delegates to the generic one, so both yield the same
            // flattened elements.
            return this.GetEnumerator();
        }

        #endregion
    }
}
