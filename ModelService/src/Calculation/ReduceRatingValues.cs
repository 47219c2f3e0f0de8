/*
 * Derives derating ratios for a motor and its drive from temperature, altitude and oil-seal
 * settings, and records why each ratio applied so that a reason message can be built.
 * ReduceRatingValues recomputes its Option ratio fields and its cause map in UpdateReduceRating,
 * which each constructor calls. The two public ratio properties combine those fields again on
 * every read. ReduceRatingCalculation looks a ratio up on a point table and gives zero outside the
 * table, and that zero is what marks a cause as SpecOver rather than Cause. ReduceRatingHelper
 * turns the cause map into a string made of the "@" prefix, a pattern name and cause names.
 */
using SyneRia.Core;
using System.Linq;
using System;
using SyneRia.Collections;
using ModelService.Component;
using ModelService.Component.MModel;
using ModelService.Component.Result;

namespace ModelService.Calculation
{
    /// <summary>
    /// 低減率の計算を行い、計算内容と低減理由を保持するクラスです。
    /// </summary>
    public class ReduceRatingValues
	{
		/// <summary>
		/// このオブジェクトが生成された時点の低減理由を保持するデータ構造を生成します。
		/// </summary>
        private MultiDictionary<ReduceRatingPattern,ReduceRatingCause> _reduceRatingCauses { get; } = new MultiDictionary<ReduceRatingPattern, ReduceRatingCause>();

		#region コンストラクタ
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="drive"></param>
        /// <param name="motor"></param>
        /// <param name="motorTemperature">モーター使用温度</param>
        /// <param name="motorAltitude">モーター使用高度</param>
        /// <param name="driveTemperature">アンプ使用温度</param>
        /// <param name="driveAltitude">アンプ使用高度</param>
        /// <param name="useOilSeal">オイルシールの要否</param>
        public ReduceRatingValues(IDriveInfo drive, IMotorInfo motor, int? motorTemperature, int? motorAltitude, int? driveTemperature, int? driveAltitude, bool useOilSeal)
		{
			// The casts require the concrete MotorInfoAbs and AmpInfo types, and any other
			// IMotorInfo or IDriveInfo implementation throws InvalidCastException here.
			var motorReduceRatingRatioInfo = ((MotorInfoAbs)motor).ReduceRatingRatioInfo.AsOption();
			var driveReduceRatingRatioInfo = ((AmpInfo)drive).ReduceRatingRatioInfo.AsOption();
			// Construction runs the full recalculation once, so ratios and causes are ready as
			// soon as the object exists, and a later UpdateReduceRating call replaces them.
			UpdateReduceRating(driveReduceRatingRatioInfo, motorReduceRatingRatioInfo, motorTemperature, motorAltitude, driveTemperature, driveAltitude, useOilSeal);
		}

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="drive"></param>
        /// <param name="driveTemperature">アンプ使用温度</param>
        /// <param name="driveAltitude">アンプ使用高度</param>
        public ReduceRatingValues(IDriveInfo drive, int? driveTemperature, int? driveAltitude)
		{
			var driveReduceRatingRatioInfo = ((AmpInfo)drive).ReduceRatingRatioInfo.AsOption();
			// This drive-only form never assigns the oil-seal, temperature or motor altitude
			// fields, so only the drive altitude ratio is computed.
			UpdateReduceRating(driveReduceRatingRatioInfo, driveTemperature, driveAltitude);
		}
		#endregion

		#region メンバー

		#region 前提値
		/// <summary>
		/// 推奨値。
		/// </summary>
		private const decimal RecommendedValue = decimal.Zero;

		/// <summary>
		/// 低減がない場合の比率です。
		/// </summary>
		private const decimal DefaultValue = decimal.One;
		#endregion

		/// <summary>
		/// 温度低減比率
		/// </summary>
		private Option<decimal> _temperatureRatio { get; set; }
		/// <summary>
		/// 標高低減比率
		/// </summary>
		private Option<decimal> _motorAltitudeRatio { get; set; }
		/// <summary>
		/// アンプ標高低減比率
		/// </summary>
		private Option<decimal> _driveAltitudeRatio { get; set; }
		/// <summary>
		/// オイルシール低減比率
		/// </summary>
		private Option<decimal> _oilSeal;
		/// <summary>
		/// 有効負荷低減比率を取得します。
		/// </summary>
		public Option<decimal> EffectiveLoadRateRatio
        {
			get{
				Func<decimal> defaultValue = () => DefaultValue;
				// Returns None when the combined ratio equals DefaultValue (1), so callers get a
				// value only when some derating applies. The altitude term passes the motor and
				// drive altitude ratios through MinOr with a fallback of 1, and the result is then
				// combined with the oil-seal and temperature ratios.
				return Option.If(Option.MultiOr(defaultValue, this._oilSeal, this._temperatureRatio, Option.MinOr(this._motorAltitudeRatio, this._driveAltitudeRatio, () => decimal.One)), d => d != DefaultValue);
			}
        }

		/// <summary>
		/// 回生負荷低減比率を取得します。
		/// </summary>
		public Option<decimal> RegenerativeLoadRateRatio => Option.If(Option.MultiOr(this._oilSeal, Option.MinOr(this._motorAltitudeRatio, this._driveAltitudeRatio, ()=> decimal.One), ()=> decimal.One), d => d != DefaultValue);
		#endregion

		#region パブリックメソッド
		/// <summary>
		/// 引数の値を用いて内部の再計算を行います。
		/// </summary>
		/// <param name="driveReduceRatingRatioInfo"></param>
		/// <param name="motorReduceRatingRatioInfo"></param>
		/// <param name="motorTemperature"></param>
		/// <param name="motorAltitude"></param>
		/// <param name="driveTemperature"></param>
		/// <param name="driveAltitude"></param>
		/// <param name="useOilSeal"></param>
		public void UpdateReduceRating(
			Option<ReduceRatingRatioInfoAbs> driveReduceRatingRatioInfo, 
			Option<ReduceRatingRatioInfoAbs> motorReduceRatingRatioInfo, 
			int? motorTemperature, 
			int? motorAltitude, 
			int? driveTemperature, 
			int? driveAltitude, 
			bool useOilSeal)
		{
			// The causes are cleared first so that the map reflects only this call's inputs,
			// because every branch below adds entries rather than replacing them.
			this._reduceRatingCauses.Clear();
			// The motor branch must run before the drive branch, because the drive altitude ratio
			// below reads the _motorAltitudeRatio set here.
			motorReduceRatingRatioInfo.Match(
				() =>
				{
					// Without motor data no motor-side ratio applies, and all three fields are
					// reset so that values from an earlier call do not remain.
					this._oilSeal = Option<decimal>.None;
					this._temperatureRatio = Option<decimal>.None;
					this._motorAltitudeRatio = Option<decimal>.None;
				},
				v =>
				{
					// The oil-seal ratio is taken only when the seal is used. If the table
					// provides it, OilSealMotor is recorded under Cause whatever its value.
					this._oilSeal = useOilSeal ? v.OilSeal : Option<decimal>.None;
					if (this._oilSeal.HasValue)
					{
						this._reduceRatingCauses.Add(ReduceRatingPattern.Cause, ReduceRatingCause.OilSealMotor);
					}

					// When the motor's conditions include OilSealAndTemperature, temperature
					// derating is skipped unless the oil seal is used. A null temperature is
					// evaluated as 0, and a ratio equal to 1 is filtered out and records no cause.
					this._temperatureRatio = v.ReduceRatingConditions.Any(c => c == ReduceRatingCondition.OilSealAndTemperature) && !useOilSeal
						?Option<decimal>.None
						:v.CalcTemperatureReduceRatingRatio(motorTemperature ?? 0).If(d => d != DefaultValue).Do(d =>
					{
						// A zero ratio comes from a temperature outside the point table and is
						// recorded as SpecOver. Any other ratio that is not 1 is recorded as
						// Cause.
						var pattern = d == decimal.Zero ? ReduceRatingPattern.SpecOver : ReduceRatingPattern.Cause;
						this._reduceRatingCauses.Add(pattern, ReduceRatingCause.Temperature);
					});
					// This follows the same rules as temperature: a null altitude counts as 0, a
					// ratio of 1 is dropped, and zero means SpecOver.
					this._motorAltitudeRatio = v.CalcAltitudeReduceRatingRatio(motorAltitude ?? 0).If(d => d != DefaultValue).Do(d =>
					{
						var pattern = d == decimal.Zero ? ReduceRatingPattern.SpecOver : ReduceRatingPattern.Cause;
						this._reduceRatingCauses.Add(pattern, ReduceRatingCause.Altitude);
					});
				}
			);
			driveReduceRatingRatioInfo.Match(() =>
			{
				// Without drive data the drive altitude ratio is reset to None, but any motor
				// altitude cause recorded above stays in the map.
				this._driveAltitudeRatio = Option<decimal>.None;
			},
			v =>
			{
				// The drive ratio combines the motor altitude ratio with the drive's own ratio
				// through MinOr, with 1 as the fallback, so the stored drive ratio already takes
				// the motor's altitude ratio into account.
				this._driveAltitudeRatio = Option.MinOr(this._motorAltitudeRatio, v.CalcAltitudeReduceRatingRatio(driveAltitude ?? 0),()=>DefaultValue)
				.If(d => d != DefaultValue).Do(d =>
				{
					var pattern = d == decimal.Zero ? ReduceRatingPattern.SpecOver : ReduceRatingPattern.Cause;
					// Altitude is added only if the motor branch did not already record it under
					// the same pattern, which keeps one cause from being listed twice. If the two
					// patterns differ, Altitude can appear under both SpecOver and Cause.
					if (!this._reduceRatingCauses.GetValues(pattern).Any(rv => rv == ReduceRatingCause.Altitude))
                    {
						this._reduceRatingCauses.Add(pattern, ReduceRatingCause.Altitude);
                    }
				});

			});
		}


		/// <summary>
		/// 引数の値を用いて内部の再計算を行います。<br/>
		/// このメソッドはアンプの低減値だけを求める時に使用します。
		/// </summary>
		/// <param name="driveReduceRatingRatioInfo"></param>
		/// <param name="driveTemperature"></param>
		/// <param name="driveAltitude"></param>
		public void UpdateReduceRating(Option<ReduceRatingRatioInfoAbs> driveReduceRatingRatioInfo, int? driveTemperature, int? driveAltitude)
		{
			// Only the drive altitude ratio is assigned here. The oil-seal, temperature and motor
			// altitude fields keep what they held before, while the cause map is emptied.
			this._reduceRatingCauses.Clear();
			driveReduceRatingRatioInfo.Match(
				() =>
				{
					this._driveAltitudeRatio = Option<decimal>.None;
				},
				v =>
				{
					// A null altitude is evaluated as 0. A ratio of 1 records nothing, zero
					// records SpecOver and any other value records Cause.
					this._driveAltitudeRatio = v.CalcAltitudeReduceRatingRatio(driveAltitude ?? 0).If(d=> d != DefaultValue).Do(d =>
					{
						var pattern = d == decimal.Zero ? ReduceRatingPattern.SpecOver : ReduceRatingPattern.Cause;
						this._reduceRatingCauses.Add(pattern, ReduceRatingCause.Altitude);
					});
				}
			);

		}

		/// <summary>
		/// 有効負荷の低減理由に対応するメッセージを返します。
		/// </summary>
		/// <returns></returns>
		public string GetEffectiveLoadReduceRatingMessage() => ReduceRatingHelper.CreateEffectiveLoadReduceRatingMessage(this._reduceRatingCauses);

		/// <summary>
		/// 回生負荷の低減理由に対応するメッセージを返します。
		/// </summary>
		/// <returns></returns>
		public string GetRegenerativeLoadReduceRatingMessage() => ReduceRatingHelper.CreateRegenerativeLoadReduceRatingMessage(this._reduceRatingCauses);
        #endregion
    }


	/// <summary>
	/// 負荷率計算用のメソッドを提供します。
	/// </summary>
	public static class ReduceRatingCalculation
	{
		/// <summary>
		/// 温度に応じた低減率を計算します。
		/// </summary>
		/// <param name="ratioInfo"></param>
		/// <param name="x"></param>
		/// <returns></returns>
		public static Option<decimal> CalcTemperatureReduceRatingRatio(this ReduceRatingRatioInfoAbs ratioInfo, decimal x) =>
			ratioInfo.Temperature.SelectMany(
				temperature => temperature.CalculateY(new StandardValue(x)),
				(temperature, val) => val);

		/// <summary>
		/// 標高に応じた低減率を計算します。
		/// </summary>
		/// <param name="ratioInfo"></param>
		/// <param name="x"></param>
		/// <returns></returns>
		public static Option<decimal> CalcAltitudeReduceRatingRatio(this ReduceRatingRatioInfoAbs ratioInfo, decimal x) =>
			ratioInfo.Altitude.SelectMany(
				altitude => altitude.CalculateY(new StandardValue(x)),
				(altitude, val) => val);


		/// <summary>
		/// 補間・外挿で値が存在しなかったらゼロを返します。
		/// </summary>
		/// <param name="self"></param>
		/// <param name="x"></param>
		/// <returns></returns>
		private static Option<decimal> CalculateY(this ReduceRatingInfo self, StandardValue x)
		{
			// The result is the Y of a point whose X matches exactly, otherwise a value taken
			// between the neighbouring points, and otherwise zero.
			var points = self.ReduceRatingPoint;
			if (points.Any(sp => sp.X == x))
			{
				// Single throws if two points share this X, so the table must hold distinct X
				// values.
				return points.Single(sp => sp.X == x).Y.Value.AsOption();
			}
			// Both a smaller and a larger X must exist. An x below the first point or above the
			// last falls through to zero, which the callers record as SpecOver.
			if (points.Any(sp => sp.X < x) && points.Any(sp => sp.X > x))
			{
				// The last point below x and the first point above x are its neighbours only when
				// the points are in ascending X order. For example, with points at 40 and 50, x =
				// 45 uses those two.
				var p1 = points.Last(sp => sp.X < x);
				var p2 = points.First(sp => sp.X > x);
				// The value between the two points comes from the point type's own CalculateY,
				// given p2 and x.
				return p1.CalculateY(p2, x).Value.AsOption();
			}
			return decimal.Zero.AsOption();
		}
	}


	/// <summary>
	/// 低減値計算周りの定数・メソッドを提供します。
	/// </summary>
	public static class ReduceRatingHelper
	{
		/// <summary>
		/// This is the prefix of every message, and it is the whole message when there is no reason
		/// to report.
		/// </summary>
		private static string transOptionSign = "@";
        /// <summary>
        /// 有効負荷の低減理由に対応するメッセージを返します。
        /// </summary>
        /// <returns></returns>
        public static string GetEffectiveLoadReduceRatingMessage(this Option<ReduceRatingValues> reduceRatingValues, bool isValidNgThreshold) {
			// When isValidNgThreshold is true the reason is suppressed and only the prefix is
			// returned. A missing ReduceRatingValues gives the same result.
			if (isValidNgThreshold) {
				return transOptionSign;
			} else {
				return
					reduceRatingValues.Match(
						() => transOptionSign,
						(reduceVal) => reduceVal.GetEffectiveLoadReduceRatingMessage());
			}
		}
		/// <summary>
		/// 回生負荷の低減理由に対応するメッセージを返します。
		/// </summary>
		/// <returns></returns>
		public static string GetRegenerativeLoadReduceRatingMessage(this Option<ReduceRatingValues> reduceRatingValues, bool isValidNgThreshold) {
			// This applies the same rule as the effective-load variant but delegates to the
			// regenerative message.
			if (isValidNgThreshold) {
				return transOptionSign;
			} else {
				return
					reduceRatingValues.Match(
						() => transOptionSign,
						(reduceVal) => reduceVal.GetRegenerativeLoadReduceRatingMessage());
			}
		}

		/// <summary>
		/// 有効負荷の低減理由に対応するメッセージを作成して返します。
		/// </summary>
		/// <param name="values"></param>
		/// <returns></returns>
		public static string CreateEffectiveLoadReduceRatingMessage(this MultiDictionary<ReduceRatingPattern,ReduceRatingCause> values)
		{
			// SpecOver outranks Cause: if any SpecOver entry exists, only the SpecOver causes are
			// reported and the Cause entries are ignored.
			if (values.Keys.Any(key => key == ReduceRatingPattern.SpecOver))
			{
				// Causes are sorted by enum value, so the same set always gives the same string:
				// "@SpecOver" followed directly by each cause name with no separator.
				var tempCause = values.GetValues(ReduceRatingPattern.SpecOver).OrderBy(c => c);
				return transOptionSign + Enum.GetName(typeof(ReduceRatingPattern), ReduceRatingPattern.SpecOver)
					+ string.Join(string.Empty,tempCause.Select(c => Enum.GetName(typeof(ReduceRatingCause), c)));
			}
			else if (values.Keys.Any(key => key == ReduceRatingPattern.Cause))
			{
				var tempCause = values.GetValues(ReduceRatingPattern.Cause).OrderBy(c => c);
				return transOptionSign + Enum.GetName(typeof(ReduceRatingPattern), ReduceRatingPattern.Cause)
					+ string.Join(string.Empty,tempCause.Select(c => Enum.GetName(typeof(ReduceRatingCause), c)));
			}
			else
			{
				// When no causes are recorded, the message is just the prefix.
				return transOptionSign;
			}
		}

		/// <summary>
		/// 回生負荷の低減理由に対応するメッセージを作成して返します。
		/// </summary>
		/// <param name="values"></param>
		/// <returns></returns>
		public static string CreateRegenerativeLoadReduceRatingMessage(this MultiDictionary<ReduceRatingPattern, ReduceRatingCause> values)
		{
			if (values.Keys.Any(key => key == ReduceRatingPattern.SpecOver))
			{
				// The regenerative message keeps only Altitude under SpecOver, and only
				// OilSealMotor or Altitude under Cause. When a SpecOver key exists only for
				// temperature, this yields "@SpecOver" with no cause name.
				var tempCause = values.GetValues(ReduceRatingPattern.SpecOver).Where(c=> c == ReduceRatingCause.Altitude).OrderBy(c => c);
				return transOptionSign + Enum.GetName(typeof(ReduceRatingPattern), ReduceRatingPattern.SpecOver)
					+ string.Join(string.Empty, tempCause.Select(c => Enum.GetName(typeof(ReduceRatingCause), c)));
			}
			else if (values.Keys.Any(key => key == ReduceRatingPattern.Cause))
			{
				// Temperature is dropped here, matching RegenerativeLoadRateRatio, which is built
				// only from the oil-seal and altitude ratios. If Temperature is the only Cause
				// entry, the result is "@Cause" with no cause name.
				var tempCause = values.GetValues(ReduceRatingPattern.Cause).Where(c=> c == ReduceRatingCause.OilSealMotor || c == ReduceRatingCause.Altitude).OrderBy(c => c);
				return transOptionSign + Enum.GetName(typeof(ReduceRatingPattern), ReduceRatingPattern.Cause)
					+ string.Join(string.Empty, tempCause.Select(c => Enum.GetName(typeof(ReduceRatingCause), c)));
			}
			else
			{
				return transOptionSign;
			}
		}
	}
}
