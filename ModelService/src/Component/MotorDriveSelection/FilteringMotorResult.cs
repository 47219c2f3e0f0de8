/*
 * Narrows each motor product's series list by a rotary or linear filter and wraps what remains
 * together with the product name. Every public static entry point maps each MotorSelector to
 * exactly one result, so the output keeps one entry per selector in the same order. Rotary paths
 * run in stages: a common pass starting from the product's series list, then a category-specific
 * pass over the resulting MotorInfos, and, for partner gearboxes, a compatibility pass. Each stage
 * builds a new result with get-only properties instead of changing the previous one. The Select
 * calls are deferred, so no filtering starts until the returned sequence is enumerated.
 */
using ModelService.Component.MModel;
using System.Collections.Generic;
using System.Linq;
namespace ModelService.Component.MotorDriveSelection {
   /// <summary>
   /// モータフィルタリング結果
   /// </summary>
   public class FilteringMotorResult {
      /// <summary>
      /// コンストラクタ
      /// </summary>
      /// <param name="seriesName">モデル名</param>
      /// <param name="motorinfos">モータ情報リスト</param>
      public FilteringMotorResult(string seriesName, IEnumerable<IMotorSeriesInfo> motorinfos) {
         // Stores both arguments as given without null checks, so MotorInfos is the same sequence
         // reference that was passed in.
         SeriesName = seriesName;
         MotorInfos = motorinfos;
      }

      /// <summary>
      /// モデル名
      /// </summary>
      public string SeriesName { get; }

      /// <summary>
      /// モータ情報リスト
      /// </summary>
      public IEnumerable<IMotorSeriesInfo> MotorInfos { get; }

      #region Filtering
      /// <summary>
      /// モータ選定モデルからの回転モータフィルタリング
      /// </summary>
      /// <param name="motorSelectors"></param>
      /// <param name="filter"></param>
      /// <returns></returns>
      public static IEnumerable<FilteringMotorResult> FilterRotaryServoMotor(IEnumerable<MotorSelector> motorSelectors, RotaryMotorFilter filter) {
         // Stage one applies the voltage, output, torque, brake, gear and environment filters
         // shared by rotary motors. Stage two, an instance method on that result, adds servo-only
         // checks such as boost supply, oil seal and encoder. The product's Name is kept as
         // SeriesName through both stages.
         return motorSelectors.Select(motor => CreateRoratyMotorResult(motor.Product, filter))
                                        .Select(motor => motor.FilterRotaryServoMotor(filter));
      }

      /// <summary>
      /// 回転モータx減速機(他社製品)のフィルタリング
      /// </summary>
      /// <param name="motorSelectors"></param>
      /// <param name="filter"></param>
      /// <param name="gearBoxes"></param>
      /// <returns></returns>
      public static IEnumerable<FilteringMotorResult> FilterPartnerVendorGearBox(IEnumerable<MotorSelector> motorSelectors, RotaryMotorFilter filter, IEnumerable<PartnerGearBox> gearBoxes) {
         // Starts from the gearless common pass, which leaves out the has-gear, gear type, axis
         // direction and gear ratio filters, then applies the servo pass, then keeps only motors
         // that the extension finds compatible with the given gearBoxes.
         return motorSelectors.Select(motor => CreateRoratyMotorResultWithoutGear(motor.Product, filter))
                              .Select(motor => motor.FilterRotaryServoMotor(filter))
                              .Select(motor => motor.CreatePartnerVendorResult(gearBoxes));
      }

      /// <summary>
      /// インバータモータフィルタリング
      /// </summary>
      /// <param name="motorSelectors"></param>
      /// <param name="filter"></param>
      /// <returns></returns>
      public static IEnumerable<FilteringMotorResult> FilterInverterMotor(IEnumerable<MotorSelector> motorSelectors, RotaryMotorFilter filter) {
         // Uses the same common pass as servo motors, then narrows by motor type, pole count and
         // efficiency instead of the servo checks.
         return motorSelectors.Select(motor => CreateRoratyMotorResult(motor.Product, filter))
                              .Select(motor => motor.FilterInveterMotor(filter));
      }

      /// <summary>
      /// センサレスサーボモータフィルタリング
      /// </summary>
      /// <param name="motorSelectors"></param>
      /// <param name="filter"></param>
      /// <returns></returns>
      public static IEnumerable<FilteringMotorResult> FilterSensorlessServoMotor(IEnumerable<MotorSelector> motorSelectors, RotaryMotorFilter filter) {
         // Follows the inverter path but omits the pole filter.
         return motorSelectors.Select(motor => CreateRoratyMotorResult(motor.Product, filter))
                              .Select(motor => motor.FilterSensorlessServoMotor(filter));
      }

      /// <summary>
      /// リニアモータフィルタリング
      /// </summary>
      /// <param name="motorSelectors"></param>
      /// <param name="filter"></param>
      /// <returns></returns>
      public static IEnumerable<FilteringMotorResult> FilterLinearMotor(IEnumerable<MotorSelector> motorSelectors, LinearMotorFilter filter) {
         // Linear motors get a single pass, with no instance-level second stage and no gear
         // filters.
         return motorSelectors.Select(motor => CreateLinearMotorResult(motor.Product, filter));
      }
      #endregion

      /// <summary>
      /// 検索条件に一致しないモータシリーズリストの生成
      /// </summary>
      /// <param name="motors"></param>
      /// <returns></returns>
      public static IEnumerable<FilteringMotorResult> CreateEmptyResult(IEnumerable<MotorSelector> motors) {
         // Gives every selector a result named after its product but holding no motor infos, so
         // callers still receive one entry per product.
         return motors.Select(motor => new FilteringMotorResult(motor.Product.Name, Enumerable.Empty<IMotorSeriesInfo>()));
      }

      /// <summary>
      /// ID(SeriesName)とモータシリーズのコレクションを取得する
      /// </summary>
      /// <param name="filteringResults"></param>
      /// <param name="seriesName"></param>
      /// <returns></returns>
      public static IEnumerable<IMotorSeriesInfo> GetValidMotors(IEnumerable<FilteringMotorResult> filteringResults, string seriesName) {
         // First throws InvalidOperationException when no result carries this SeriesName; when
         // several do, only the first is used.
         return filteringResults.First(fr => seriesName == fr.SeriesName) // 検索条件を抽出する
                                .MotorInfos.Where(m => m.HasMotor);    // 検索条件に合致するIDを絞り込む
      }

      #region FilteringRotary
      /// <summary>
      /// 回転モータ共通のフィルタリングを行う
      /// </summary>
      /// <param name="product"></param>
      /// <param name="filter"></param>
      /// <returns></returns>
      static FilteringMotorResult CreateRoratyMotorResult(IMotorProductInfo product, RotaryMotorFilter filter) {
         // Each filter narrows the output of the one before it. Most gear and environment filters
         // take IsUseGear as an extra argument; FilteringHasGear also gets
         // IsSelectedPartnerGearBox and FilteringGearRatio also gets Brake. Because the has-gear
         // filter receives IsSelectedPartnerGearBox, this chain may behave differently when a
         // partner gearbox is selected.
         var motorInfos = product.SeriesList.FilteringVoltage(filter.PowerSupplyVoltage)
                                            .FilteringOutput(filter.Output)
                                            .FilteringRatedTorque(filter.Torque)
                                            .FilteringRatedCurrent(filter.Current)
                                            .FilteringHasBrake(filter.Brake)
                                            .FilteringRatedSpeed(filter.RatedSpeed)
                                            .FilteringAltitude(filter.Altitude, filter.IsUseGear)
                                            .FilteringHasGear(filter.IsUseGear, filter.IsSelectedPartnerGearBox)
                                            .FilteringGearType(filter.GearType, filter.IsUseGear)
                                            .FilteringAxisDirection(filter.AxisDirection, filter.IsUseGear)
                                            .FilteringGearRatio(filter.GearRatio, filter.IsUseGear, filter.Brake)
                                            .FilteringInstallation(filter.Mounting, filter.IsUseGear)
                                            .FilteringWaterproof(filter.Waterproof, filter.IsUseGear)
                                            .FilteringDustproof(filter.Dustproof, filter.IsUseGear)
                                            .FilteringTemperature(filter.Temperature, filter.IsUseGear);
         // The product's Name becomes SeriesName, which GetValidMotors later matches against.
         return new FilteringMotorResult(product.Name, motorInfos);
      }
      /// <summary>
      /// 回転モータ(減速機なし)共通のフィルタリングを行う
      /// </summary>
      /// <param name="product"></param>
      /// <param name="filter"></param>
      /// <returns></returns>
      static FilteringMotorResult CreateRoratyMotorResultWithoutGear(IMotorProductInfo product, RotaryMotorFilter filter) {
         // Same chain as CreateRoratyMotorResult without the has-gear, gear type, axis direction
         // and gear ratio filters; altitude, installation and environment filters still receive
         // filter.IsUseGear.
         var motorInfos = product.SeriesList.FilteringVoltage(filter.PowerSupplyVoltage)
                                            .FilteringOutput(filter.Output)
                                            .FilteringRatedTorque(filter.Torque)
                                            .FilteringRatedCurrent(filter.Current)
                                            .FilteringHasBrake(filter.Brake)
                                            .FilteringRatedSpeed(filter.RatedSpeed)
                                            .FilteringAltitude(filter.Altitude, filter.IsUseGear)
                                            .FilteringInstallation(filter.Mounting, filter.IsUseGear)
                                            .FilteringWaterproof(filter.Waterproof, filter.IsUseGear)
                                            .FilteringDustproof(filter.Dustproof, filter.IsUseGear)
                                            .FilteringTemperature(filter.Temperature, filter.IsUseGear);
         return new FilteringMotorResult(product.Name, motorInfos);
      }

      /// <summary>
      /// リニアモータ共通のフィルタリングを行う
      /// </summary>
      /// <param name="product"></param>
      /// <param name="filter"></param>
      /// <returns></returns>
      static FilteringMotorResult CreateLinearMotorResult(IMotorProductInfo product, LinearMotorFilter filter) {
         // Passes a literal false where the rotary chains pass IsUseGear to the waterproof,
         // dustproof, temperature and altitude filters. It adds boost supply, torque-up, cooling
         // method, rated thrust and max speed filters and has no output, torque, current or brake
         // checks.
         var motorInfos = product.SeriesList.FilteringVoltage(filter.PowerSupplyVoltage)
                                            .FilteringBoostPowerSupply(filter.GroupCategory)
                                            .FilteringIsTorqUp(filter.TorqueUp)
                                            .FilteringCoolingMethod(filter.CoolingMethod)
                                            .FilteringRatedThrust(filter.Thrust)
                                            .FilteringWaterproof(filter.Waterproof, false)
                                            .FilteringDustproof(filter.Dustproof, false)
                                            .FilteringMaxSpeed(filter.MaxSpeedLM)
                                            .FilteringTemperature(filter.Temperature, false)
                                            .FilteringAltitude(filter.Altitude, false);

         return new FilteringMotorResult(product.Name, motorInfos);
      }
      #endregion

      /// <summary>
      /// 回転サーボモータのフィルタリングを行う
      /// </summary>
      /// <param name="filter"></param>
      /// <returns></returns>
      FilteringMotorResult FilterRotaryServoMotor(RotaryMotorFilter filter) {
         // Works on MotorInfos already narrowed by a common pass, so it must run on a result from
         // CreateRoratyMotorResult or its gearless variant; SeriesName carries over unchanged.
         var motorInfos = MotorInfos.FilteringBoostPowerSupply(filter.GroupCategory)
                                    .FilteringIsTorqUp(filter.TorqueUp)
                                    .FilteringOilSeal(filter.OilSeal)
                                    .FilteringStructureSpec(filter.StructureSpec)
                                    .FilteringEncoderResolution(filter.EncoderResolution)
                                    .FilteringAbsoluteEncoder(filter.AbsoluteEncoder);
         return new FilteringMotorResult(SeriesName, motorInfos);
      }

      /// <summary>
      /// インバータモータのフィルタリングを行う
      /// </summary>
      /// <param name="filter"></param>
      /// <returns></returns>
      FilteringMotorResult FilterInveterMotor(RotaryMotorFilter filter) {
         // Narrows the common-pass result by motor type, poles and efficiency only; SeriesName
         // carries over unchanged.
         var motorInfos = MotorInfos.FilteringMotorType(filter.MotorType)
                                    .FilteringPole(filter.Poles)
                                    .FilteringMotorEfficiency(filter.MotorEfficiency);
         return new FilteringMotorResult(SeriesName, motorInfos);
      }

      /// <summary>
      /// センサレスサーボモータのフィルタリングを行う
      /// </summary>
      /// <param name="filter"></param>
      /// <returns></returns>
      FilteringMotorResult FilterSensorlessServoMotor(RotaryMotorFilter filter) {
         // Same as the inverter pass minus the pole filter; the input is again the common-pass
         // result.
         var motorInfos = MotorInfos.FilteringMotorType(filter.MotorType)
                                    .FilteringMotorEfficiency(filter.MotorEfficiency);
         return new FilteringMotorResult(SeriesName, motorInfos);
      }

      /// <summary>
      /// パートナーベンダーの減速機のフィルタリングを行う
      /// </summary>
      /// <param name="gearBoxes"></param>
      FilteringMotorResult CreatePartnerVendorResult(IEnumerable<PartnerGearBox> gearBoxes) {
         // Final stage of FilterPartnerVendorGearBox; it leaves matching against gearBoxes to the
         // extension and keeps the series name so the result can still be found by GetValidMotors.
         var motorInfos = MotorInfos.FilteringCompatibleMotorByPartnerVendor(gearBoxes);
         return new FilteringMotorResult(SeriesName, motorInfos);
      }
   }
}
