/*
 * Holds one parsed block of speed settings: twelve per-line speed entries followed by an operating
 * state. SpeedOperationSettingParser is a Sprache parser that reads exactly twelve
 * SpeedSettingPerLine records and then one OperationSettingState in sequence. It passes both
 * results to the constructor, and each access of the property builds a new parser.
 */
using System.Collections.Generic;
using System.Linq;
using SyneRia.Extensions;
using Sprache;

namespace Views.Project.Converter.Sw2Sel
{
    /// <summary>速度 - 設定要求 クラス</summary> 
    public class SpeedSetting
    {
        /// <summary>速度 - 設定要求　コンストラクタ</summary>
        /// <param name="dataList">速度 - 設定要求　取得リスト</param>
        /// <param name="operationState">運転状態</param>
        public SpeedSetting(
            IEnumerable<SpeedSettingPerLine> dataList,                 
           OperationSettingState operationState)
        {
            // Stores the sequence as given; the twelve-entry count is enforced only by the parser,
            // not by the constructor.
            DataList = dataList;
            this.OperationState = operationState;
        }

        /// <summary>「運転 - 速度情報1、2の12行のすべて」と「運転状態」を続けて読み取るパーサー</summary>
        /// <remarks><seealso cref="SpeedSettingPerLine"/>を12行読み取った後に<seealso cref="OperationSettingState"/>を1行読み取り、
        /// <seealso cref="SpeedSetting"/>を生成します</remarks>
        public static Parser<SpeedSetting> SpeedOperationSettingParser =>
            Parse.Repeat(SpeedSettingPerLine.SpeedSettingPerLineParser, 12).SelectMany(_ => OperationSettingState.OperationSettingStateParser, (sp, os) => new SpeedSetting(sp, os));

        /// <summary>速度 - 設定要求　取得リスト</summary>
        public IEnumerable<SpeedSettingPerLine> DataList { get; }
               
        /// <summary>運転状態</summary>
        public OperationSettingState OperationState { get; }
    }
}
