using ModelService.Component.MModel;
using System.Collections.Generic;
using System.Linq;
namespace ModelService.Component.MotorDriveSelection {
   /// <summary>
   /// ドライブフィルタリング結果
   /// </summary>
   public class FilteringDriveResult {
      /// <summary>
      /// コンストラクタ
      /// </summary>
      /// <param name="seriesName">シリーズ名</param>
      /// <param name="driveInfos">ドライブ情報リスト</param>
      public FilteringDriveResult(string seriesName, IEnumerable<IDriveSeriesInfo> driveInfos) {
         SeriesName = seriesName;
         DriveInfos = driveInfos;
      }

      /// <summary>
      /// シリーズ名
      /// </summary>
      public string SeriesName { get; }

      /// <summary>
      /// ドライブ情報リスト
      /// </summary>
      public IEnumerable<IDriveSeriesInfo> DriveInfos { get; }

      #region Filtering
      /// <summary>
      /// 回転型サーボドライブのフィルタリング（回転型共通の条件の後にサーボの条件）
      /// </summary>
      public static IEnumerable<FilteringDriveResult> FilterRotaryServoDrive(IEnumerable<DriveSelector> driveSelectors, RotaryDriveFilter filter) {
         return driveSelectors.Select(drive => new FilteringDriveResult(drive.Product.Series, FilterRotaryDrive(drive, filter)))
                              .Select(drive => new FilteringDriveResult(drive.SeriesName, drive.DriveInfos.FilteringBoostPowerSupply(filter.GroupCategory)
                                                                                                        .FilteringTorqueUp(filter.TorqueUp)));
      }

      /// <summary>
      /// インバータのフィルタリング（回転型共通の条件の後に多重定格・制御方式）
      /// </summary>
      public static IEnumerable<FilteringDriveResult> FilterInverterDrive(IEnumerable<DriveSelector> driveSelectors, RotaryDriveFilter filter) {
         return driveSelectors.Select(drive => new FilteringDriveResult(drive.Product.Series, FilterRotaryDrive(drive, filter)))
                              .Select(drive => new FilteringDriveResult(drive.SeriesName, drive.DriveInfos.FilteringMultipleRating(filter.MultipleRating)
                                                                                                        .FilteringControlMethod(filter.ControlMethod)));
      }

      /// <summary>
      /// センサレスサーボ用ドライブのフィルタリング（インバータの条件に PM トルクブーストを加える）
      /// </summary>
      public static IEnumerable<FilteringDriveResult> FilterSensorlessServoDrive(IEnumerable<DriveSelector> driveSelectors, RotaryDriveFilter filter) {
         return driveSelectors.Select(drive => new FilteringDriveResult(drive.Product.Series, FilterRotaryDrive(drive, filter)))
                              .Select(drive => new FilteringDriveResult(drive.SeriesName, drive.DriveInfos.FilteringMultipleRating(filter.MultipleRating)
                                                                                                        .FilteringControlMethod(filter.ControlMethod)
                                                                                                        .FilteringPMTrqBoost(filter.PMTrqBoost)));
      }

      /// <summary>
      /// リニアサーボドライブのフィルタリング
      /// </summary>
      public static IEnumerable<FilteringDriveResult> FilterLinearServoDrive(IEnumerable<DriveSelector> driveSelectors, LinearDriveFilter filter) {
         return driveSelectors.Select(drive => new FilteringDriveResult(drive.Product.Series, FilterLinearDrive(drive, filter)));
      }
      #endregion

      /// <summary>
      /// 検索条件に一致しないドライブシリーズリストの生成
      /// </summary>
      public static IEnumerable<FilteringDriveResult> CreateEmptyResult(IEnumerable<DriveSelector> drives) {
         return drives.Select(drive => new FilteringDriveResult(drive.Product.Series, Enumerable.Empty<IDriveSeriesInfo>()));
      }

      /// <summary>
      /// シリーズ名に対応する、ドライブを持つシリーズを取得する
      /// First throws when no result has the series name.
      /// </summary>
      public static IEnumerable<IDriveSeriesInfo> GetValidDrives(IEnumerable<FilteringDriveResult> filteringResults, string seriesName) {
         return filteringResults.First(fr => seriesName == fr.SeriesName)
                                .DriveInfos.Where(d => d.HasDrive);
      }

      /// <summary>
      /// 回転型ドライブ共通のフィルタリング. A multi-axis group needing more axes than the drive
      /// can connect gets no drives.
      /// </summary>
      private static IEnumerable<IDriveSeriesInfo> FilterRotaryDrive(DriveSelector drive, RotaryDriveFilter filter) {
         if (filter.GroupCategory.IsMultiAxisDrive && filter.GroupCategory.AxisCount > drive.Product.ConnectableMotorCount) {
            return Enumerable.Empty<IDriveSeriesInfo>();
         }
         return drive.Product.FilteringControlMethod(filter.CommandIF)
                             .FilteringVoltage(filter.PowerSupplyVoltage)
                             .FilteringRatedOutput(filter.Output)
                             .FilteringRatedCurrent(filter.Current)
                             .FilteringRegenerativeResistor(filter.RegenerativeResistor)
                             .FilteringPowerRegenerativeConverter(filter.PowerRegenerativeConverter)
                             .FilteringSimpleConverter(filter.SimpleConverter)
                             .FilteringMultifunctionConverter(filter.MultifunctionConverter,
                                                              filter.MultifunctionConverterInfo,
                                                              groupCategory: filter.GroupCategory)
                             .FilteringWaterproof(filter.Waterproof)
                             .FilteringDustproof(filter.Dustproof)
                             .FilteringTemperature(filter.Temperature)
                             .FilteringAltitude(filter.Altitude)
                             .FilteringTemperatureAndAltitude(filter.Temperature, filter.Altitude);
      }

      /// <summary>
      /// リニア型ドライブのフィルタリング（昇圧電源・トルクアップもここで絞り込む）
      /// </summary>
      private static IEnumerable<IDriveSeriesInfo> FilterLinearDrive(DriveSelector drive, LinearDriveFilter filter) {
         if (filter.GroupCategory.IsMultiAxisDrive && filter.GroupCategory.AxisCount > drive.Product.ConnectableMotorCount) {
            return Enumerable.Empty<IDriveSeriesInfo>();
         }
         return drive.Product.FilteringControlMethod(filter.CommandIF)
                             .FilteringVoltage(filter.PowerSupplyVoltage)
                             .FilteringBoostPowerSupply(filter.GroupCategory)
                             .FilteringTorqueUp(filter.TorqueUp)
                             .FilteringRatedOutput(filter.Output)
                             .FilteringRatedCurrent(filter.Current)
                             .FilteringRegenerativeResistor(filter.RegenerativeResistor)
                             .FilteringPowerRegenerativeConverter(filter.PowerRegenerativeConverter)
                             .FilteringSimpleConverter(filter.SimpleConverter)
                             .FilteringWaterproof(filter.Waterproof)
                             .FilteringDustproof(filter.Dustproof)
                             .FilteringTemperature(filter.Temperature)
                             .FilteringAltitude(filter.Altitude)
                             .FilteringTemperatureAndAltitude(filter.Temperature, filter.Altitude);
      }
   }
}
