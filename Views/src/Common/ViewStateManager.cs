/*
 * Holds one state object per screen and is serialized as a data contract, with each screen's state
 * stored under a fixed element name. The private fields are what the serializer writes and reads.
 * Each public property creates a fresh state the first time its field is still null, so callers
 * never get null, even when the serializer left a field unset. Reset hands down to each screen's
 * own Reset and leaves MainFrameView alone.
 */
using System.Runtime.Serialization;
using Views.Catalog.View;
using Views.DriveSelection.View;
using Views.InputSupport.View;
using Views.MainFrame.View;
using Views.MotorSelection.View;
using Views.Print.View;
using Views.Result.View;
using Views.Result.View.ResultDetail;
using Views.Transmission.View;

namespace Views.Common
{
    /// <summary>
    /// 画面の状態を一括で保持するクラスです。
    /// App reads it from ViewStateManager.xml on first use and writes it back at exit. A state
    /// missing from the file (or a new file) starts from its initial values.
    /// </summary>
    [DataContract(Namespace = "")]
    public sealed class ViewStateManager
    {
        /// <summary>
        /// Name pins the XML element name to the screen rather than to the field, so renaming a
        /// field keeps existing files readable, and Order fixes the element order.
        /// DataContractSerializer runs no field initializers, so a member missing from the file
        /// stays null until its property is read.
        /// </summary>
        [DataMember(Order = 1, Name = "MainFrameView")]
        private MainFrameViewState _mainFrameView;

        [DataMember(Order = 2, Name = "CatalogView")]
        private CatalogViewState _catalogView;

        [DataMember(Order = 3, Name = "TransmissionView")]
        private TransmissionViewState _transmissionView;

        [DataMember(Order = 4, Name = "MotorSelectionView")]
        private MotorSelectionViewState _motorSelectionView;

        [DataMember(Order = 5, Name = "DriveSelectionView")]
        private DriveSelectionViewState _driveSelectionView;

        [DataMember(Order = 6, Name = "InputSupportView")]
        private InputSupportViewState _inputSupportView;

        [DataMember(Order = 7, Name = "ResultDetailView")]
        private ResultDetailViewState _resultDetailView;

        [DataMember(Order = 8, Name = "GroupResultDetailView")]
        private GroupResultDetailViewState _groupResultDetailView;

        [DataMember(Order = 9, Name = "HierarchicalCalculationProcessView")]
        private HierarchicalCalculationProcessViewState _hierarchicalCalculationProcessView;

        /// <summary>
        /// This is the last member, with Order 10. Adding a screen takes three steps: a field here
        /// with the next Order, a lazy property below, and, if the screen should reset, a call in
        /// Reset.
        /// </summary>
        [DataMember(Order = 10, Name = "PrintReportView")]
        private PrintReportViewState _printReportView;

        /// <summary>メイン画面の状態</summary>
        public MainFrameViewState MainFrameView => _mainFrameView ?? (_mainFrameView = new MainFrameViewState());

        /// <summary>カタログ画面の状態</summary>
        public CatalogViewState CatalogView => _catalogView ?? (_catalogView = new CatalogViewState());

        /// <summary>伝達要素画面の状態</summary>
        public TransmissionViewState TransmissionView => _transmissionView ?? (_transmissionView = new TransmissionViewState());

        /// <summary>モーター選択画面の状態</summary>
        public MotorSelectionViewState MotorSelectionView => _motorSelectionView ?? (_motorSelectionView = new MotorSelectionViewState());

        /// <summary>駆動機器選択画面の状態</summary>
        public DriveSelectionViewState DriveSelectionView => _driveSelectionView ?? (_driveSelectionView = new DriveSelectionViewState());

        /// <summary>入力支援画面の状態</summary>
        public InputSupportViewState InputSupportView => _inputSupportView ?? (_inputSupportView = new InputSupportViewState());

        /// <summary>計算結果詳細画面の状態</summary>
        public ResultDetailViewState ResultDetailView => _resultDetailView ?? (_resultDetailView = new ResultDetailViewState());

        /// <summary>グループ計算結果詳細画面の状態</summary>
        public GroupResultDetailViewState GroupResultDetailView => _groupResultDetailView ?? (_groupResultDetailView = new GroupResultDetailViewState());

        /// <summary>階層計算過程画面の状態</summary>
        public HierarchicalCalculationProcessViewState HierarchicalCalculationProcessView => _hierarchicalCalculationProcessView ?? (_hierarchicalCalculationProcessView = new HierarchicalCalculationProcessViewState());

        /// <summary>印刷画面の状態</summary>
        public PrintReportViewState PrintReportView => _printReportView ?? (_printReportView = new PrintReportViewState());

        /// <summary>
        /// すべての画面の状態を初期値に戻します。
        /// The main frame's tree visibility follows the open project and is left as it is.
        /// </summary>
        public void Reset()
        {
            // Reading each property here first creates any state that was never loaded, so Reset
            // never meets null. The calls touch separate objects, so their order does not matter.
            CatalogView.Reset();
            TransmissionView.Reset();
            MotorSelectionView.Reset();
            DriveSelectionView.Reset();
            InputSupportView.Reset();
            ResultDetailView.Reset();
            GroupResultDetailView.Reset();
            HierarchicalCalculationProcessView.Reset();
            PrintReportView.Reset();
        }
    }
}
