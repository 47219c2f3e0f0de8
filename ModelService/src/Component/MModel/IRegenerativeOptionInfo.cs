
/*
 * Describes a regenerative option by its name, its allowable continuous power and its maximum
 * regenerative power.
 */
namespace ModelService.Component.MModel
{
    public interface IRegenerativeOptionInfo
    {
        string Name { get; }

        /// <summary>
        /// 回生_連続(W)[1.016G]仕様変更
        /// </summary>
        decimal AllowableContinuousPower { get; }

        /// <summary>
        /// 最大回生電力[1.008B]
        /// </summary>
        decimal MaxPower { get; }

    }
}
