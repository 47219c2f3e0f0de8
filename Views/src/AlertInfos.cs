using System.Collections.Generic;
using System.Runtime.Serialization;
using BrareTra.UIKit;

namespace Views
{
    /// <summary>
    /// アラート情報を格納するクラスです。
    /// </summary>
    [DataContract(Namespace = "")]
    public class AlertInfos
    {
        /// <summary>
        /// アラート情報を保持する辞書です。
        /// </summary>
        [DataMember(Order = 1)]
        private readonly IDictionary<int, AlertInfo> dic;

        /// <summary>
        /// 指定インデックスのアラート情報を返します。
        /// </summary>
        /// <param name="index">アラート番号</param>
        /// <returns>アラート情報</returns>
        public AlertInfo this[int index] => this.dic[index];

        /// <summary>
        /// AlertInfosクラスのコンストラクタです。
        /// </summary>
        /// <param name="dic">アラート情報を格納した辞書</param>
        public AlertInfos(IDictionary<int, AlertInfo> dic)
        {
            // The dictionary is kept as passed. The indexer throws KeyNotFoundException for an
            // alert number that has no entry.
            this.dic = dic;
        }
    }
}
