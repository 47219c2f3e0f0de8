/*
 * Holds a motion pattern: its sections, its speed-unit settings, and the errors that come from the
 * sections and from the load mechanism. After construction, Initialize must run once. It copies
 * settings from the load mechanism, creates the error collections, wires the unit and section
 * managers to callbacks and subscribes to change events. When every section is updated,
 * OnAllSectionUpdated stores the new point map and section errors and calls the owner's callbacks.
 * Mechanism value changes and unit changes rebuild ExternalErrors through CreateExternalErrors.
 * SpeedPoints turns the speed-command points of the current map into the point set used for
 * calculation.
 */
using SyneRia;
using SyneRia.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Collections.ObjectModel;
using System.ComponentModel;
using SyneRia.Extensions;
using ModelService.Component.Mechanism;
using ModelService.Component.Unit;
using BrareTraService.MMvvmLight;
using ModelService.Calculation;
using ModelService.Calculation.Motion;
using ModelService.Component.Project;

namespace ModelService.Component.Motion
{
    /// <summary>
    /// Under the data contract only the DataMember properties, SectionManager and
    /// MotionUnitManager, are written; the KnownType entry lets a WinderMotionPattern be read back
    /// through this type.
    /// </summary>
    [DataContract(Namespace = "")]
    [KnownType(typeof(WinderMotionPattern))]
    public class MotionPattern : SerializableObservableObject, ISerializeDataEquatable
    {
        #region 静的プロパティ

        /// <summary>
        /// 計算が途中でアボートしない最大点の数
        /// </summary>
        public static decimal CalculableMaxCount
        {
            // 606 × 10 = 6060; CanCalculation compares the SpeedPoints count against this value.
            get { return 6.06e+2M * 1e1M; }
        }

        #endregion 静的プロパティ

        #region プロパティ

        [DataMember(Order = 1, Name = "SectionManager")]
        public SectionManager SectionManager { get; protected set; }

        /// <summary>
        /// 機構仕様
        /// </summary>
        [DataMember(Order = 2, Name = "MotionUnit")]
        public MotionUnitManager MotionUnitManager { get; private set; }

        /// <summary>
        /// The setter clears and refills the same collection, so the getter keeps returning one
        /// ObservableCollection instance; HasError is raised too because it is derived from both
        /// error collections.
        /// </summary>
        public IEnumerable<SectionError> SectionErrors
        {
            get { return _sectionErrors; }
            set
            {
                _sectionErrors.Clear();
                value.ForEach(e => _sectionErrors.Add(e));

                RaisePropertyChanged("SectionErrors");
                RaisePropertyChanged("HasError");
            }
        }
        public IEnumerable<MotionExternalError> ExternalErrors
        {
            get { return _externalErrors; }
            set
            {
                _externalErrors.Clear();
                value.ForEach(e => _externalErrors.Add(e));

                RaisePropertyChanged("ExternalErrors");
                RaisePropertyChanged("HasError");
            }
        }
        /// <summary>
        /// Reads collections that are created in Initialize, so Initialize must run before this is
        /// read.
        /// </summary>
        public bool HasError
        {
            get { return this._sectionErrors.Any() || this._externalErrors.Any(); }
        }

        /// <summary>
        /// 計算可能かどうかを判定します
        /// </summary>
        public bool CanCalculation
        {
            // Counts points after intermediate points are inserted and X duplicates are removed,
            // so the count can differ from the raw speed-command point count.
            get { return SpeedPoints.Count() <= CalculableMaxCount; }
        }
        public MotionPatternPointData MotionPatternPointData
        {
            // Builds a new MotionPatternPointData wrapping this pattern on each read.
            get { return new MotionPatternPointData(this); }
        }
        /// <summary>
        /// Assigned only in OnAllSectionUpdated, so it stays null, and SpeedPoints cannot be read,
        /// until the section manager first reports an update.
        /// </summary>
        public MotionPatternPointsMap MotionPatternPointsMap { get; private set; }

        public IEnumerable<StandardValuePoint> SpeedPoints
        {
            // Takes the speed-command points, inserts intermediate points using X values from
            // StandardValuePointHelper.CalculateX, splits them for a decreasing-torque load, then
            // keeps one point per X value.
            get
            {
                // 指示速度の点群を計算
                var spdPoints = this.MotionPatternPointsMap[SpecificationType.SpeedCommand].Points
                    .InsertInterMediatePoint((p1, p2, y) => StandardValuePointHelper.CalculateX(p1, p2, y));
                // 減トルク負荷の場合
                if(IsDecreasingTorqueLoad)
                {
                    MotorMMperRev.Match(()=>
                    {
                        return;
                    },(dpr)=>
                    {
                        // The split position is 100 × dpr / 60; for example dpr = 6 gives 100 × 6
                        // / 60 = 10. When MotorMMperRev is None, the first branch leaves the
                        // points unsplit.
                        spdPoints = spdPoints.SplitAt(100M * dpr / 60M);
                    });
                }
                //X軸で重複排除した指示速度の点群を返す.
                return spdPoints.DistinctBy(spd => spd.X);
            }
        }
        /// <summary>
        /// Passes through to MotionUnitManager; SpeedPoints and CreateExternalErrors read it.
        /// </summary>
        public Option<decimal> MotorMMperRev
        {
            get { return this.MotionUnitManager.MotorMMperRev; }
            set { this.MotionUnitManager.MotorMMperRev = value; }
        }
        public MechanismType MechanismType { get; private set; }

        /// <summary>
        /// 減トルク負荷かどうか.
        /// </summary>
        private bool IsDecreasingTorqueLoad { get; set; }

        /// <summary>
        /// CrankLength and ConrodLength are assigned only for a crank mechanism; otherwise they
        /// stay null, which CreateExternalErrors checks for.
        /// </summary>
        private Element CrankLength { get; set; }

        private Element ConrodLength { get; set; }

    
        #endregion プロパティ

        #region フィールド

        /// <summary>
        /// None when the load mechanism supplies no load; each use goes through Match, so the None
        /// case is skipped.
        /// </summary>
        [NonSerialized]
        private Option<Element> _mass;
        [NonSerialized]
        private Option<Element> _thrust;

        private ObservableCollection<SectionError> _sectionErrors;
        private ObservableCollection<MotionExternalError> _externalErrors;     

        #endregion フィールド

        #region イベント

        [field: NonSerialized]
        private event Action<bool> MotionPatternChanged;

        private event Action MotionPatternErrorChanged;

        #endregion イベント

        #region コンストラクタ

        /// <summary>
        /// Only the two managers are created here; the error collections, callbacks and event
        /// subscriptions wait for Initialize.
        /// </summary>
        public MotionPattern(LoadMechanism loadMechanism)
        {
            this.SectionManager = new SectionManager(loadMechanism);
            this.MotionUnitManager = new MotionUnitManager();                  
        }

        #endregion コンストラクタ

        #region メソッド

        /// <summary>
        /// モーションパターンを初期化する
        /// </summary>
        /// <param name="loadMechanism">負荷機構部</param>
        /// <param name="onMotionPatternChanged">モーションパターン変更時に呼び出すイベント</param>
        /// <param name="onMotionPatternErrorChanged">モーションパターンエラー変更時に呼び出すイベント</param>
        /// <param name="enableServo">サーボ有効無効変更時に呼び出すイベント</param>
        /// <param name="distancePerRev">機構仕様の回転量</param>
        public virtual void Initialize(LoadMechanism loadMechanism, Action<bool> onMotionPatternChanged, Action onMotionPatternErrorChanged, Func<bool> enableServo, DistancePerRev distancePerRev,MAxisSetting axisSetting)
        {
            // Fields read by RegisterEvent are set first: mechanism type, crank lengths, mass and
            // thrust. SectionManager.Initialize runs last, after OnAllSectionUpdated is
            // subscribed.
            this.MechanismType = loadMechanism.MechType;

            this.IsDecreasingTorqueLoad = loadMechanism.IsDecreasingTorqueLoad;

            this._sectionErrors = new ObservableCollection<SectionError>();
            this._externalErrors = new ObservableCollection<MotionExternalError>();

            this.MotionPatternChanged = onMotionPatternChanged;
            this.MotionPatternErrorChanged = onMotionPatternErrorChanged;

            // The section getter is a lambda, so MotionUnitManager reads the sections at call time
            // rather than taking a copy now.
            this.MotionUnitManager.InitializeMotionUnitManager
                (
                () => this.SectionManager.Sections,
                () => this.OnUnitChanged(),
                enableServo,
                distancePerRev,
                loadMechanism.LoadMechanismType,
                loadMechanism.MechType,
                axisSetting.AxisUnitList
                );

            this._mass = loadMechanism.TryGetLoad();
            this._thrust = loadMechanism.TryGetExternalForce();

            if (this.MechanismType == MechanismType.Crank)
            {
                this.CrankLength = loadMechanism.CrankLength;
                this.ConrodLength = loadMechanism.ConrodLength;
            }

            RegisterEvent();

            // Each call first asks axisSetting to refresh its pattern count and then reads it, so
            // SectionManager always sees the current count.
            Func<int> PatternCountGetter = delegate ()
            {
                // モーションパターン数を同期.
                axisSetting.RequestUpdateMotoinPatternCount();
                return axisSetting.MotoinPatternCount;
            };
            this.SectionManager.Initialize(
                loadMechanism,
                this.MotionUnitManager.InitializeNewSectionUnit,
                axisSetting.AxisUnitList,
                PatternCountGetter);
        }

        /// <summary>
        /// Virtual so a derived pattern can add subscriptions; UnregisterEvent removes the same
        /// handlers in reverse order.
        /// </summary>
        protected virtual void RegisterEvent()
        {
            this._mass.Match(() => { }, m => m.ValueProvider.PropertyChanged += this.OnMechanismChanged);
            this._thrust.Match(() => { }, t => t.ValueProvider.PropertyChanged += this.OnMechanismChanged);

            if (this.MechanismType == MechanismType.Crank)
            {
                this.CrankLength.ValueProvider.PropertyChanged += this.OnMechanismChanged;
                this.ConrodLength.ValueProvider.PropertyChanged += this.OnMechanismChanged;
            }

            this.MotionUnitManager.SelectedSpeedUnitChanged += this.OnSelectedSpeedUnitChanged;
            this.MotionUnitManager.DistancePerRevolutionChanged += this.OnDistancePerRevolutionChanged;
            this.SectionManager.AllSectionUpdated += this.OnAllSectionUpdated;
        }
        /// <summary>
        /// Also lets both managers remove their own subscriptions.
        /// </summary>
        public virtual void UnregisterEvent()
        {
            this.SectionManager.AllSectionUpdated -= this.OnAllSectionUpdated;
            this.MotionUnitManager.DistancePerRevolutionChanged -= this.OnDistancePerRevolutionChanged;
            this.MotionUnitManager.SelectedSpeedUnitChanged -= this.OnSelectedSpeedUnitChanged;

            if (this.MechanismType == MechanismType.Crank)
            {
                this.ConrodLength.ValueProvider.PropertyChanged -= this.OnMechanismChanged;
                this.CrankLength.ValueProvider.PropertyChanged -= this.OnMechanismChanged;
            }

            this._thrust.Match(() => { }, t => t.ValueProvider.PropertyChanged -= this.OnMechanismChanged);
            this._mass.Match(() => { }, m => m.ValueProvider.PropertyChanged -= this.OnMechanismChanged);

            this.MotionUnitManager.UnregisterEvent();
            this.SectionManager.UnregisterEvent();
        }

        /// <summary>
        /// Section errors are replaced before the callbacks run, so the error callback sees the new
        /// HasError state.
        /// </summary>
        private void OnAllSectionUpdated(object sender, AllSectionUpdatedEventArgs e)
        {
            this.MotionPatternPointsMap = e.MotionPatternPointsMap;
            this.SectionErrors = e.SecionErrors;

            this.MotionPatternErrorChanged?.Invoke();
            // isUnitChanged is always true, so a section update reports false here, while
            // OnUnitChanged reports true.
            this.MotionPatternChanged?.Invoke(!isUnitChanged);
        }

        void OnUnitChanged()
        {
            this.MotionPatternChanged?.Invoke(isUnitChanged);
        }
        /// <summary>
        /// Public so derived patterns can subscribe it to their own mechanism elements; it reacts
        /// only to StandardValue or HasError changes raised by a ValueProvider.
        /// </summary>
        public void OnMechanismChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is ValueProvider && e.PropertyName == "StandardValue"
             || sender is ValueProvider && e.PropertyName == "HasError")
                this.UpdateExternalErrors();
        }

        private void OnSelectedSpeedUnitChanged(object sender, EventArgs e)
        {
            UpdateExternalErrors();
        }
        private void OnDistancePerRevolutionChanged(object sender, EventArgs e)
        {
            UpdateExternalErrors();
        }
        /// <summary>
        /// The ExternalErrors setter enumerates the lazy sequence at once, so errors reflect the
        /// mechanism state at this call.
        /// </summary>
        void UpdateExternalErrors()
        {
            this.ExternalErrors = CreateExternalErrors();
            this.MotionPatternErrorChanged?.Invoke();
        }
        /// <summary>
        /// Yields, in order, errors for mass, thrust, crank length and conrod length, then a
        /// motor-unit error. The motor-unit error is yielded when the selected speed unit is not
        /// MotorEnd and MotorMMperRev is None.
        /// </summary>
        protected virtual IEnumerable<MotionExternalError> CreateExternalErrors()
        {
            if (this._mass.Match(() => false, m => m.HasError))
                yield return new MotionExternalError(MotionExternalErrorType.ErrorMechanismRange, _mass.Match(() => String.Empty, m => m.Caption));

            if (this._thrust.Match(() => false, t => t.HasError))
                yield return new MotionExternalError(MotionExternalErrorType.ErrorMechanismRange, _thrust.Match(() => String.Empty, t => t.Caption));
            if (CrankLength != null)
            {
                if (CrankLength.HasError)
                    yield return new MotionExternalError(MotionExternalErrorType.ErrorMechanismRange, CrankLength.Caption);
            }
            if (ConrodLength != null)
            {
                if (ConrodLength.HasError)
                    yield return new MotionExternalError(MotionExternalErrorType.ErrorMechanismRange, ConrodLength.Caption);
            }

            if (this.MotionUnitManager.SelectedSpeedUnit != SpeedUnit.MotorEnd
             && MotorMMperRev.Match(() => true, v => false))
                yield return new MotionExternalError(MotionExternalErrorType.ErrorMotorUnit, this.MotionUnitManager.SelectedSpeedUnit.GetEnumName());
        }

        // <ISerializeDataEquatable> インターフェース メンバー

        public bool EqualSerializeData(object value)
        {
            // Equality looks only at SectionManager; MotionUnitManager and the errors are not
            // compared.
            var other = value as MotionPattern;
            if (other == null)
            {
                return false;
            }

            return other.SectionManager.EqualSerializeData(this.SectionManager);
        }

        private static readonly bool isUnitChanged = true;

        #endregion メソッド
    }
}
