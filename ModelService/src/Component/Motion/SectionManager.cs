/*
 * Manages a motion cycle as an ordered list of sections whose index 0 is a start-condition
 * section. The sections live in a SelectableList alongside two parallel lists, SectionStatus
 * entries for the timing chart and the latest CalcSectionValue per section, and all three are
 * addressed by the same index. Initialize wires unit types, load and mechanism change handlers and
 * selection callbacks, and editing relies on it having run. Insert, Paste, Remove and Clear
 * validate through overridable error checks, keep the parallel lists aligned, then call
 * UpdateAllSections. That method chains each section's end speed into the next, builds the motion
 * pattern and raises AllSectionUpdated with the pattern and errors.
 */
using GalaSoft.MvvmLight.Messaging;
using SyneRia;
using SyneRia.Collections;
using SyneRia.Core;
using SyneRia.Extensions;
using SyneRia.Extensions.Object;
using BrareTra.UIKit;
using BrareTraService.Chart;
using BrareTraService.MMvvmLight;
using ModelService.Calculation.Motion;
using ModelService.Component.Mechanism;
using ModelService.Component.Motion.Import;
using ModelService.Component.Project;
using ModelService.Component.Unit;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;

namespace ModelService.Component.Motion
{
    [DataContract(Namespace = "")]
    [KnownType(typeof(WinderSectionManager))]
    /// <summary>
    /// 運転サイクルを管理するクラス。複数の<see cref="SectionAbs"/>から成る。
    /// </summary>
    public class SectionManager : SerializableObservableObject
    {
        /// <summary>
        /// プロファイルの初期値となるセクションを生成する
        /// </summary>
        public static InitSectionGetter GetProfileSection;
        [NonSerialized]
        private Option<Element> _mass;
        [NonSerialized]
        private Option<Element> _thrust;
        /// <summary>
        /// The speed, mass and thrust unit types are read from the load mechanism in Initialize,
        /// and every default section built through GetProfileSection uses them.
        /// </summary>
        [NonSerialized]
        private UnitUtility.UnitType _speedUnitType;
        private UnitUtility.UnitType _massUnitType;
        private UnitUtility.UnitType _trustUnitType;
        /// <summary>
        /// Index 0 holds the start-condition section; SectionCount and IsEmpty count only the
        /// entries after it.
        /// </summary>
        [DataMember(Order = 1, Name = "Sections")]
        private SelectableList<SectionAbs> _sections = new SelectableList<SectionAbs> { };
        /// <summary>
        /// CreateSection applies this to each newly created section after initializing it.
        /// </summary>
        private Action<SectionAbs> _initializeUnitOfSection;
        /// <summary>
        /// Get each section error status to bind physical timing graph
        /// </summary>
        private IList<SectionStatus> sectionStatuses;
        /// <summary>
        /// Holds the latest calculated value per section with the same indexing as _sections;
        /// InsertBase reads EndSpeed from the previous entry, and UpdateAllSections overwrites
        /// entries in place.
        /// </summary>
        private IList<CalcSectionValue> sectionUpdateResults;

        /// <summary>
        /// 全セクションが更新された際に呼び出されるイベントハンドラ
        /// </summary>
        public event EventHandler<AllSectionUpdatedEventArgs> AllSectionUpdated;

        /// <summary>
        /// セクションにおける運転条件の追加および削除時にエラーが発生した際に呼び出されるイベントハンドラ
        /// </summary>
        public event EventHandler<SectionOperationErrorEventArgs> SectionOperationErrorOccurred;

        /// <summary>
        /// コレクション内に変更があった際に呼び出される
        /// </summary>
        public event NotifyCollectionChangedEventHandler SectionCollectionChanged;

        /// <summary>
        /// この運転サイクルが対応しているバージョン
        /// </summary>
        public AppVersion CompatibleVersion
        {
            // This is the highest compatible version among all sections, so a single newer section
            // raises the requirement of the whole cycle.
            get => Sections.Select(s => s.CompatibleVersion).Max();
        } 

        /// <summary>
        /// セクションのコレクション
        /// </summary>
        public IEnumerable<SectionAbs> Sections { get { return _sections; } }

        /// <summary>
        /// セクションの状態を保持するコレクション
        /// </summary>
        public IEnumerable<SectionStatus> SectionStatuses { get { return sectionStatuses; } }

        /// <summary>
        /// 選択されているセクションのインデックス
        /// </summary>
        public int SelectedSectionIndex
        {
            get { return _sections.SelectedItemIndex;  }
            set
            {
                // Out-of-range indices are ignored, leaving the selection unchanged.
                if (_sections.InRange(value))
                {
                    _sections.SelectedItemIndex = value;
                }
            }
        }

        /// <summary>
        /// 選択されているセクション
        /// </summary>
        public SectionAbs SelectedSection { get { return _sections.SelectedItem; } }

        /// <summary>
        /// 総セクション数
        /// </summary>
        public int SectionCount
        {
            get
            {
                // The start section is excluded: a list holding only the start section reports 0,
                // and the start section plus two working sections reports 2.
                return _sections.Count - 1;
            }
        }

        /// <summary>
        /// 総点数
        /// </summary>
        public int TotalCount {
            get {
                if (SectionCount == 0)
                {
                    return 0;
                }
                else
                {
                    // When every working section is point data, the start section's count is left
                    // out. For example, a start count of 1 with one point-data section of 500
                    // gives 500, while an accel/decel section in place of the point data would add
                    // the start's 1 as well.
                    if (_sections.Skip(1).All(s => s is PointDataSection))
                    {
                        return _sections.Skip(1).Sum(section => section.Count);
                    }
                    else
                    {
                        return _sections.Sum(section => section.Count);
                    }
                }
            }
        }

        /// <summary>
        /// メカごとのプロパティ群
        /// </summary>
        public LoadMechanism LoadMechanism { get; private set; }

        /// <summary>
        /// 軸タイプ
        /// </summary>
        private IEnumerable<UnitTypeAbs> AxisUnitList { get; set; }

        /// <summary>
        /// 総点数を取得するDelegate
        /// </summary>
        private Func<int> PointCounter { get; set; }

        /// <summary>
        /// 運転サイクルを作成する
        /// </summary>
        /// <param name="loadMechanism"></param>
        public SectionManager(LoadMechanism loadMechanism)
        {
            //プロファイル画面上で選択されている軸のユニットタイプを使って運転プロファイルを初期化する
            var speedType = loadMechanism
                            .GetSpecificationUnitType(SpecificationType.SpeedCommand);
            var massType = loadMechanism
                            .GetSpecificationUnitType(SpecificationType.MassOfLoad);
            var thrustType = loadMechanism
                            .GetSpecificationUnitType(SpecificationType.Thrustload);
            // The start-condition section is inserted right away so index 0 exists before
            // Initialize; its unit types come from the mechanism's speed, mass and thrust
            // specifications.
            _sections.Insert(0, GetProfileSection(SectionType.StartCondition, speedType, massType, thrustType));
        }
        
        /// <summary>
        /// プロファイル画面上で選択されているメカを使って運転プロファイルを初期化する
        /// </summary>
        /// <param name="loadMechanism">軸のユニットタイプ</param>
        /// <param name="initializeNewSectionUnit">新規で作成されたセクションにおける各運転条件が持つ単位のユニットタイプを適応させるDelegate</param>
        public virtual void Initialize(LoadMechanism loadMechanism,
            Action<SectionAbs> initializeNewSectionUnit,
            IEnumerable<UnitTypeAbs> axisUnitList,
            Func<int> pointCount)
        {
            // CreateSection, GetAddSectionErrorType and UpdateAllSections later rely on these
            // collaborators being set.
            AxisUnitList = axisUnitList;
            LoadMechanism = loadMechanism;
            PointCounter = pointCount;
            _speedUnitType = loadMechanism
                            .GetSpecificationUnitType(SpecificationType.SpeedCommand);
            _massUnitType = loadMechanism
                            .GetSpecificationUnitType(SpecificationType.MassOfLoad);
            _trustUnitType = loadMechanism
                            .GetSpecificationUnitType(SpecificationType.Thrustload);
            _initializeUnitOfSection = initializeNewSectionUnit;
            _mass = loadMechanism.TryGetLoad();
            _thrust = loadMechanism.TryGetExternalForce();
            // Load and external force are optional; handlers are attached only when they are
            // present and are detached the same way in UnregisterEvent.
            _mass.Match(() => { },
                       m => m.ValueProvider.PropertyChanged += OnMassChanged);
            _thrust.Match(() => { },
                       t => t.ValueProvider.PropertyChanged += OnThrustChanged);
            // Crank mechanisms also recalculate when the crank or conrod length changes.
            if (LoadMechanism.MechType == MechanismType.Crank)
            {
                LoadMechanism.CrankLength.ValueProvider.PropertyChanged += OnValueProviderChanged;
                LoadMechanism.ConrodLength.ValueProvider.PropertyChanged += OnValueProviderChanged;
            }
            //View needs sectionStatus for timing chart.
            sectionStatuses = new List<SectionStatus>();
            sectionUpdateResults = new List<CalcSectionValue>();
            // Rebuilds the parallel lists for the sections already present, such as deserialized
            // ones. Each section gets a status, flagged if it is selected, and a default result
            // computed from a zero starting speed.
            _sections.Select((s, i) => new { Index = i, Section = s })
                    .ForEach(section =>
                    {
                        sectionStatuses.Add(new SectionStatus { IsSelected = _sections.SelectedItemIndex == section.Index });
                        Either<MotionCalcError, SectionUpdateResult> result = this.CreateDefalutResult(section.Section.SectionType);
                        result.Fold(
                            err => { },
                            r => { sectionUpdateResults.Add(r.CalcSectionValue); });

                    });

            foreach(var s in _sections)
            {
                // Sections start with no previous-section data here; UpdateAllSections supplies
                // the chained speeds afterwards.
                s.Initialize(_mass, _thrust, Option<PreviousSectionData>.None, LoadMechanism.MechType);
                s.SectionChanged += OnSectionChanged;
            }
            
            // The selection and count callbacks keep sectionStatuses and the property
            // notifications in step with the list.
            _sections.SelectedItemChanged = OnSelectedItemChanged;
            _sections.DeselectedItemChanged = OnDeselectedItemChanged;
            _sections.IteｍCountChanged = OnIteｍCountChanged;
            _sections.CollectionChanged += OnSectionCollectionChanged;
            // If only the start section exists and it equals a freshly built default start
            // section, the cycle is rebuilt through Clear. The start section is then recreated
            // through CreateSection with the current axis units and unit delegate applied.
            if (IsEmpty) {
                var startSection = GetProfileSection(SectionType.StartCondition, _speedUnitType, _massUnitType, _trustUnitType);
                startSection.Initialize(_mass, _thrust, Option<PreviousSectionData>.None, LoadMechanism.MechType);
                SectionAbs firstSection = _sections.First();
                if (firstSection.EqualSerializeData(startSection))
                {
                    Clear();
                }
            }
            // Computes the pattern once so the view has statuses and results right after
            // initialization.
            UpdateAllSections(this);
        }

        /// <summary>
        /// 右のセクションを追加
        /// </summary>
        /// <param name="type"></param>
        public bool AddRight(SectionType type, ImportedResult pointsSectionData = null)
        {
            // Inserts directly after the selection, so with the start section selected the new
            // section goes to index 1.
            return Insert(type, SelectedSectionIndex + 1, pointsSectionData);
        }
        
        /// <summary>
        /// 選択状態のセクションを切り取りステータスに変更する
        /// </summary>
        public void CutSection(Guid id)
        {
            // Marks the selected section's status with the cut id so that RemoveCuttedSection can
            // find it later.
            sectionStatuses[SelectedSectionIndex].CutID = id;
        }

        /// <summary>
        /// 切り取りステータスを解除する
        /// </summary>
        public void ReleaseCuttedSection(Guid id)
        {
            // The cut mark is released on every status, whatever id is passed.
            foreach(var s in sectionStatuses)
            {
                s.ReleaseCutID();
            }
        }

        /// <summary>
        /// 切り取ったセクションを削除する
        /// </summary>
        /// <param name="id"></param>
        public void RemoveCuttedSection(Guid id)
        {
            // Finds the status carrying the id. Single expects at most one such status, and
            // nothing happens when none has it.
            var cuttedItems = sectionStatuses
                        .Select((p, i) => new { Content = p, Index = i })
                        .Where(s => s.Content.CutID == id);
            if (!cuttedItems.Any()) { return; }
            int index = cuttedItems.Single().Index;
            Remove(index);
        }

        /// <summary>
        /// 貼り付ける
        /// </summary>
        /// <param name="src"></param>
        public bool Paste(SectionAbs src)
        {
            SectionOperationErrorType error = GetPasteSectionErrorType(src);
            if (error != SectionOperationErrorType.None)
            {
                // Listeners are told why the paste was refused, and the list stays unchanged.
                SectionOperationErrorOccurred(this, new SectionOperationErrorEventArgs(error));
                return false;
            }
            // CreateSection works from a Copy of the source and places it after the selection.
            return Insert(src, SelectedSectionIndex + 1);
        }

        protected virtual SectionOperationErrorType GetPasteSectionErrorType(SectionAbs src)
        {
            // A winder/unwinder section can be pasted only into a winder/unwinder mechanism.
            if (LoadMechanism.MechType != MechanismType.WinderUnwinder &&
                    src.SectionType == SectionType.WinderUnwinder)
            {
                return SectionOperationErrorType.CanNotPasteWinderUnwinderSection;
            }
            // Unit compatibility is judged against a default section of the same type built with
            // this manager's units.
            var startSection = GetProfileSection(src.SectionType, _speedUnitType, _massUnitType, _trustUnitType);
            startSection.Initialize(_mass, _thrust, Option<PreviousSectionData>.None, LoadMechanism.MechType);
            if (!src.EqualUnitType(startSection))
            {
                return SectionOperationErrorType.ErrorCanNotPasteUnitTypeDiff;
            }
            return SectionOperationErrorType.None;
        }

        /// <summary>
        /// セクションを挿入する
        /// </summary>
        /// <param name="sectionType"></param>
        /// <param name="index"></param>
        public bool Insert(SectionType sectionType, int index, ImportedResult pointsSectionData = null)
        {
            // CreateSection receives the previous section and its end speed computed by
            // InsertBase, so new sections start from the preceding state.
            return InsertBase(previousSectionData => CreateSection(sectionType, index, previousSectionData, pointsSectionData), index);
        }
        private bool Insert(SectionAbs src, int index, ImportedResult pointsSectionData = null)
        {
            // Pasted sections ignore the previous-section data that InsertBase provides and are
            // initialized with none.
            return InsertBase(inheritingData => CreateSection(src, index, Option<PreviousSectionData>.None, pointsSectionData), index);
        }

        private bool InsertBase(Func<Option<PreviousSectionData>, SectionAbs> creater, int index)
        {
            // When the list is non-empty, the previous data pairs the section at index − 1 with
            // its stored end speed; inserting at index 1 uses the start section.
            var previousSectionData = Option.AsOption(_sections.Count != 0,
                                       () => new PreviousSectionData(
                                                 _sections[index - 1],
                                                 sectionUpdateResults[index - 1].EndSpeed));
            var newSection = creater(previousSectionData);
            // The section is built before the add check so its type is known; when it is refused,
            // nothing is added to any list.
            if (! CanAdd(newSection.SectionType)) { return false; }
            // The default result is only a placeholder for this slot, and UpdateAllSections
            // overwrites it below.
            sectionStatuses.Insert(index, new SectionStatus { });
            Either<MotionCalcError, SectionUpdateResult> result = CreateDefalutResult(newSection.SectionType);
            result.Fold(err => { },
                        r => sectionUpdateResults.Insert(index, r.CalcSectionValue));
            // The section is inserted only after the checks pass and the side lists are extended,
            // because the insert raises count and collection callbacks. It becomes the selected one.
            _sections.Insert(index, newSection);
            SelectedSectionIndex = index;
            UpdateAllSections(this);
            return true;
        }

        private Either<MotionCalcError, SectionUpdateResult> CreateDefalutResult(SectionType sectionType)
        {
            // Builds a default section of the type with the current units and computes it from a
            // zero starting speed; Initialize and InsertBase use the result as a placeholder
            // entry.
            var defaultSection = SectionManager.GetProfileSection(sectionType, _speedUnitType, _massUnitType, _trustUnitType);
            defaultSection.Initialize(_mass, _thrust, Option<PreviousSectionData>.None, LoadMechanism.MechType);
            return defaultSection.UpdateForDefaultSection(defaultSection, new StandardValue(0M), ExternalCalcValuesForSection);
        }

        /// <summary>
        /// 選択されているセクションを削除します
        /// </summary>
        public bool Remove()
        {
            return Remove(SelectedSectionIndex);
        }

        /// <summary>
        /// セクションを削除します
        /// </summary>
        /// <param name="index"></param>
        private bool Remove(int index)
        {
            // Index 0 is the start section and cannot be removed, and negative indices are refused
            // too.
            if (index < 1) { return false; }

            //点データだったらクリアする
            if(this._sections[index] is PointDataSection)
            {
                // Removing a point-data section clears the whole cycle back to a fresh start
                // section.
                return Clear();
            }

            // The parallel entries are removed first, then the section's handlers are released
            // before it leaves the list.
            sectionStatuses.RemoveAt(index);
            sectionUpdateResults.RemoveAt(index);
            _sections[index].UnregisterEvent();
            _sections.RemoveAt(index);
            UpdateAllSections(this);
            return true;
        }

        /// <summary>
        /// 初期値のセクションだけになるまで、セクションを削除します
        /// </summary>
        public virtual bool Clear()
        {
            // All three lists are emptied together so the following insert starts from a
            // consistent empty state.
            _sections.Clear();
            sectionStatuses.Clear();
            sectionUpdateResults.Clear();
            // With the list empty, InsertBase passes no previous data, and the new start section
            // becomes selected and is recalculated.
            Insert(SectionType.StartCondition, 0);
            return true;
        }

        /// <summary>
        /// セクションを追加できるか判定する
        /// </summary>
        /// <param name="addSectionType"></param>
        /// <returns></returns>
        public bool CanAdd(SectionType addSectionType)
        {
            // Raises SectionOperationErrorOccurred with the reason before returning false, since
            // callers get only the boolean.
            var errType = GetAddSectionErrorType(addSectionType);
            if (errType != SectionOperationErrorType.None)
            {
                SectionOperationErrorOccurred(this, new SectionOperationErrorEventArgs(errType));
                return false;
            }
            return true;
        }

        protected virtual SectionOperationErrorType GetAddSectionErrorType(SectionType addSectionType)
        {
            // Estimates the point count after the addition. It starts from the current count and
            // adds 1 when the cycle is empty and a working section is added, plus 1 for
            // accel/decel or constant speed, 2 for triangle, or 3 for trapezoid or winder. For
            // example, 100 points with an empty cycle and a trapezoid gives 104.
            var addingPointCount = PointCounter();
            if (IsEmpty && (addSectionType != SectionType.StartCondition))
            {
                addingPointCount += 1;
            }

            if (addSectionType == SectionType.AccelDecel || addSectionType == SectionType.ConstantSpeed )
            {
                addingPointCount += 1;
            }
            else if (addSectionType == SectionType.Triangle) {
                addingPointCount += 2;
            }
            else if (addSectionType == SectionType.Trapezoid || addSectionType == SectionType.WinderUnwinder)
            {
                addingPointCount += 3;
            }

            // More than 30 entries, counting the start section, blocks any addition.
            if (_sections.Count > 30)
            {
                return SectionOperationErrorType.ErrorCanNotAddMaxSection;
            }

            // An existing point-data section excludes every further section type.
            if(_sections.Any(s => s is PointDataSection))
            {
                return SectionOperationErrorType.ErrorCanNotAddExistsPointDataSection;
            }
            
            //点データの取込ファイルの場合は、既存のセクションがある場合追加できない
            if (addSectionType == SectionType.CsvFile || addSectionType == SectionType.LogViewerFile)
            {
                // A point-data import is allowed only when just the start section exists.
                if(SectionCount > 0)
                {
                    return SectionOperationErrorType.ErrorCanNotAddExistsPointDataSection;
                }
            }
            
            // The point limit never blocks adding a start section, which Clear relies on.
            if (addingPointCount > ProjectSetting.UpperLimitOfPoints && (addSectionType != SectionType.StartCondition))
            {
                return SectionOperationErrorType.ErrorCanNotAddExceededPointLimit;
            }
            return SectionOperationErrorType.None;
        }

        /// <summary>
        /// 選択セクションが点データ取込であるか
        /// </summary>
        public bool IsSelectingPointDataSection
        {
            get { return _sections.SelectedItem is PointDataSection; }
        }

        /// <summary>
        /// 選択セクションが起動条件
        /// </summary>
        public bool IsSelectingStartSection
        {
            // Index 0 is the start section, so this is true only when the start section is
            // selected.
            get { return _sections.SelectedItemIndex == 0; }
        }

        /// <summary>
        /// セクションに運転条件がない（新規作成直後もしくは初期化直後）
        /// </summary>
        public bool IsEmpty => SectionCount <= 0;

        /// <summary>
        /// セクションを更新するために来る外部の値
        /// </summary>

        protected virtual IDictionary<CalcSymbol, StandardValue> ExternalCalcValuesForSection => new Dictionary<CalcSymbol, StandardValue>() { };
        private SectionAbs CreateSection(SectionType sectionType, int index, Option<PreviousSectionData> previousSection, ImportedResult pointsSectionData)
        {
            // Builds the default template of the type with the current units, then follows the
            // same copy path as a paste.
            var src = SectionManager.GetProfileSection(sectionType, _speedUnitType, _massUnitType, _trustUnitType);
            return CreateSection(src, index, previousSection, pointsSectionData);
        }

        private SectionAbs CreateSection(SectionAbs src, int index, Option<PreviousSectionData> previousSection, ImportedResult pointsSectionData)
        {
            SectionAbs section = null;
            try
            {
                section = src.Copy();
                foreach (var element in section.Elements)
                {
                    // Error-free elements ignore errors while units and initialization are
                    // applied, and elements already in error keep reporting them.
                    element.IgnoreErrorMode = !element.HasError;
                    element.SetSelectedUnit(this.AxisUnitList);

                }
                // Imported points are attached only when the section is point data and import
                // results are passed. The start section is then locked to the data's initial
                // position and velocity.
                if (src is PointDataSection && pointsSectionData != null)
                {
                    PointDataSection pointDataSection = (PointDataSection)section;
                    pointDataSection.Base.SetPointData(pointsSectionData);
                    LockStartCondition(pointDataSection);
               }
                // The section is initialized with the given previous data and mechanism type,
                // subscribed to SectionChanged, and finally given the caller's unit setup.
                section.Initialize(_mass, _thrust, previousSection, LoadMechanism.MechType);
                section.SectionChanged += OnSectionChanged;
                _initializeUnitOfSection(section);
                return section;
            }
            finally
            {
                // IgnoreErrorがtrue状態のままになっていたら解除する。
                foreach (var element in section.Elements)
                {
                    // Turns the mode off on every element of the copy, whether setup finished or
                    // failed after copying.
                    element.IgnoreErrorMode = false;
                }
            }
        }


        /// <summary>
        /// 点データ取込時に開始条件をロックします
        /// </summary>
        /// <param name="pointDataSection"></param>
        private void LockStartCondition(PointDataSection pointDataSection)
        {
            // Assumes index 0 is a StartConditionSection; the cast throws otherwise.
            var startSection = (StartConditionSection)_sections.First();
            startSection.Lock(pointDataSection.Base.InitialPosition, pointDataSection.Base.InitialVelocity);
        }

        /// <summary>
        /// 選択しているセクションを変更する
        /// </summary>
        /// <param name="sectionStatus"></param>
        public void SelectSection(IStatusRectangle sectionStatus)
        {
            // IndexOf gives -1 for an unknown status, and that value is passed to the
            // range-checked setter.
            this.SelectedSectionIndex = sectionStatuses.IndexOf((SectionStatus) sectionStatus);
        }

        /// <summary>
        /// 指定したセクションのSectionStatusを取得する
        /// </summary>
        /// <param name="section"></param>
        public SectionStatus GetStatus(SectionAbs section)
        {
            // Relies on each status sharing its section's index.
            int index = _sections.IndexOf(section);
            return sectionStatuses[index];
        }

        private void UpdateAllSections(object sender)
        {
            // There is nothing to compute without a start section.
            if (!_sections.Any()) { return; }

            // The speed chain starts from the start section's speed. Each successful section's
            // EndSpeed becomes the next section's starting speed, while a failing section leaves
            // the speed unchanged for the next one.
            StandardValue startingSpeed = ((StartConditionSection)_sections.First()).Base.Speed.StandardValue;
            var editSectionIndex = SelectedSectionIndex;
            var index = 0;
            var allErrors = new List<SectionError>();
            // Snapshot of the previous results, restored if the new set cannot produce a motion
            // pattern.
            var previousSectionUpdateResults = new List<CalcSectionValue>(this.sectionUpdateResults);
            foreach (var section in _sections)
            {
                var result = section.Update(sender, startingSpeed, ExternalCalcValuesForSection);
                // Each error records the failing section, its index and the index being edited.
                result.Fold(err => { allErrors.Add(new SectionError(err, section, index, editSectionIndex)); },
                            r => {
                                sectionUpdateResults[index] = r.CalcSectionValue;
                                startingSpeed = r.EndSpeed;
                            });
                ++index;
            }

            var errors = allErrors.ReduceSectionOverlap() as List<SectionError>;
            if (LoadMechanism.MechType == MechanismType.Crank)
            {
                // Crank cycles are limited to 6059 steps of 0.005. For example, a cycle time of 31
                // gives 6200 steps and adds an error spanning all sections, with 0.005 × 6059 =
                // 30.295 as its message value.
                var maxCount = MotionPatternCycleTime() / 0.005M;
                var pointCountLimit = 6059;
                if (maxCount > pointCountLimit)
                {
                    //超過した時間
                    string value = (0.005M * pointCountLimit).ToString();
                    var error = new MotionCalcError(MotionCalcErrorType.ErrorMotionPatternCount, value);
                    var sectionError = SectionError.CreateAllSectionError(error, sectionStatuses.Count());
                    errors.Add(sectionError);
                }
            }
            var motionPatternPointsMap = MotionPatternGenerator.GenerateMotionPattern(sectionUpdateResults, LoadMechanism, errors);
            // On failure, the pattern is rebuilt from the snapshot; if that works, the failure is
            // added as an all-section error and listeners get the previous pattern. In either case
            // the results are then restored from the snapshot, so later inserts and updates read
            // the last working values.
            motionPatternPointsMap.Fold(err => {
                var result = MotionPatternGenerator.GenerateMotionPattern(previousSectionUpdateResults, LoadMechanism, errors);
                result.Fold(
                    preErr => { },
                    preMap => { 
                    var error = SectionError.CreateAllSectionError(err, sectionStatuses.Count());
                    errors.Add(error);
                    UpdateSectionStatuses(preMap, errors);
                    AllSectionUpdated(sender, new AllSectionUpdatedEventArgs(preMap, errors));
                    });

                for (int i = 0; i < _sections.Count(); ++i)
                {
                    this.sectionUpdateResults[i] = previousSectionUpdateResults[i];
                }}, 
                
                map => {
                // On success, statuses get the new intervals and error flags before listeners are
                // notified.
                UpdateSectionStatuses(map, errors);
                AllSectionUpdated(sender, new AllSectionUpdatedEventArgs(map, errors));
                }
            );

        }

        private decimal MotionPatternCycleTime()
        {
            // Sums t for every calculated non-start section, plus tw for trapezoid and triangle
            // when present. A point-data result replaces the running total with its last point's
            // time. For example, accel with t=1 and a trapezoid with t=2 and tw=0.5 give 3.5.
            var cycleTime = new decimal();
            foreach(var p in this.sectionUpdateResults)
            {
                var v = p.SpeedRelatedValue;
                // These are exact type checks, so results of any other type, including subclasses,
                // are skipped.
                if(v.GetType() == typeof(CalcValues)){
                    var vv = v as CalcValues;
                    if (vv.SectionType != SectionType.StartCondition)
                    {
                        cycleTime += vv[CalcSymbol.t].Value;
                        if (vv.SectionType == SectionType.Trapezoid ||
                            vv.SectionType == SectionType.Triangle)
                        {
                            if (vv.Keys.Contains(CalcSymbol.tw)) { cycleTime += vv[CalcSymbol.tw].Value; }
                        }
                    }
                }
                else if (v.GetType() == typeof(CalcPoints)){
                    var vv = v as CalcPoints;
                    cycleTime = vv.Points.Last().X.Value;
                }
                else
                {
                    continue;
                }
            }
            return cycleTime;
        }

        private void UpdateSectionStatuses(MotionPatternPointsMap motionPatternPointsMap, IEnumerable<SectionError> secionErrors)
        {
            // Zip pairs statuses with intervals only up to the shorter of the two.
            sectionStatuses.Zip(motionPatternPointsMap.Intervals, (s, i) => new { SectionStatus = s, Interval = i })
                        .ForEach(e => e.SectionStatus.UpdateIntervel(e.Interval));
            // All error flags are cleared first, then every index from BeginIndex to EndIndex
            // inclusive is flagged for each error.
            sectionStatuses.ForEach(s => s.IsError = false);
            foreach (var sectionError in secionErrors)
            {
                for (int i = sectionError.BeginIndex; i <= sectionError.EndIndex; i++)
                {
                    sectionStatuses[i].IsError = true;
                }
            }
        }

        private void OnSelectedItemChanged(SectionAbs selectedItem)
        {
            // Property notifications are skipped while the list is empty, but the newly selected
            // section's status is marked in every case.
            if (!_sections.IsEmpty())
            {
                RaisePropertyChanged("SelectedSection");
                RaisePropertyChanged("SelectedSectionIndex");
                RaisePropertyChanged("IsSelectingStartSection");
            }
            var index = _sections.IndexOf(selectedItem);
            sectionStatuses[index].IsSelected = true;
        }

        private void OnDeselectedItemChanged(SectionAbs selectedItem)
        {
            var index = _sections.IndexOf(selectedItem);
            sectionStatuses[index].IsSelected = false;
        }

        private void OnIteｍCountChanged(int count)
        {
            // A count of zero raises no notifications.
            if (count != 0)
            {
                RaisePropertyChanged("Sections");
                RaisePropertyChanged("SectionCount");
                RaisePropertyChanged("IsEmpty");
            }
        }

        private void OnSectionChanged(object sender, SectionChangedEventArgs args)
        {
            // When the point count is over the limit, a changed trapezoid, winder or triangle
            // section with a positive dwell has its dwell reset to 0 and the user is alerted. The
            // method then returns without recalculating; otherwise all sections are recalculated.
            if (PointCounter() > ProjectSetting.UpperLimitOfPoints)
            {
                // 速度変化の処理中でなく、滞留時間が 0 より大きい場合、滞留時間を 0 に戻す。
                var tSection = args.Section as TrapezoidSection;
                if (tSection != null)
                {
                    if (!tSection.Extension.InProcessSpeedChange.Value
                        && tSection.Base.Dwell.ValueProvider.StandardValue.Value > 0)
                    {
                        tSection.Base.Dwell.ValueProvider.StandardValue = new StandardValue(0M);
                        AlertMessenger.Show(AlertMessageResourceKeys.点数が最大値を超えるため滞留時間を0にしました, _ => { });
                        return;
                    }
                    // 速度変化の処理中でなく、滞留時間が 0 の場合は、速度変化の処理中にする。
                    if (!tSection.Extension.InProcessSpeedChange.Value
                        && tSection.Base.Dwell.ValueProvider.StandardValue.Value == 0)
                    {
                        // A trapezoid already at zero dwell is switched into speed-change
                        // processing instead, again with an alert and no recalculation.
                        tSection.Extension.InProcessSpeedChange.Value = true;
                        AlertMessenger.Show(AlertMessageResourceKeys.点数が最大値を超えるため滞留時間を0にしました, _ =>
                        {
                        });
                        return;
                    }
                }
                var wSection = args.Section as WinderSection;
                if (wSection != null)
                {
                    // 滞留時間が 0 より大きい場合、滞留時間を 0 に戻す。
                    if (wSection.Base.Dwell.ValueProvider.StandardValue.Value > 0)
                    {
                        wSection.Base.Dwell.ValueProvider.StandardValue = new StandardValue(0M);
                        AlertMessenger.Show(AlertMessageResourceKeys.点数が最大値を超えるため滞留時間を0にしました, _ => { });
                        return;
                    }
                }
                var triSection = args.Section as TriangleSection;
                if (triSection != null)
                {
                    if (triSection.Base.Dwell.ValueProvider.StandardValue.Value > 0)
                    {
                        triSection.Base.Dwell.ValueProvider.StandardValue = new StandardValue(0M);
                        AlertMessenger.Show(AlertMessageResourceKeys.点数が最大値を超えるため滞留時間を0にしました, _ => { });
                        return;
                    }
                }
            }
            UpdateAllSections(sender);
        }

        public void OnMassChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every section's load receives the mass change, but recalculation happens only for a
            // StandardValue change from a ValueProvider on a non-empty cycle.
            _sections.ForEach(s => s.Load.UpdateTotalMass(sender, e));
            if(!IsEmpty && sender is ValueProvider && e.PropertyName == "StandardValue"){
                UpdateAllSections(this);
            }
        }

        public void OnThrustChanged(object sender, PropertyChangedEventArgs e)
        {
            _sections.ForEach(s => s.Load.UpdateTotalThrust(sender, e));
            if (!IsEmpty && sender is ValueProvider && e.PropertyName == "StandardValue")
            {
                UpdateAllSections(this);
            }
        }

        protected void OnValueProviderChanged(object sender, PropertyChangedEventArgs e)
        {
            // Recalculates on StandardValue changes only, and not while the cycle holds only the
            // start section.
            if (!IsEmpty && e.PropertyName == "StandardValue")
            {
                UpdateAllSections(this);
            }
        }

        //コレクション内に加減があった場合
        public void OnSectionCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
            => SectionCollectionChanged?.Invoke(sender, e);

        public virtual void UnregisterEvent()
        {
            // Detaches the collection, section, crank-length, thrust and mass handlers attached in
            // Initialize and CreateSection.
            _sections.CollectionChanged -= OnSectionCollectionChanged;
            foreach (var s in _sections)
            {
                s.SectionChanged -= OnSectionChanged;
                s.UnregisterEvent();
            }
            if (LoadMechanism.MechType == MechanismType.Crank)
            {
                LoadMechanism.ConrodLength.ValueProvider.PropertyChanged -= OnValueProviderChanged;
                LoadMechanism.CrankLength.ValueProvider.PropertyChanged -= OnValueProviderChanged;
            }
            _thrust.Match(() => { },
                           t => t.ValueProvider.PropertyChanged -= OnThrustChanged);
            _mass.Match(() => { },
                       m => m.ValueProvider.PropertyChanged -= OnMassChanged);
        }

        public bool EqualSerializeData(object value)
        {
            var manager = value as SectionManager;
            if (manager == null)
            {
                return false;
            }
            // The result is equal only when both managers hold the same number of sections and
            // each pair matches in serialized data, in order.
            return manager.Sections.SequenceEqual<ISerializeDataEquatable>(this.Sections, SerializeDataEqualityComparer.Defualt);
        }
    }
}
