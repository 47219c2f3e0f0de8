/*
 * Defines the abstract motion section that pairs a load category with speed-related elements and
 * runs a section's calculation, plus helper extensions and folding-state holders. Initialize must
 * run first: it initializes the load, creates the child-property observer, applies any previous
 * section data and sets each element's mechanism type. Update and UpdateForDefaultSection then
 * chain the subclass's speed calculation with the mass and thrust updates into one Either result.
 * Writes back into elements go through InvokeDisableChangedEvent so the observer does not re-fire.
 * Element changes and load changes both surface as SectionChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyneRia;
using SyneRia.Core;
using SyneRia.Extensions;
using BrareTraService.MMvvmLight;
using ModelService.Calculation.Motion;
using System.Runtime.Serialization;
using CustomAttribute = SyneRia.CustomAttribute;

namespace ModelService.Component.Motion
{
    /// <summary>
    /// The KnownType list lets the data contract serializer read any of these concrete sections or
    /// speed units wherever a SectionAbs is declared.
    /// </summary>
    [DataContract(Namespace = "")]
    [KnownType(typeof(StartConditionSection))]
    [KnownType(typeof(AccelDecelSection))]
    [KnownType(typeof(ConstantSpeedSection))]
    [KnownType(typeof(TriangleSection))]
    [KnownType(typeof(TrapezoidSection))]
    [KnownType(typeof(WinderSection))]
    [KnownType(typeof(PointDataSection))]
    [KnownType(typeof(SpeedMotorSideRperMIN))]
    [KnownType(typeof(AngleSpeedMotorSideRperMIN))]
    [KnownType(typeof(SpeedHz))]
    [KnownType(typeof(AngleSpeedHz))]
    public abstract class SectionAbs : SerializableObservableObject, ISerializeDataEquatable
    {
        /*
         * 計算関係の項目を愚直に更新しないためのスイッチ。
         * Call : 計算項目の変更 -> プロパティ変更 -> 一旦監視を止める -> （監視を止めているので再度イベントを送信しない）計算結果 -> 再度監視を開始
         */
        [NonSerialized]
        ChildPropertyObserver _patternPropertyObserver = null;
        /// <summary>
        /// Cache for Elements, filled on first access and then reused.
        /// </summary>
        IEnumerable<SectionElement> _elements = null;

        /// <summary>
        /// 計算処理で必要となる項目を統括したグループ
        /// </summary>
        public abstract SectionType SectionType { get; }

        /// <summary>
        /// Marked NonSerialized on the backing field so subscribers are not written out with the
        /// section.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler<SectionChangedEventArgs> SectionChanged;

        [DataMember(Order = 1)]
        [CustomAttribute.CollectionTargetPropertyAttribute]
        [CustomAttribute.NullableMemberAttribute("セクションを生成する際に値をセットするため、読み込み時点ではnull")]
        public LoadCategory Load {
            get; set;
        }

        /// <summary>
        /// Collects every SectionElement reachable through child properties, including those inside
        /// Load.
        /// </summary>
        public IEnumerable<SectionElement> Elements
        {
            get
            {
                if (_elements == null) {
                    _elements = this.GetChildPropertyValues<SectionElement>();
                }

                return _elements;
            }
        }

        IEnumerable<SectionElement> _speedRelatedElements = null;
        /// <summary>
        /// Same as Elements but skips the LoadCategory subtree, so only the subclass's own
        /// speed-related items are returned; cached after the first call.
        /// </summary>
        public IEnumerable<SectionElement> SpeedRelatedElements
            => _speedRelatedElements ?? 
                (_speedRelatedElements = this.GetChildPropertyValues<SectionElement>(
                    (o) => !(o is LoadCategory)));

        /// <summary>
        /// Returns the first element whose CalcItem matches; Enumerable.First throws
        /// InvalidOperationException when no element carries that symbol.
        /// </summary>
        public SectionElement this[CalcSymbol item]
        {
            get
            {
                return Elements.Where(e => e.CalcItem == item).First();
            }
        }

        /// <summary>
        /// Reads the compatibility version from the attribute placed on this section's SectionType
        /// value.
        /// </summary>
        public AppVersion CompatibleVersion
            => this.SectionType.GetAttribute<CompatibiltyAttribute>().Version;

        public virtual int Count => 1;

        /// <summary>
        /// Runs the action while the observer suppresses change events. The observer only exists
        /// after Initialize has called RegisterEvent, so these overloads need Initialize to have
        /// run first.
        /// </summary>
        public void InvokeDisableChangedEvent(Action action)
        {
            _patternPropertyObserver.InvokeDisableChangedEvent(action);
        }

        public void InvokeDisableChangedEvent<T>(Action<T> action, T arg)
        {
            _patternPropertyObserver.InvokeDisableChangedEvent(action, arg);
        }

        public void InvokeDisableChangedEvent<T1, T2>(Action<T1, T2> action, T1 arg1, T2 arg2)
        {
            _patternPropertyObserver.InvokeDisableChangedEvent(action, arg1, arg2);
        }

        #region 汎用メソッド

        /// <summary>
        /// パターンを初期化
        /// </summary>
        /// <param name="mass"></param>
        /// <param name="thrust"></param>
        /// <param name="previousSectionData"></param>
        public void Initialize(Option<Element> mass, Option<Element> thrust, Option<PreviousSectionData> previousSectionData,
            Component.Mechanism.MechanismType mechanismType)
        {
            // SectionTime is passed as a method group, so the load receives a function it can call
            // later, not a fixed value.
            Load.Initialize(mass, thrust, this.SectionTime, mechanismType);
            // Must come before Inheriting, because inheriting goes through
            // InvokeDisableChangedEvent and needs the observer this creates.
            RegisterEvent();

            // Previous section data is applied only when present; with none, nothing is inherited.
            previousSectionData.Match(() => { },
                (s) => Inheriting(s));

            // Enable and visible states are set after inheritance, so they are based on the
            // inherited values.
            InitEnableState();

            // Setting MechanismType on an element also refreshes its caption detail, so every
            // element's caption follows the mechanism.
            foreach (SectionElement e in Elements) {
                e.MechanismType = mechanismType;
            }
        }

        void RegisterEvent()
        {
            Load.LoadChanged += OnChangedLoad;

            _patternPropertyObserver = new ChildPropertyObserver();
            // The observer skips LoadCategory, because load changes arrive through LoadChanged
            // instead; this keeps a load change from being reported twice.
            _patternPropertyObserver.Start(this,
                (sender, e) => OnChangedChildElementProperty(sender, e),
                (o) => !(o is LoadCategory));
        }

        public void UnregisterEvent()
        {
            // Stops with the same filter Start used, so the same set of children is detached.
            _patternPropertyObserver.Stop(this, (o) => !(o is LoadCategory));

            Load.UnregisterEvent();
            Load.LoadChanged -= OnChangedLoad;

            foreach (SectionElement e in Elements) {
                e.UnregisterEvent();
            }
        }

        protected abstract void OnChangedChildElementProperty(object sender, System.ComponentModel.PropertyChangedEventArgs e);

        /// <summary>
        /// データ部分で取り扱う。表示は無し。
        /// </summary>
        /// <returns></returns>
        protected virtual StandardValue SectionTime()
        {
            // Default of zero for sections that have no duration of their own; subclasses override
            // it to give the load their section time.
            return new StandardValue(0.0M);
        }

        void Inheriting(PreviousSectionData previousSection)
        {
            this.InvokeDisableChangedEvent(s => InheritingInnter(s), previousSection);
        }

        protected abstract void InheritingInnter(PreviousSectionData previousSectionData);
        protected abstract void InitEnableState();
        #endregion

        #region 計算メソッド

        public abstract Either<MotionCalcError, SpeedRelatedCategoryUpdateResult> UpdateSpeedRelatedCategory(
            object sender, StandardValue v0, IDictionary<CalcSymbol, StandardValue> externalCalcValuesForSection, bool useDefaultSectionMode);

        /// <summary>
        /// デフォルトの速度制限計算モードとして計算を行います
        /// </summary>
        public Either<MotionCalcError, SectionUpdateResult> UpdateForDefaultSection(
            object sender, StandardValue v0, IDictionary<CalcSymbol, StandardValue> externalCalcValuesForSection)
        {
            // Differs from Update only in the flag passed on, which the subclass uses to pick the
            // default speed-limit mode.
            return UpdateInner(sender, v0, externalCalcValuesForSection, true);
        }

        public Either<MotionCalcError, SectionUpdateResult> Update(
            object sender, StandardValue v0, IDictionary<CalcSymbol, StandardValue> externalCalcValuesForSection)
        {
            return UpdateInner(sender, v0, externalCalcValuesForSection, false);
        }

        Either<MotionCalcError, SectionUpdateResult> UpdateInner(
            object sender, StandardValue v0, IDictionary<CalcSymbol, StandardValue> externalCalcValuesForSection, bool useDefaultSectionMode)
        {
            try {
                // Query syntax over Either chains the speed-related calculation, then the mass and
                // thrust updates of the current load, and combines the end speed with all three
                // results.
                Either<MotionCalcError, SectionUpdateResult> r =
                from speed in UpdateSpeedRelatedCategory(sender, v0, externalCalcValuesForSection, useDefaultSectionMode)
                from mass in this.Load.Mass.Current.Update()
                from thrust in Load.Thrust.Current.Update()
                select new SectionUpdateResult(speed.EndSpeed, new CalcSectionValue(speed.CalcValue, mass, thrust));

                return r;
            }
            catch (DivideByZeroException) {
                // 0除算は想定しているため、ここで捕捉してLeftで迂回
                return SyneRia.Core.Either.Left<MotionCalcError, SectionUpdateResult>(
                    new MotionCalcError(MotionCalcErrorType.ErrorCalcDivideByZero));
            }
        }

        /// <summary>
        /// 以降パターンに対する情報をresultから更新する。
        /// 値を変更したパターンに対して反映しないように、senderが処理対象のパターンだった場合は更新しない。
        /// </summary>
        protected void UpdateAutoCalcItems(CalcValues result, object sender)
        {
            // Runs with change events suppressed so writing computed values does not trigger
            // another recalculation.
            this.InvokeDisableChangedEvent((r, s) => UpdateAutoCalcItemsInner(r, s), result, sender);
        }

        protected virtual void UpdateAutoCalcItemsInner(CalcValues result, object sender)
        {
            // Only visible calculation items that are disabled, that is derived rather than
            // entered, receive results, and the element that started the change is skipped so the
            // user's own input is not overwritten.
            IEnumerable<SectionElement> elements =
                SpeedRelatedElements.Where(e => e.CalcItem != CalcSymbol.None && !e.IsEnable && e.IsVisible)
                    .Where(e => sender != e);

            foreach (SectionElement e in elements) {
                // Reads the computed value for this element's symbol from the result set.
                e.StandardValue = result[e.CalcItem];
            }
        }
        #endregion

        /// <summary>
        /// 値が一致しているかを調べる
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool EqualUnitType(SectionAbs value)
        {
            // True only when both the speed-related units and the load's units match.
            return EqualSpeedRelatedUnitType(value)
                && Load.EqualUnitType(value.Load);
        }

        public abstract bool EqualSpeedRelatedUnitType(SectionAbs value);

        /// <summary>
        /// Base comparison covers only Load; subclasses add their own categories.
        /// </summary>
        public virtual bool EqualSerializeData(object value)
        {
            var another = value as SectionAbs;
            if (another == null) {
                return false;
            }

            return another.Load.EqualSerializeData(this.Load);
        }

        /// <summary> 負荷モードが切り替わり変更が発生した時のイベント。 </summary>
        void OnChangedLoad(LoadCategory load)
        {
            this.OnSectionChanged(load);
        }

        #region イベント

        protected void OnSectionChanged(object sender)
        {
            // The sender is passed on unchanged, while the event args always carry this section.
            SectionChanged?.Invoke(sender, new SectionChangedEventArgs(this));
        }
        #endregion
    }

    public static class SectionAbsHelper
    {
        /// <summary>
        /// Keeps elements that have a calculation symbol and are both enabled and visible.
        /// </summary>
        public static IEnumerable<SectionElement> WhereCalcElements(this IEnumerable<SectionElement> elements)
        {
            // 計算に必要な部分として抽出
            return elements.Where(e => (e.CalcItem != CalcSymbol.None) && e.IsEnable && e.IsVisible);
        }

        /// <summary>
        /// 有効な項目セットかを確認する
        /// </summary>
        public static Either<MotionCalcError, IEnumerable<SectionElement>> IsValid(this IEnumerable<SectionElement> elements)
        {
            // When any element has an error, the result is a Left with ErrorRange and the caption
            // of the first such element; otherwise it is a Right holding the same sequence.
            return
                SyneRia.Core.Either.AsEither<MotionCalcError, IEnumerable<SectionElement>>(
                    elements.Any(e => e.HasError),
                    () => {
                        SectionElement e =
                            elements.Where(
                                element =>
                                    element.HasError)
                                .First();

                        return
                            new MotionCalcError(
                                MotionCalcErrorType.ErrorRange, e.Caption);
                    },
                    () => {
                        return elements;
                    });
        }

        /// <summary>
        /// 設定値を算出する
        /// </summary>
        /// <returns></returns>
        public static CalcValues CreateCalcValues(this IEnumerable<SectionElement> elements, SectionType type, StandardValue v0)
        {
            // v0 is added first, then one entry per element under its CalcItem.
            var values = new CalcValues(type);
            values.Add(CalcSymbol.v0, v0);

            foreach (SectionElement e in elements) {
                values.Add(e.CalcItem, e.StandardValue);
            }

            return values;
        }

        /// <summary>
        /// 項目の有効状態を更新する。
        /// 変化した場合にはchangedElementAction(element)を発行する。
        /// </summary>
        public static void UpdateEnableState<T>(this IDictionary<SectionElement, T> elements
            , Func<T, bool> isEnableFunc
            , Action<SectionElement, bool> updateStateAction
            , Action<SectionElement> changedElementAction)
        {
            // Changed elements are gathered first and the callbacks run after the loop, so every
            // callback sees all states already updated.
            var changeElements = new List<SectionElement>();

            foreach (SectionElement element in elements.Keys) {
                T v = elements[element];

                // The state is read before updateStateAction runs, so the comparison detects a
                // real change; for example an element that was enabled and becomes disabled is
                // reported, while one that stays enabled is not.
                bool orgEnable = element.IsEnable;
                bool currentEnable = isEnableFunc(v);

                updateStateAction(element, currentEnable);

                if (currentEnable != orgEnable) {
                    changeElements.Add(element);
                }
            }

            foreach (SectionElement changeElement in changeElements) {
                changedElementAction(changeElement);
            }
        }
    }

    /// <summary>
    /// Holds the expanded or folded state of one section category for the UI, serialized as
    /// IsExpanded.
    /// </summary>
    [DataContract(Namespace = "")]
    public class SectionCategoryExpandedState : SerializableObservableObject
    {
        /// <summary> シミュレーションの折り畳み </summary>
        [DataMember(Order = 1, Name="IsExpanded")]
        bool _isExpanded = false;

        public SectionCategoryExpandedState()
        {
        }

        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }
            set
            {
                Set(ref _isExpanded, value);
            }
        }
    }

    [DataContract(Namespace = "")]
    public class SectionCategoryExpandedStates
    {
        /// <summary>
        /// Maps a key to its folding state; Get uses the dictionary indexer, so an unknown key
        /// throws KeyNotFoundException.
        /// </summary>
        [DataMember(Order = 1, Name="ExpandedStates")]
        Dictionary<string, SectionCategoryExpandedState> _expandedStates = new Dictionary<string, SectionCategoryExpandedState>();

        public SectionCategoryExpandedStates()
        {
        }

        public SectionCategoryExpandedState Get(string key)
        {
            return _expandedStates[key];
        }
    }
}
