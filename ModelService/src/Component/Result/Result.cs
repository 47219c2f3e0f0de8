namespace ModelService.Component.Result
{
    /// <summary>
    /// 判定
    /// </summary>
    public enum Result
    {
        /// <summary>
        /// None means no judgement has been made yet; the others go from Ok through Warning to Ng
        /// as the load rises past the warning level and past 100 percent.
        /// </summary>
        None,
        /// <summary>
        /// OK 問題なし
        /// </summary>
        Ok,
        /// <summary>
        /// Warnning しきい値を超えているが100%は超えていない
        /// </summary>
        Warning,
        /// <summary>
        /// Ng 100％超えている
        /// </summary>
        Ng,
    }
}
