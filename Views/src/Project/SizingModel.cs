/*
 * Groups the seven sub view models of one axis: mechanism, transmission, motion pattern, motor,
 * drive, result list and result detail. The constructor takes each one from the supplied model
 * data, or creates a new one, and initializes them against a shared axis setting in a fixed order.
 * Later members read those view models to derive print flags and completeness, and to build a
 * CalculationSource. Events are registered in one order and unregistered in the reverse order.
 * IsModify compares the view models with those of another SizingModel.
 */
using ModelService;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using SyneRia.Core;
using SyneRia.Extensions;
using SyneRia.CustomAttribute;
using ModelService.Calculation;
using Views.Common;
using System.Windows.Media.Media3D;
using System.Runtime.Serialization;
using ModelService.Component;
using ModelService.Component.SecretFunction;
using ModelService.Component.Project;
using Views.Mechanism.ViewModel;
using Views.Transmission.ViewModel;
using Views.Result.ViewModel;
using Views.DriveSelection.ViewModel;
using Views.MotorSelection.ViewModel;
using Views.Motion.ViewModel;

namespace Views.Project
{
	/// <summary>
	/// サイジングビューモデルクラス
	/// </summary>
	[DataContract]
	public class SizingModel : SizingModelAbs
	{
		/// <summary>
		/// Serialized through the private field, while the property setter stamps display values
		/// onto the instance.
		/// </summary>
		[DataMember]
		private MechanismViewModel _mechanismViewModel;
		/// <summary>機構型式情報の検索対象を取得する</summary>
		/// <remarks>Accessorを持たない。</remarks>
		[CollectionTargetProperty]
		public MechanismViewModel MechanismViewModel
		{
			get { return _mechanismViewModel; }

			private set
			{
				// The fixed DisplayString and ImageData are assigned every time the setter runs,
				// so they overwrite whatever a loaded view model held. GetViewModel never returns
				// null, so value is always set.
				value.DisplayString = "LoadMechanism";
				value.ImageData = "Mechanism";
				_mechanismViewModel = value;
			}
		}

		[DataMember]
		private TransmissionViewModel _transmissionViewModel;
		/// <summary>伝達要素構成情報の検索対象を取得する</summary>
		/// <remarks>Accessorを持たない。</remarks>
		[CollectionTargetProperty]
		public TransmissionViewModel TransmissionViewModel
		{
			get { return _transmissionViewModel; }

			private set
			{
				value.DisplayString = "Transmission";
				value.ImageData = "Transmission";
				_transmissionViewModel = value;
			}
		}

		[DataMember]
		private MotionPatternViewModel _motionPatternViewModel;
		/// <summary>運転パターンの検索対象を取得する</summary>
		/// <remarks>Accessorを持たない。</remarks>
		[CollectionTargetProperty]
		public MotionPatternViewModel MotionPatternViewModel
		{
			get { return _motionPatternViewModel; }

			private set
			{
				value.DisplayString = "MotionPattern";
				value.ImageData = "MotionPattern";
				_motionPatternViewModel = value;
			}
		}

		[DataMember]
		private MotorSelectionViewModel _motorSelectionViewModel;
		/// <summary>選定モータの検索対象を取得する</summary>
		/// <remarks>Accessorを持たない。</remarks>
		[CollectionTargetProperty]
		public MotorSelectionViewModel MotorSelectionViewModel
		{
			get { return _motorSelectionViewModel; }

			private set
			{
				value.DisplayString = "MotorSelectionSetting";
				value.ImageData = "MotorSelection";
				_motorSelectionViewModel = value;
			}
		}

		[DataMember]
		private DriveSelectionViewModel _driveSelectionViewModel;
		/// <summary>選定ドライブの検索対象を取得する</summary>
		/// <remarks>Accessorを持たない。</remarks>
		[CollectionTargetProperty]
		public DriveSelectionViewModel DriveSelectionViewModel
		{
			get { return _driveSelectionViewModel; }

			private set
			{
				value.DisplayString = "DriveSelectionSetting";
				value.ImageData = "DriveSelection";
				_driveSelectionViewModel = value;
			}
		}

		[DataMember]
		private ResultListViewModel _resultListViewModel;
		/// <summary>選定結果一覧の検索対象を取得する</summary>
		/// <remarks>Accessorを持たない。</remarks>
		[CollectionTargetProperty]
		public ResultListViewModel ResultListViewModel
		{
			get { return _resultListViewModel; }

			// Unlike the other five view models, the result list and result detail get no
			// DisplayString or ImageData stamp.
			private set { _resultListViewModel = value; }
		}

		[DataMember]
		private ResultDetailViewModel _resultDetailViewModel;
		/// <summary>選定結果詳細の検索対象を取得する</summary>
		/// <remarks>Accessorを持たない。</remarks>
		[CollectionTargetProperty]
		public ResultDetailViewModel ResultDetailViewModel
		{
			get { return _resultDetailViewModel; }

			private set { _resultDetailViewModel = value; }
		}

		/// <summary>軸情報を保持する</summary>
		private MAxisSetting AxisSetting { get; }
		
		/// <summary>互換性バージョンを取得する</summary>
		public override AppVersion CompatibleVersion => new[]
		{
			 MechanismViewModel.ComaptibleVersion
			 , TransmissionViewModel.CompatibleVersion
			 , MotionPatternViewModel.CompatibleVersion
			 , MotorSelectionViewModel.CompatibleVersion
			 , ResultListViewModel.CompatibleVersion
		}.Max();

		#region 帳票用の値判定

		/// <summary>
		/// 軸名を印字するか。
		/// </summary>
		/// <remarks>設定がされない場合は行を詰めて印刷する。</remarks>
		/// <returns>
		/// </returns>
		public bool ShouldPrintAxisName => AxisSetting.GroupCategory.Type != MultiAxisType.None;

		/// <summary>
		/// モータ名を印字するか。
		/// </summary>
		/// <remarks>設定がされない場合は行を詰めて印刷する。</remarks>
		/// <returns>
		/// </returns>
		public static bool ShouldPrintMotorName => true;

		/// <summary>
		/// アブソリュート注釈情報を印字するか
		/// </summary>
		/// <remarks>設定がされない場合は行を詰めて印刷する。</remarks>
		public bool ShouldPrintModularLinearAnnotation => !string.IsNullOrEmpty(ResultDetailViewModel.FrontModule);

		/// <summary>
		/// 前面モジュール品名を印字するか
		/// </summary>
		/// <remarks>設定がされない場合は行を詰めて印刷する。</remarks>
		public bool ShouldPrintFrontModuleName => !string.IsNullOrEmpty(ResultDetailViewModel.FrontModule);

		/// <summary>
		/// 中継モジュール品名を印字するか
		/// </summary>
		/// <remarks>設定がされない場合は行を詰めて印刷する。</remarks>
		public bool ShouldPrintRelayModuleName => !string.IsNullOrEmpty(ResultDetailViewModel.RelayModule);

		/// <summary>
		/// ドライブ名を印字するか
		/// </summary>
		/// <remarks>設定がされない場合は行を詰めて印刷する。</remarks>
		public bool ShouldPrintDriveName => !AxisSetting.GroupCategory.IsMultiAxisDrive;

		/// <summary>
		/// コンバータユニット名を印字するか
		/// </summary>
		/// <remarks>設定がされない場合は行を詰めて印刷する。</remarks>
		public bool ShouldPrintConverterUnitName => AxisSetting.NeedsSelectRegenerativeOption;

		/// <summary>
		/// 回生オプション品名を印字するか
		/// </summary>
		/// <remarks>設定がされない場合は行を詰めて印刷する。</remarks>
		public bool ShouldPrintRegenertiveOptionName => AxisSetting.NeedsSelectRegenerativeOption || AxisSetting.GroupCategory.IsSimpleConverter;

		#endregion

		/// <summary>
		/// 当ビューモデルインスタンスを生成する
		/// </summary>
		/// <param name="modelData">編集対象</param>
		/// <param name="msg">更新通知クラス</param>
		/// <param name="axisSetting">軸情報</param>
		/// <param name="temporarySecretCodes">プロジェクト上で一時的に使用可能とする機能コードのコレクション</param>
		/// <param name="cancellationTarget">ベーススタンダードの軸を流用しようとしたとき、キャンセル対象となる、選定結果から除外すべき品名のコレクション。</param>
		public SizingModel(
			IEnumerable<SubViewModelBase> modelData,
			IMessenger msg,
			MAxisSetting axisSetting,
			IEnumerable<Code> temporarySecretCodes = null,
			IEnumerable<string> cancellationTarget = null )
		{
			 // Assigned first because the Initialize calls below and the print flags all read
			 // AxisSetting.
			 AxisSetting = axisSetting;

			 // Each call takes the instance of exactly that type from modelData, or creates a
			 // fresh one.
			 MechanismViewModel = GetViewModel<MechanismViewModel>(modelData);
			 TransmissionViewModel = GetViewModel<TransmissionViewModel>(modelData);
			MotionPatternViewModel = GetViewModel<MotionPatternViewModel>(modelData);
			 MotorSelectionViewModel = GetViewModel<MotorSelectionViewModel>(modelData);
			 DriveSelectionViewModel = GetViewModel<DriveSelectionViewModel>(modelData);
			   ResultListViewModel = GetViewModel<ResultListViewModel>(modelData);
			ResultDetailViewModel = GetViewModel<ResultDetailViewModel>(modelData);

			  // Combines the function codes the user has enabled with any temporary codes; for
			  // example, two enabled codes and one temporary code give three. Concat keeps
			  // duplicates. Motor and drive selection both receive the combined array.
			  var codes = UserSettingInfo.ValidFuncList.ValidFuncName.Select(vf => vf.SecretFunctionCode).ToArray();

			if (!temporarySecretCodes.IsNullOrEmpty())
				codes = codes.Concat(temporarySecretCodes).ToArray();

			// Mechanism and transmission must be initialized first, because the distance per
			// revolution depends on the selected load mechanism and the transmission manager, and
			// that value then feeds the motion pattern.
			MechanismViewModel.Initialize(AxisSetting);
			TransmissionViewModel.Initialize(AxisSetting);

			var dpr = SingleAxisCalculation.CalcDistancePerRev(this.MechanismViewModel.SelectedLoadMechanism, this.TransmissionViewModel.TransmissionManager);

			MotionPatternViewModel.Initialize(AxisSetting, this.MechanismViewModel.SelectedLoadMechanism, dpr);
			// The getter reads the speed unit each time it is called, so later unit changes are
			// seen. The closure captures this model, so AxisSetting keeps a reference to it.
			AxisSetting.SpeedUnitGetter = () => MotionPatternViewModel.MotionPattern.MotionUnitManager.SelectedSpeedUnit;

			 MotorSelectionViewModel.Initialize(AxisSetting, codes);
			 DriveSelectionViewModel.Initialize(AxisSetting, codes);
			// The result list is given the detail view model and the names to cancel. The detail
			// is given the selected load mechanism.
			ResultListViewModel.Initialize(AxisSetting, ResultDetailViewModel, cancellationTarget);
			ResultDetailViewModel.Initialize(AxisSetting, this.MechanismViewModel.SelectedLoadMechanism);

			// Runs last, setting the messenger on every SubViewModelBase property.
			SetMessengerInstance(msg);
		}

		#region 共通動作

		/// <summary>
		/// 設定が完了しているか。
		/// </summary>
		/// <returns>
		/// </returns>
		public bool IsSettingComplete => MechanismViewModel.IsSettingComplete
													&& TransmissionViewModel.IsSettingComplete
													&& MotionPatternViewModel.IsSettingComplete;

		/// <summary>
		/// 選定計算情報に変換する。
		/// </summary>
		/// <returns>
		/// 失敗：理由, 成功：変換した選定計算情報
		/// </returns>
		public Either<CalculationStatus, CalculationSource> ToCalculationSource(bool needsRegeneOption = false) 
		{
			// Returns IncompleteSetting if mechanism, transmission or motion pattern settings are
			// incomplete. Otherwise it returns TooManyMotionPattern if the motion pattern cannot
			// be calculated. Only when both checks pass does it build the source.
			var canCalc = this.CanCreateCalculationSource();

			return canCalc
				.SelectMany(
					can => CreateCalculationSource(needsRegeneOption),
					(can, src) => src);
		}

		private Either<CalculationStatus, bool> CanCreateCalculationSource()
		{
			if (!IsSettingComplete)
				return Either.Left<CalculationStatus, bool>(CalculationStatus.IncompleteSetting);

			if (!MotionPatternViewModel.MotionPattern.CanCalculation)
				return Either.Left<CalculationStatus, bool>(CalculationStatus.TooManyMotionPattern);
			
			return Either.Right<CalculationStatus, bool>(true);
		}

		private Either<CalculationStatus, CalculationSource> CreateCalculationSource(bool needsRegeneOption)
		{
			// Takes the current motor and drive selections and the result list as they are at call
			// time.
			return Either.Right<CalculationStatus, CalculationSource>(
				new CalculationSource(
					this.MechanismViewModel.SelectedLoadMechanism,
					this.TransmissionViewModel.TransmissionManager,
					this.MotionPatternViewModel.MotionPattern,
					this.DriveSelectionViewModel.SelectionManager.SelectedResult,
					this.MotorSelectionViewModel.SelectionManager.SelectedResult,
					ResultListViewModel.ResultList,
					needsRegeneOption)
				);
		}

		/// <summary>
		/// 指定された<see cref="SelectionStep"/>のビューモデルを取得する。
		/// </summary>
		/// <param name="step">対象</param>
		/// <returns>
		/// </returns>
		public SubViewModelBase GetViewModel(SelectionStep step)
		{
			// Single throws when no view model, or more than one, has the given step.
			return this.ViewModelList.Single(vm => vm.SelectionStep == step);
		}

		/// <summary>
		/// データの更新を受け付けるイベントを登録する。
		/// </summary>
		public void RegisterEvent(System.Action<MotorizeCommonKeyAbs, bool> onResultUpdated)
		{
			   // Only the result detail receives the onResultUpdated callback.
			   this.MechanismViewModel.RegisterEvent();
			this.TransmissionViewModel.RegisterEvent();
			this.MotionPatternViewModel.RegisterEvent();
			 this.MotorSelectionViewModel.RegisterEvent();
			 this.DriveSelectionViewModel.RegisterEvent();
			  ResultListViewModel.RegisterEvent();
			ResultDetailViewModel.RegisterEvent(onResultUpdated);
		}

		/// <summary>
		/// データの更新を受け付けるイベントを解除する。
		/// </summary>
		public void UnregisterEvent()
		{
			// Runs in the reverse of the order used by RegisterEvent.
			ResultDetailViewModel.UnregisterEvent();
			  ResultListViewModel.UnregisterEvent();
			 DriveSelectionViewModel.UnregisterEvent();
			 MotorSelectionViewModel.UnregisterEvent();
			MotionPatternViewModel.UnregisterEvent();
			TransmissionViewModel.UnregisterEvent();
			   MechanismViewModel.UnregisterEvent();
		}

		#endregion
		#region 比較用プロパティ

		/// <summary>
		/// 最終保存情報との差異を表すための動作
		/// </summary>
		/// <param name="original">差異を算出する対象</param>
		/// <returns>true:変更が存在する</returns>
		public override bool IsModify(SizingModelAbs original)
		{
			// original must be a SizingModel, because the cast result is dereferenced directly.
			// The check stops at the first view model that reports a change, and the result detail
			// is not part of the comparison.
			var tim = original as SizingModel;

			return _mechanismViewModel.IsModify(tim._mechanismViewModel)
				|| _transmissionViewModel.IsModify(tim._transmissionViewModel)
				|| _motionPatternViewModel.IsModify(tim._motionPatternViewModel)
				|| _motorSelectionViewModel.IsModify(tim._motorSelectionViewModel)
				|| _driveSelectionViewModel.IsModify(tim._driveSelectionViewModel)
				|| _resultListViewModel.IsModify(tim._resultListViewModel);
		}

		#endregion
	}
}
