using System.Runtime.Serialization;

namespace ModelService.Component.Result
{
    /// <summary>
    /// 各集計条件の絞込みを設定する値を表すクラス。
    /// </summary>
    [DataContract(Namespace = "")]
    [KnownType(typeof(ResultFilterValue))]
    [KnownType(typeof(NumericRangeFilterValue))]
    public abstract class FilterValueAbs : BrareTraService.MMvvmLight.SerializableObservableObject
    {
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        protected FilterValueAbs()
        {
        }
    }
}
