using System.Runtime.Serialization;

namespace ModelService.Component.MModel
{
    /// <summary>
    /// 範囲条件
    /// </summary>
    [DataContract(Namespace="")]
    public enum RangeCond
    {
        /// <summary>
        /// 等しい
        /// </summary>
        [EnumMember]Equal,
        /// <summary>
        /// 超過
        /// </summary>
        [EnumMember]Over,
        /// <summary>
        /// 以上
        /// </summary>
        [EnumMember]orOver,
        /// <summary>
        /// 未満
        /// </summary>
        [EnumMember]Under,
        /// <summary>
        /// 以下
        /// </summary>
        [EnumMember]orUnder,
        /// <summary>
        /// 以外
        /// </summary>
        [EnumMember]not,        
    }
}
