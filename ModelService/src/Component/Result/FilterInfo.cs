/*
 * Stores one filter condition as three strings plus an arbitrary value, serialized by
 * DataContract, with value equality over all four so that saved filter lists can be compared.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using GalaSoft.MvvmLight;
using SyneRia;
using SyneRia.Extensions.Object;

namespace ModelService.Component.Result
{
    /// <summary>
    /// 各集計条件のタブの絞込み条件を表すクラス。
    /// </summary>
    [DataContract(Namespace = "")]
    [KnownType(typeof(List<Result>))]
    public class FilterInfo
    {
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public FilterInfo(string filterCombination, string filterOperation, string filterType, object value)
        {
            FilterCombination = filterCombination;
            FilterOperation = filterOperation;
            FilterType = filterType;
            Value = value;
        }

        /// <summary>
        /// フィルタの組合せを表すプロパティ。
        /// </summary>
        [DataMember(Order = 0)]
        public string FilterCombination { get; set; }

        /// <summary>
        /// フィルタの演算方法を表すプロパティ。
        /// </summary>
        [DataMember(Order = 1)]
        public string FilterOperation { get; set; }

        /// <summary>
        /// フィルタの種類を表すプロパティ。
        /// </summary>
        [DataMember(Order = 2)]
        public string FilterType { get; set; }

        /// <summary>
        /// フィルタの値を表すプロパティ。
        /// </summary>
        [DataMember(Order = 3)]
        public object Value { get; set; }

        /// <summary>
        /// 比較
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            var info = obj as FilterInfo;
            // The three strings compare with ==, so case matters; Value is compared with
            // EqualsAllowNull rather than Equals.
            return info != null && this.FilterCombination == info.FilterCombination && this.FilterOperation == info.FilterOperation && this.FilterType == info.FilterType && this.Value.EqualsAllowNull(info.Value);
            
        }

        /// <summary>
        /// ハッシュコード
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // XOR of the four hashes, with a null Value counting as 0; because the setters are
            // public, changing a property after the object is placed in a hashed collection
            // changes its hash.
            return FilterCombination.GetHashCode() ^ FilterOperation.GetHashCode() ^ FilterType.GetHashCode() ^ (Value?.GetHashCode() ?? 0);
        }
    }
}
