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

      /// <summary>
      /// シリーズ名に対応する、ドライブを持つシリーズを取得する
      /// First throws when no result has the series name.
      /// </summary>
      public static IEnumerable<IDriveSeriesInfo> GetValidDrives(IEnumerable<FilteringDriveResult> filteringResults, string seriesName) {
         return filteringResults.First(fr => seriesName == fr.SeriesName)
                                .DriveInfos.Where(d => d.HasDrive);
      }
   }
}
