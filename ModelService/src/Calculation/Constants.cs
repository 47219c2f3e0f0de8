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
        CalculationRestarted,
        /// <summary>
        /// 負荷条件の追加
        /// </summary>
        AddLoadCondition,
        /// <summary>
        /// 負荷条件の削除
        /// </summary>
        RemoveLoadCondition,
        /// <summary>
        /// 回生オプションの選定
        /// </summary>
        SelectRegenerativeOption,
        /// <summary>
        /// シリーズの固定
        /// </summary>
        FixSeries,
        /// <summary>
        /// シリーズ固定の解除
        /// </summary>
        CancelSeries,
        /// <summary>
        /// 結果の初期化
        /// </summary>
        ResultInitailized,
        /// <summary>
        /// 候補の更新
        /// </summary>
        UpdateCatalog,
        /// <summary>
        /// 候補の更新（形名のみ）
        /// </summary>
        UpdateCatalogModelOnly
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
        /// <summary>
        /// 計算中
        /// </summary>
        Calculating,
        /// <summary>
        /// 計算完了
        /// </summary>
        Finish,
        /// <summary>
        /// 計算の中止
        /// </summary>
        StopCalcCalcurate,
        /// <summary>
        /// 候補なし
        /// </summary>
        No_Candidate,
        /// <summary>
        /// 結果なし
        /// </summary>
        EmptyResult,
        /// <summary>
        /// 計算開始前
        /// </summary>
        BeforeStart,
        /// <summary>
        /// 多機能コンバータのためサーボを使用できない
        /// </summary>
        CantUseServoByDriveType,
        /// <summary>
        /// 計算対象外
        /// </summary>
        NotCalculated,
        /// <summary>
        /// 計算待ち
        /// </summary>
        Waiting,
        /// <summary>
        /// 編集中
        /// </summary>
        Editing,
        /// <summary>
        /// 固定中の編集
        /// </summary>
        FixEditing,
        /// <summary>
        /// 収束しない
        /// </summary>
        NonConvergence,
        /// <summary>
        /// 成功
        /// </summary>
        Success,
    }
}
