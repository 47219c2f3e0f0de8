/*
 * Serializable layout of a result list: how many leading columns are frozen and the ordered column
 * descriptions, which ResultSetting turns into per-column settings.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using BrareTra;

namespace ModelService.Component.Result
{
    /// <summary>
    /// 集計データの一覧に関する情報を表すクラス。
    /// </summary>
    [DataContract(Namespace = "")]
    public class ResultListInfo
    {
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public ResultListInfo(int frozenColumnCount, IEnumerable<ResultColumnInfo> resultColumnInfos)
        {
            // Stored as given and not checked against the number of columns.
            FrozenColumnCount = frozenColumnCount;
            // Kept as the IEnumerable passed in; ResultSetting numbers columns by their position
            // in this sequence, so its order defines the default column order.
            ResultColumnInfos = resultColumnInfos;
        }

        /// <summary>
        /// フリーズされている列の数。
        /// </summary>
        [DataMember(Order = 1)]
        public int FrozenColumnCount { get; private set; }

        /// <summary>
        /// 各列に関する情報。
        /// </summary>
        [DataMember(Order = 2)]
        public IEnumerable<ResultColumnInfo> ResultColumnInfos { get; private set; }

        /// <summary>
        /// シリアライズ完了後に自動的に呼ばれるメソッド。
        /// </summary>
        [OnSerialized]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "context")]
        private void OnSerialized(StreamingContext context)
        {
        }
    }
}
