/*
 * Holds a winder, unwinder or bobbin load mechanism by adding a serialized WinderType to the base
 * mechanism and exposing the Dmin, Dmax and hMatl elements by symbol. Motor sizing and
 * calc-history runs go to WinderUnwinder, with a flag that is true only for WinderType.Winder.
 * Error checks judge the two diameters as a pair. RegisterEvent and UnregisterEvent, called in
 * pairs, attach and detach handlers that recompute the lower bound of Dmax's single validation
 * when Dmin's value or Dmax's unit changes.
 */
using Calculation;
using Calculation.Data;
using Calculation.History;
using Calculation.LoadMechanism;
using Calculation.Scripting;
using GalaSoft.MvvmLight;
using ModelService.Component.Project;
using ModelService.Component.Unit;
using SyneRia;
using SyneRia.Core;
using SyneRia.Extensions;
using SyneRia.Extensions.Object;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;

namespace ModelService.Component.Mechanism {

	/// <summary>
	/// 巻取・巻出・ボビン機構情報格納クラス
	/// </summary>
	[DataContract(Namespace = "")]
	public class WinderLoadMechanism : LoadMechanism, INotifyPropertyChanged {

		#region シリアライズ復元用
		/// <summary>
		/// 機構のタイプ
		/// </summary>
		[DataMember(Order = 1, Name = "WinderType")]
		private WinderType _winderType;
		#endregion

		#region イベント
		/// <summary>
		/// プロパティ値が変更されたときに発生します。
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
		#endregion

		#region シリアライズ無しコンストラクタ
		/// <summary>
		/// 巻取・巻出・ボビン機構インスタンスを初期化します。
		/// </summary>
		/// <param name="name">機構の一般名</param>
		/// <param name="orderNum">表示順</param>
		/// <param name="imgPath">プレビュー画像のパス</param>
		/// <param name="loadMechType">負荷品種</param>
		/// <param name="elementGrp">分類、選定ステップごとの計算式情報保つディクショナリのリスト</param>
		/// <param name="isDecreasingTrq">負荷トルク漸減機構であるかどうか</param>
		/// <param name="waveSpecificationInfos">波形仕様情報を保持するリスト</param>
		/// <param name="inclinationType">勾配区分</param>
		/// <param name="winderType">機構のタイプ</param>
		public WinderLoadMechanism(string name, int orderNum, string imgPath, LoadMechanismType loadMechType, IEnumerable<ElementGroup> elementGrp, bool isDecreasingTrq, Dictionary<SpecificationType, SpecificationInfo> waveSpecificationInfos, InclinationType inclinationType, WinderType winderType)
			: base(name, orderNum, imgPath, loadMechType, elementGrp, isDecreasingTrq, waveSpecificationInfos, inclinationType) {

			WinderType = winderType;
		}

		#endregion

		//1.2.2.4 シリアライズ対策
		/// <summary>
		/// 巻取・巻出・ボビン機構インスタンスを初期化します。
		/// </summary>
		/// <param name="name">機構の一般名</param>
		/// <param name="elementGrp">要素リスト</param>
		public WinderLoadMechanism(string name, IEnumerable<ElementGroup> elementGrp) : base(name, elementGrp) {
		}

		#region プロパティ
		/// <summary>
		/// 機構のタイプ
		/// </summary>
		public WinderType WinderType {
			get {
				return _winderType;
			}
			set {
				_winderType = value;
				// The event is raised on every assignment, even when the value is unchanged.
				this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(WinderType)));

			}
		}

		/// <summary>
		/// 列挙型WinderTypeのEnumName
		/// </summary>
		public string WinderTypeName => this.WinderType.GetEnumName();

		/// <summary>
		/// 最小巻径 Dmin
		/// </summary>
		public Element MinWindingDiameter {
			// Each access looks the element up again by its symbol through the base indexer.
			get { return this["Dmin"]; } //symbol
		}

		/// <summary>
		/// 最大巻径 Dmax
		/// </summary>
		public Element MaxWindingDiameter {
			get { return this["Dmax"]; } //symbol
		}

		/// <summary>
		/// 素材の厚さ hMatl
		/// </summary>
		public Element ThicknessOfMaterial {
			get { return this["hMatl"]; } //symbol
		}

		/// <summary>
		/// エラーの有無
		/// </summary>
		public override bool HasError {
			get {
				if (HasRelationalElementError) return true;

				// Dmin and Dmax are left out because HasRelationalElementError judges them
				// together, and every other target element is checked on its own.
				return TargetElements.Where(el => el.Symbol != MinWindingDiameter.Symbol).Where(el => el.Symbol != MaxWindingDiameter.Symbol).Any(elm => elm.HasError);

			}
		}

		public override bool HasRelationalElementError {
			get {

				// The checks run in order, and the first that fails returns true: an invalid Dmin,
				// a missing Dmax display value, a Dmax out of range, then a Dmax too close to
				// Dmin.
				if (MinWindingDiameter.HasError) return true;

				if (!TryGetDisplayValue(MaxWindingDiameter).HasValue) return true;

				var maxWindingDiameterValue = TryGetDisplayValue(MaxWindingDiameter).GetOr(() => decimal.MinusOne);
				// new decimal(1, 0, 0, false, 3) is 1 scaled by 10^-3, that is 0.001. The upper
				// bound comes from Dmax's single validation, and Single() throws unless there is
				// exactly one.
				if (maxWindingDiameterValue < new decimal(1, 0, 0, false, 3) || maxWindingDiameterValue > MaxWindingDiameter.ValidationProvider.Validations.Single().MaxValue) return true;

				// Example: with unverified values of 0.050 for Dmin and 0.0505 for Dmax, 0.050 +
				// 0.001 = 0.051 exceeds 0.0505, so an error is reported, while a Dmax of 0.051
				// passes.
				if ((GetUnverifiedValue(MinWindingDiameter) + new decimal(1, 0, 0, false, 3)) > GetUnverifiedValue(MaxWindingDiameter)) return true;

				return false;
			}
		}
		#endregion

		#region プライベートプロパティ

		/// <summary>
		/// 巻取側であるかどうか
		/// </summary>
		private bool IsWinder => this.WinderType == WinderType.Winder;

		#endregion

		#region パブリック メソッド

		/// <summary>
		/// 回転数毎の送り量を計算します。
		/// </summary>
		/// <param name="args">移動方向を保つ引数</param>
		/// <returns>計算で求められた回転数毎の送り量</returns>
		public override decimal CalculateDistancePerRev(ScriptGlobalsForDistancePerRev args) {
			return WinderUnwinder.CalcDistancePerRev(args);
		}

		/// <summary>
		/// モータサイズ選定の計算をします。
		/// </summary>
		/// <param name="mech">計算に必要な設定情報</param>
		/// <param name="motion">軸の運転条件</param>
		/// <returns>計算結果</returns>
		public override ScriptResult<decimal, DecimalAdapter, DecimalArray, DecimalArrayAdapter> CalculateForMotorSizing(HistoricalArray mech, Segments motion) {
			// Passes a null history and the decimal types. IsWinder is false for every WinderType
			// other than Winder.
			return WinderUnwinder.CalcForMotorSizing<decimal, DecimalAdapter, DecimalArray, DecimalArrayAdapter>(mech, motion, null, IsWinder);
		}

		/// <summary>
		/// 計算履歴の計算をします。
		/// </summary>
		/// <param name="mech">計算に必要な設定情報</param>
		/// <param name="motion">軸の運転条件</param>
		/// <param name="history">計算履歴</param>
		/// <returns>計算結果</returns>
		public override ScriptResult<HistoricalValue, HistoricalValueAdapter, HistoricalArray, HistoricalArrayAdapter> CalculateForCalcHistory(HistoricalArray mech, Segments motion, CalcHistory history) {
			// Same call as CalculateForMotorSizing, switched to the historical value and array
			// types and given the history instead of null.
			return WinderUnwinder.CalcForMotorSizing<HistoricalValue, HistoricalValueAdapter, HistoricalArray, HistoricalArrayAdapter>(mech, motion, history, IsWinder);
		}

		#region シリアライズ対応
		public override void UpdateValue(LoadMechanism other) {
			// UpdateMaxWindingDiameterValidation is handed to the base copy as its element
			// callback, so Dmax takes the other mechanism's lower bound but keeps this one's upper
			// bound and unit.
			UpdateElementValue(other, UpdateMaxWindingDiameterValidation);

			// WinderType is copied only when the source is also a WinderLoadMechanism, and
			// otherwise it keeps its current value.
			if (other is WinderLoadMechanism winder) this.WinderType = winder.WinderType;
		}

		/// <summary>
		/// 最小巻径変更時に行う処理
		/// </summary>
		private void OnMinWindingDiameterValueChanged(object sender, PropertyChangedEventArgs e) {
			// A HasError change is acted on only when the error is now set, which makes Dmax's
			// lower bound fall back to 0.001.
			if (e.PropertyName == nameof(ValueProvider.StandardValue) || e.PropertyName == nameof(Element.HasError)) {
				if (e.PropertyName == nameof(Element.HasError)) {
					if ((sender as ValueProvider).HasError == false) return;
				}
				UpdateMaxWindingDiameterValidationAndValidate();
			}
		}

		/// <summary>
		/// 最大巻径の表示単位変更時に行う処理
		/// </summary>
		private void OnMaxWindingDiameterUnitChanged(object sender, PropertyChangedEventArgs e) {
			// The lower bound is built with Dmax's ConvertFromStandardValue and display scale, so
			// it is rebuilt whenever Dmax's selected unit changes.
			if (e.PropertyName == nameof(UnitTypeProvider.SelectedUnitWithOption)) {
				UpdateMaxWindingDiameterValidationAndValidate();
			}
		}

		/// <summary>
		/// 最大巻径のバリデーション情報の下限値更新し再検証する
		/// </summary>
		private void UpdateMaxWindingDiameterValidationAndValidate() {

			//最大巻径の下限値算出
			var minValue = new decimal(1, 0, 0, false, 3);
			// With an invalid Dmin, the bound stays at 0.001 instead of depending on a bad value.
			if (MinWindingDiameter.HasError == false) {
				minValue = MaxWindingDiameter.ConvertFromStandardValue(MinWindingDiameter.StandardValue + new decimal(1, 0, 0, false, 3));// 1mm
				// Rounding up keeps the bound from falling below Dmin + 0.001 after conversion;
				// for example, 50.9993 at a display scale of 2 becomes 51.00.
				minValue = minValue.Round(SyneRia.Extensions.DecimalExtensions.RoundType.RoundUp, MaxWindingDiameter.ValueProvider.DisplayDecimalScale);
			}
			// Only the lower bound changes, and the upper bound and unit of the existing single
			// validation are carried over.
			var current = MaxWindingDiameter.ValidationProvider.Validations.Single();
			var maxValue = current.MaxValue;
			var unit = current.Unit;

			//最大巻径のValidationInfo作成
			ElementValidationInfo before = current;
			var after = new ElementValidationInfo(minValue, maxValue, unit);
			MaxWindingDiameter.UpdateValidationInfoAndValidate(before, after);
		}

		/// <summary>
		/// 分かりやすさ用
		/// 最小巻径部分のValidation情報のみカレント軸から取得してそのほか走査対象機構の情報は維持するパターン
		/// </summary>
		private void UpdateMaxWindingDiameterValidation(Element other) {
			if (other.Symbol.ToString() == "Dmax") {
				var maxValue = MaxWindingDiameter.ValidationProvider.Validations.Single().MaxValue;
				var unit = MaxWindingDiameter.ValidationProvider.Validations.Single().Unit;

				ElementValidationInfo before = MaxWindingDiameter.ValidationProvider.Validations.Single();
				// The lower bound comes from the other element's validation, and the upper bound
				// and unit come from this mechanism's Dmax.
				var after = new ElementValidationInfo(other.ValidationProvider.Validations.Single().MinValue, maxValue, unit);


				MaxWindingDiameter.ValidationProvider.UpdateValidationInfo(before, after);
			}
		}

		/// <summary>
		/// イベント登録
		/// </summary>
		public override void RegisterEvent() {
			// Calling this twice without UnregisterEvent attaches each handler twice, so every
			// change would run the recomputation twice.
			MinWindingDiameter.ValueProvider.PropertyChanged += OnMinWindingDiameterValueChanged;
			MaxWindingDiameter.UnitTypeProvider.PropertyChanged += OnMaxWindingDiameterUnitChanged;
		}

		/// <summary>
		/// イベント解除
		/// </summary>
		public override void UnregisterEvent() {
			MaxWindingDiameter.UnitTypeProvider.PropertyChanged -= OnMaxWindingDiameterUnitChanged;
			MinWindingDiameter.ValueProvider.PropertyChanged -= OnMinWindingDiameterValueChanged;
		}

		public override bool EqualSerializeData(object value) {
			WinderLoadMechanism src = value as WinderLoadMechanism;
			// A null or non-winder value gives false before the base comparison runs, and equal
			// base data also needs an equal WinderType.
			bool ret = src != null
				&& base.EqualSerializeData(value)
				&& this.WinderType == src.WinderType;
			return ret;
		}
		#endregion
		#endregion

	}
}
