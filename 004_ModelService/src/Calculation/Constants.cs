namespace ModelService.Calculation
{
    /// <summary>
    /// 電動機計算のイベント情報
    /// </summary>
    public enum CalculationEvent{
        /// <summary>
        /// 機構構想の変更
        /// </summary>
        MechanismChanged,

        /// <summary>
        /// 伝達機構の変更
        /// </summary>
        TransmissionChanged,

        /// <summary>
        /// 動作パターンの変更
        /// </summary>
        MotionPatternChanged,

        /// <summary>
        /// ﾓｰﾀ＆ﾄﾞﾗｲﾌﾞの変更
        /// </summary>
        MotorDriveChanged,

        /// <summary>
        /// 結果設定の変更
        /// </summary>
        ResultSettingsChanged,

        /// <summary>
        /// 電源電圧の変更
        /// </summary>
        PowerSupplyVoltageChanged,

        /// <summary>
        /// 協力メーカー減速機の変更
        /// </summary>
        PartnerGearBoxChanged,

        /// <summary>
        /// 再計算
        /// </summary>
        CalculationRestarted
    }

    /// <summary>
    /// 電動機計算のステータス
    /// </summary>
    public enum CalculationStatus
    {
        /// <summary>
        /// 計算終了
        /// </summary>
        CalculationEnd,

        /// <summary>
        /// 計算エラー
        /// </summary>
        CalculationError,

        /// <summary>
        /// 高速対応モータの組み合わせがあるか
        /// </summary>
        NoMotorDrive,

        /// <summary>
        /// 計算開始
        /// </summary>
        CalculationStart,

        /// <summary>
        /// 総当たりの計算終了
        /// </summary>
        SeriesCalculationEnd,

        /// <summary>
        /// グループの計算開始
        /// </summary>
        GroupCalculationStart,

        /// <summary>
        /// グループの計算終了
        /// </summary>
        GroupCalculationEnd,

        /// <summary>
        /// 計算前に設定不足
        /// </summary>
        IncompleteSetting,

        /// <summary>
        /// モーションパターン数が範囲外
        /// </summary>
        TooManyMotionPattern,

        /// <summary>
        /// 軸データが不足
        /// </summary>
        IncompleteAxis,

        /// <summary>
        /// アンプがみつからなかった
        /// </summary>
        NoAmplifier,

        /// <summary>
        /// インバータの容量が範囲外
        /// </summary>
        OverCount,

        /// <summary>
        /// シリーズが異なるまたはモデル記号が異なる
        /// </summary>
        DifferentSeriesOrModelSymbol,

        /// <summary>
        /// 回生計算の組み合わせに関するエラー
        /// </summary>
        RegenerativeCombinationError,

        /// <summary>
        /// コンバータのみが見つからない
        /// </summary>
        NoConverter,

        /// <summary>
        /// 省エネ計算に使用するグループが存在しない
        /// </summary>
        NoEnergySavingGroup,

        /// <summary>
        /// ユーザがキャンセルした
        /// </summary>
        UserCancel,
        /// <summary>
        /// LoadMechanismNotSupportByMultifunctionConverter: the load mechanism cannot be combined
        /// with a multifunction converter. Members have no explicit values, so inserting one before
        /// the end renumbers those after it.
        /// </summary>
        LoadMechanismNotSupportByMultifunctionConverter,
    }
}
