/*
 * Represents one selectable motor or drive product series in the selection list, with a check flag
 * and a visibility flag that announce their changes through Set. Only SeriesName and IsChecked are
 * data-contract members, and equality for serialization compares IsChecked alone. MotorSelector
 * and DriveSelector each hold the valid series from the latest filtering result. Their static
 * Update methods assign that list to each selector by product name or series. Each assignment
 * raises a change for IsEnable so bound views read it again.
 */
using BrareTraService.MMvvmLight;
using ModelService.Component.MModel;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using SyneRia;

namespace ModelService.Component.MotorDriveSelection
{
    /// <summary>
    /// 選定機種のベースクラス
    /// </summary>
    [KnownType(typeof(MotorSelector))]
    [KnownType(typeof(DriveSelector))]
    [DataContract(Namespace = "")]
    public abstract class ModelSelectorAbs : SerializableObservableObject, ISerializeDataEquatable
    {
        /// <summary>
        /// Both fields are written only through Set so that listeners are notified;
        /// SelectionManagerAbs listens for the IsChecked notification.
        /// </summary>
        bool _isChecked;         // 選択フラグ
        bool _isVisible;

        /// <summary>
        /// サーボモーター・インバータドライブを機種が有効かどうか
        /// </summary>
        public abstract bool IsEnable { get; }

        // コンストラクタ
        protected ModelSelectorAbs(string seriesName) => SeriesName = seriesName;

        #region 性質

        /// <summary>
        /// 系列名
        /// </summary>
        [DataMember(Order = 1)]
        public string SeriesName { get; protected set; }

        /// <summary>
        /// 選択フラグ
        /// </summary>
        [DataMember(Order = 2)]
        public bool IsChecked
        {
            get { return _isChecked; }
            // Setting this through the UI triggers SelectionManagerAbs.OnModelSelectorChanged,
            // which recomputes manual selection and starts a calculation unless the manager is in
            // EditMode.
            set { Set(ref _isChecked, value); }
        }

        /// <summary>
        /// 機種が選択不可な場合falseに変更する
        /// ManualSelectionにて選択された機種が絞込みの結果選択不可となる場合があるので
        /// IsCheckedではなくIsVisibleを使う
        /// </summary>
        public bool IsVisible
        {
            get { return _isVisible; }
            // Not a data member, so it is not serialized; SelectionManagerAbs.ChangeVisibility
            // sets it again whenever the manager initializes or executes.
            set { Set(ref _isVisible, value); }
        }
        #endregion

        /// <summary>
        /// Two selectors match only when the other object is a ModelSelectorAbs with the same
        /// IsChecked flag; SeriesName is not compared, and null or any other type gives false.
        /// </summary>
        public bool EqualSerializeData(object value)
        {
            if (!(value is ModelSelectorAbs model)) return false;

            return IsChecked == model.IsChecked;
        }

    }

    /// <summary>
    /// 選定されたモータ情報を保持するモデル
    /// </summary>
    [DataContract(Namespace = "")]
    public class MotorSelector : ModelSelectorAbs
    {
        IEnumerable<IMotorSeriesInfo> _validMotors;

        /// <summary>
        /// The base series name is the product's Name, the same key Update later uses to find this
        /// selector's valid motors.
        /// </summary>
        public MotorSelector(IMotorProductInfo motorSeriesInfos) : base(motorSeriesInfos.Name) =>
            Product = motorSeriesInfos;

        /// <summary>
        /// モータ機種情報
        /// </summary>
        public IMotorProductInfo Product { get; }
        /// <summary>
        /// True only when the last assigned list has at least one entry and every entry has
        /// HasMotor set; an empty list gives false.
        /// </summary>
        public override bool IsEnable => _validMotors.Any() && _validMotors.All(m => m.HasMotor);

        /// <summary>
        /// 選択可能なモータ
        /// </summary>
        public IEnumerable<IMotorSeriesInfo> ValidMotors
        {
            get { return _validMotors; }
            set
            {
                _validMotors = value;
                // IsEnable is computed from this list, so the setter must raise its change itself
                // or a bound view would keep showing the old enabled state.
                RaisePropertyChanged("IsEnable");
            }
        }

        /// <summary>
        /// 選定した結果に基づいて非表示にするインスタンスを更新する
        /// </summary>
        /// <param name="selectors">非表示にするインスタンス</param>
        /// <param name="filteringResults">選定結果</param>
        public static void Update(IEnumerable<MotorSelector> selectors, IEnumerable<FilteringMotorResult> filteringResults)
        {
            foreach (var selector in selectors)
            {
                // Each selector gets whatever FilteringMotorResult.GetValidMotors returns for its
                // product name, so every selector is reassigned on each call.
                selector.ValidMotors = FilteringMotorResult.GetValidMotors(filteringResults, selector.Product.Name);
            }
        }
    }

    /// <summary>
    /// 選定されたドライブ情報を保持するクラス
    /// </summary>
    [DataContract]
    public class DriveSelector : ModelSelectorAbs
    {
        IEnumerable<IDriveSeriesInfo> _validDrivess;

        /// <summary>
        /// Unlike MotorSelector, the base series name here is the product's Series, which is also
        /// the key Update uses for drives.
        /// </summary>
        public DriveSelector(IDriveProductInfo driveSeriesCollection) : base(driveSeriesCollection.Series) =>
            Product = driveSeriesCollection;

        /// <summary>
        /// Same rule as for motors: an empty list gives false, otherwise every entry must have
        /// HasDrive set.
        /// </summary>
        public override bool IsEnable => _validDrivess.Any() && _validDrivess.All(m => m.HasDrive);

        /// <summary>
        /// ドライブ機種情報
        /// </summary>
        public IDriveProductInfo Product { get; }

        /// <summary>
        /// 選択可能なドライブ
        /// </summary>
        public IEnumerable<IDriveSeriesInfo> ValidDrives
        {
            get { return _validDrivess; }
            set
            {
                _validDrivess = value;
                RaisePropertyChanged("IsEnable");
            }
        }

        /// <summary>
        /// 選定した結果に基づいて非表示にするインスタンスを更新する
        /// </summary>
        /// <param name="selectors">非表示にするインスタンス</param>
        /// <param name="filteringResults">選定結果</param>
        public static void Update(IEnumerable<DriveSelector> selectors,
            IEnumerable<FilteringDriveResult> filteringResults)
        {
            foreach (var selector in selectors)
            {
                // Drives are matched to each selector by Product.Series rather than by a name.
                selector.ValidDrives = FilteringDriveResult.GetValidDrives(filteringResults, selector.Product.Series);
            }
        }
    }
}
