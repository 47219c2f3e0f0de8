namespace ModelService.Calculation.Motion
{
    /// <summary>
    /// 原動機実効値算出過程におけるエラー
    /// </summary>
    public enum MotionCalcErrorType
    {
        /// <summary>
        /// Zero means the calculation succeeded, so it is also the value a defaulted field of this
        /// enum holds.
        /// </summary>
        ErrorNone=0,
        /// <summary>
        /// 単台必達定格出力を超えています
        /// </summary>
        ErrorRange=1,
        /// <summary>
        /// 引数に負の値が含有しています
        /// </summary>
        ErrorArgTime=2,
        /// <summary>
        /// 計算の終了時間を超えてしまいました
        /// </summary>
        ErrorCalcOverRun=3,
        /// <summary>
        /// 速度を求めることが出来ませんでした
        /// </summary>
        ErrorCanNotCalculateSpeed=4,
        /// <summary>
        /// 速度を求めるのに指定した時間が範囲を超えています
        /// </summary>
        ErrorTimeOutOfRange=5,
        /// <summary>
        /// These three carry no description, so each one's meaning comes only from where the
        /// calculation raises it.
        /// </summary>
        ErrorCalcDivideByZero=6,
        ErrorCalcImaginaryPart=7,
        ErrorCalcOverflow=8,
        /// <summary>
        /// モーションパターン数が上限値を超えています
        /// </summary>
        ErrorMotionPatternCount=9
    }
}
