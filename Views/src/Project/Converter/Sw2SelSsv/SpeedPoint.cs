namespace Views.Project.Converter.Sw2SelSsv
{
    using SyneRia.Extensions;
    using SyneRia.Parser;
    using Sprache;

    /// <summary>
    /// 速度線図の点を表します
    /// </summary>
    public class SpeedPoint
    {
        /// <summary>
        /// SpeedPoint::Constructorをパースするためのパーサを取得します
        /// </summary>
        public static Parser<SpeedPoint> SpeedMotionPointParser =>CsvParser.RecordParser<SpeedPoint>();

        /// <summary>
        /// 初期化します
        /// </summary>
        /// <param name="initialSpeed">始点速度を取得もしくは設定します</param>
        /// <param name="endSpeed">終点速度を取得もしくは設定します</param>
        /// <param name="time">時間を取得もしくは設定します</param>
        [ParseTarget]
        public SpeedPoint(decimal? initialSpeed, decimal? endSpeed, decimal? time)
        {
            this.InitialSpeed = initialSpeed;
            this.EndSpeed = endSpeed;
            this.Time = time;
        }

        /// <summary>
        /// 始点速度を取得もしくは設定します
        /// </summary>
        public decimal? InitialSpeed { get; }

        /// <summary>
        /// 終点速度を取得もしくは設定します
        /// </summary>
        public decimal? EndSpeed { get; }

        /// <summary>
        /// 時間を取得もしくは設定します
        /// </summary>
        public decimal? Time { get; }
    }
}
