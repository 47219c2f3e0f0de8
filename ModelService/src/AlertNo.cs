namespace ModelService
{
    /// <summary>
    /// 計算内警告メッセージ
    /// </summary>
    public enum AlertNo
    {
        #region モデル警告
        /// <summary>
        /// ファイル読込失敗(パス長オーバー)
        /// </summary>
        FileLoadPathTooLong = 0x0000,

        /// <summary>
        /// ファイル読込失敗(アクセス権限エラー)
        /// </summary>
        FileLoadUnauthorizedAccess = 0x0001,

        /// <summary>
        /// ファイル読込失敗(不明なエラー)
        /// </summary>
        FileLoadUnknownError = 0x0003,

        /// <summary>
        /// ファイル保存失敗(パス長オーバー)
        /// </summary>
        FileSavePathTooLong = 0x0004,

        /// <summary>
        /// ファイル保存失敗(アクセス権限エラー)
        /// </summary>
        FileSaveUnauthorizedAccess = 0x0005,

        /// <summary>
        /// ファイル保存失敗(不明なエラー)
        /// </summary>
        FileSaveUnknownError = 0x0006,

        /// <summary>
        /// ファイル処理失敗(システムエラー)
        /// </summary>
        SystemError = 0x0009,
        #endregion

        #region モジュール警告

        /// <summary>
        /// 互換性のないバージョンのデータです
        /// </summary>
        MismatchDataSheetVersion = 0x0010,

        /// <summary>
        /// 同じ名前のデータがあります
        /// </summary>
        DuplicateDataSheet = 0x0011,

        /// <summary>
        /// データの個数が制限を超えています
        /// </summary>
        TooManyDataSheet = 0x0012,

        /// <summary>
        /// データのサイズが大きすぎます
        /// </summary>
        TooLargeDataSheet = 0x0013,

        /// <summary>
        /// 画像のサイズが大きすぎます
        /// </summary>
        TooLargeImageFile = 0x0014,

        #endregion

        #region プロジェクト警告
        /// <summary>
        /// プロジェクトの新規作成の前に保存しますか
        /// </summary>
        SaveByNewProject = 0x1000,

        /// <summary>
        /// プロジェクトの終了前に保存しますか
        /// </summary>
        SaveByClose = 0x1001,

        /// <summary>
        /// プロジェクトの読込の前に保存しますか
        /// </summary>
        SaveByOpen = 0x1002,

        /// <summary>
        /// 新規プロジェクトの作成に失敗しました
        /// </summary>
        NewProjectUnknownError = 0x1003,

        /// <summary>
        /// 予期せぬエラーのため、軸を追加できませんでした。(説明あり)
        /// </summary>
        AddAxisUnknownError = 0x1004,

        /// <summary>
        /// グループは、４個以内にして下さい
        /// </summary>
        AddGroupError = 0x1005,

        /// <summary>
        /// 軸は、３６個以内にして下さい
        /// </summary>
        AddAxisToProjectError = 0x1006,
        
        /// <summary>
        /// 軸は、２０個以内にして下さい
        /// </summary>
        AddAxisToGroupError = 0x1007,

        /// <summary>
        /// グループを削除しますか
        /// </summary>
        ConfirmDeleteGroup = 0x1008,

        /// <summary>
        /// 軸を削除しますか
        /// </summary>
        ConfirmDeleteAxis = 0x1009,

        /// <summary>
        /// グループ間の軸移動を行いますか
        /// </summary>
        ConfirmMoveAxis = 0x1010,

        /// <summary>
        /// 名前に 半角空白/半角¥/半角:/半角*/半角?/半角"/半角</半角>/半角|　のいずれかが含まれています。
        /// </summary>
        PasteItemNameError = 0x1011,


        /// <summary>
        /// マルチ軸のグループに駆据な
        /// </summary>
        PasteMultiAxisDriveUnitGroupError = 0x1012,


        /// <summary>
        /// グループは、４個以内にして下さい
        /// </summary>
        AddGroupToGroupError = 0x1013,

        /// <summary>
        /// 合計モーションパターン数は、３２個以内にして下さい。
        /// </summary>
        TooManyTotalMotionPatternError = 0x1014,

        /// <summary>
        /// 親グループ、子グループともに軸の数は、20個以内です。
        /// ABB:親グループの軸数が20以上のため、グループを追加できません。
        /// </summary>
        AddGroupErrorOneGroupAnnotation = 0x1015,

        /// <summary>
        /// 親グループ、子グループともに軸の数は、20個以内です。
        /// ABB:指定されたグループに軸を追加することが出来ないため、保存されません。
        /// </summary>
        AddAxisToProjectErrorOneGroupAnnotation = 0x1016,

        /// <summary>
        /// 親グループ、子グループともに軸の数は、20個以内です。
        /// ABB:指定されたグループ個数が20以上のため、グループを追加できません。
        /// </summary>
        AddGroupErrorParentGroupCount = 0x1017,

        /// <summary>
        /// 親グループ、子グループともに軸の数は、20個以内です。
        /// ABB:指定されたグループ個数が20以上のため、軸を追加することが出来ないため、保存されません。
        /// </summary>
        AddAxisToProjectErrorParentGroupCount = 0x1018,

        /// <summary>
        /// 親グループと子グループでは、統合クラスが異なるため設定を初期化しますか。
        /// </summary>
        ChangeGroupAndInitialize = 0x1019,

        /// <summary>
        /// 計算の実行に必要なメモリが不足している
        /// </summary>
        OutOfMemoryCalc = 0x101A,

        #endregion

        #region 駆動特性警告
        /// <summary>
        /// モータドライブの読込失敗（不適切なファイル）
        /// </summary>
        ProjectLoadInvalidFile = 0x1100,

        /// <summary>
        /// モータドライブの読込失敗（不適切なソフトバージョン）
        /// </summary>
        ProjectLoadMismatchVersion = 0x1101,

        /// <summary>
        /// モータドライブの読込失敗（内部データの問題）
        /// </summary>
        ProjectLoadInnerDataError = 0x1102,

        /// <summary>
        /// モータドライブの読込失敗（メーカー情報の不明なもの）
        /// </summary>
        ProjectLoadUnknownProduct = 0x1103,

        /// <summary>
        /// 負荷機構種類の読込失敗（機構情報の不明なもの）
        /// </summary>
        UnknownLoadMechanism = 0x1105,

        /// <summary>
        /// 駆動特性モータの読込失敗（モータ情報の不明なもの）
        /// </summary>
        ProjectLoadUnknownMotor = 0x1106,

        /// <summary>
        /// 読込失敗（アンプ情報の不明なもの）
        /// </summary>
        ProjectLoadUnknownDrive = 0x1107,

        /// <summary>
        /// 読込失敗（シリーズ情報の不明なもの）
        /// </summary>
        UnknownSeries = 0x1108,

        /// <summary>
        /// 駆動特性モータの読込失敗（モータ情報未選択のもの）
        /// </summary>
        ProjectLoadNotSelected = 0x1109,

        /// <summary>
        /// 駆動特性モータの読込失敗（モータ情報の選定対象外のもの）
        /// </summary>
        ProjectLoadNotSupportedCandidate = 0x1110,

        /// <summary>
        /// モータドライブの読込失敗（モータ/ドライブが実在しないもの）
        /// </summary>
        ProjectLoadUnknownMotorDrive = 0x1111,

        /// <summary>
        /// 駆動特性モータのサンプル品を読込
        /// </summary>
        ProjectLoadSampleFucntion = 0x1114,

        /// <summary>
        /// FRX-Cが選択されたため計算方式が変わります
        /// </summary>
        FRXCChangeCalcMethod = 0x1115,

        /// <summary>
        /// 減速機の計算方式が変わるため、慣性比を確認してください
        /// </summary>
        InertiaRatioChangeCalcMethod = 0x1116,

        /// <summary>
        /// E700EX以上の補助機器を選択した場合、インバータ機事故率を100%に変更します
        /// </summary>
        E700EXChangeINVEfficiency = 0x1117,

        #endregion

        #region 負荷機構警告
        /// <summary>
        /// モータドライブの選定がリセットされましたが続けますか
        /// </summary>
        ChangeLoadMechanism = 0x2000,
        #endregion

        #region 負荷計算警告
        /// <summary>
        /// 新規に伝動が追加できない
        /// </summary>
        CannotAddTransmission = 0x2100,

        /// <summary>
        /// 伝動の削除確認
        /// </summary>
        ConfirmDeleteTransmission = 0x2102,
        #endregion

        #region モーションパターン警告
        /// <summary>
        /// 入力済みの全てのデータが消去されますが入力を続けますか
        /// </summary>
        ClearMotionPattern = 0x2200,

        /// <summary>
        ///　これ以上パターンを作成できません
        /// </summary>
        CanNotAddMaxCount = 0x2201,

        /// <summary>
        /// 配分元がLGTHが入力されている(機能拡張時削除)
        /// </summary>
        CanNotChangeToHz = 0x2202,

        /// <summary>
        /// モーションパターン追加上限
        /// </summary>
        CanNotAddPointDataSection = 0x2203,
        
        /// <summary>
        /// ログビューアのcsvファイルはサポートしていません。
        /// </summary>
        NotSupportedLogViewerFile = 0x2205,

        /// <summary>
        /// 読み込んだファイル内に、空行が存在します。\n消去しますか。
        /// </summary>

        ConfirmClearPointData = 0x2206,

        /// <summary>
        ///ファイルサイズが大きすぎるので入力できません。\n64KB以下のファイルを選択してください。
        /// </summary>
        CsvLoadOverSize = 0x2207,

        /// <summary>
        /// 入力した単位体系が、モーションパターンで設定されている単位体系と異なります。\nペースト項目を設定しなおしてペーストしてください。
        /// </summary>
        ErrorCanNotPasteUnitTypeDiff = 0x2208,

        /// <summary>
        /// 軸１回転の移動量が未入力です。
        /// </summary>
        NotSetDistancePerRev = 0x2209,
        /// <summary>
        /// 巻径/放出モーションパターン区間以外に巻径/放出モーションパターン区間はペーストできません。
        /// </summary>
        CanNotPasteWinderUnwinderSection = 0x2210,

        /// <summary>
        /// 巻径/放出パターン区間に対して、巻径/放出区間以外のモーションパターン区間をペーストできません。
        /// </summary>
        CanNotPasteSectionToWinderUnwinder = 0x2211,

        /// <summary>
        /// モーションパターン追加上限
        /// </summary>
        CanNotAddWinderUnwinderSectionMaxCount = 0x2212,

        #endregion

        #region スペック選定起動条件設定警告
        /// <summary>
        /// 選択済みの全てのデータが初期化されます。初期化を続けますか。
        /// </summary>
        ClearSetting = 0x2300,

        /// <summary>
        /// 全体の電動力比が変わり、減速機のグレードが【高】以下の場合に算出減速機定格は「上位機種あり」へリセットされます。\n減速機の選定経緯は、グレード「標準」以下でスペック選定を行ってください。
        /// </summary>
        ConfirmChangeReducer = 0x2301,


        /// <summary>
        /// 範囲外の値です
        /// </summary>
        ErrorOutOfRange = 0x2400,

        #endregion

        #region 分配計算警告
        /// <summary>
        /// 全軸定格外れの場合に、モータドライブは「上位機種」へリセットされます。
        /// </summary>
        ConfirmChangeVoltage = 0x2401,

        #endregion

        #region 負荷形状警告
        
        /// <summary>
        /// 入力済みのデータが消去されます。続けますか。
        /// </summary>
        CannotAddShape = 0x2600,


        /// <summary>
        /// 形状の削除確認
        /// </summary>
        ConfirmDeleteShape = 0x2601,


        /// <summary>
        /// 声情報画面を終了すると保持した情報が削除されます。スペック選定条件起動を終了しますか。
        /// </summary>

        ConfirmInputSupportCancel = 0x2602,
        #endregion

        #region 慣性計算警告

        /// <summary>
        /// 慣性計算モデルで入力された値が計算可能な範囲を超えているため、クリアされました
        /// </summary>
        InertiaError = 0x2604,
        #endregion 

        #region 候補情報警告
        /// <summary>
        /// 選択を解除しますか
        /// </summary>
        DeselectCandidate = 0x3000,

        /// <summary>
        /// Error変換可能メッセージを出力します。
        /// </summary>
        InertiaRatioDisableJudgment = 0x3001,
        #endregion 

        #region グラフ表示条件初期化時警告

        /// <summary>
        /// ConfirmInitializeGraphDisplayCondition: confirmation shown before graph display
        /// conditions are reset. The codes are hexadecimal, so the values above jump from 0x1009 to
        /// 0x1010 and from 0x1019 to 0x101A.
        /// </summary>
        ConfirmInitializeGraphDisplayCondition = 0x3100,
        #endregion 

        #region インターフェース条件初期化時警告

        /// <summary>
        /// ConfirmInterfaceCondition: confirmation shown before interface conditions are reset.
        /// Each value is explicit, so reordering members keeps the codes, while editing a value
        /// changes what comparisons match.
        /// </summary>
        ConfirmInterfaceCondition = 0x4001,
        #endregion

        #region GUI警告
        /// <summary>
        /// アドオンファイルを作成しました
        /// </summary>
        AddonFile = 0x5001,

        /// <summary>
        /// 実行ファイルに対応するアドオンファイルが見つかりません
        /// </summary>
        UnknownFile = 0x5002,

        /// <summary>
        /// 該当の協力メーカーのアドオンファイルが見つかりません
        /// </summary>
        PartnerCompanyError = 0x5003,

        /// <summary>
        /// SAMの複数起動が可能な設定になっています。計算できないので設定を直して再起動してください。
        /// </summary>
        MultipleInstances = 0x5004,

        /// <summary>
        /// 選定された減速機が協力メーカー品の場合、GenieConnectorのデータを作成することができます。
        /// </summary>
        UnknownPartnerCompanyReducer = 0x5005,

        /// <summary>
        /// 指定のフォルダ以外ではアドオン機能を使用できません。
        /// </summary>
        UnauthorizedAccessImport = 0x5006,
        /// <summary>
        /// アドオンファイルを削除後、SAMを再起動して下さい。
        /// </summary>
        DeleteAddonFile = 0x5007,


        #endregion

        #region 画面警告
        /// <summary>
        /// ファイル選択の取り消し（表示しない）
        /// </summary>
        Cancel = 0x6000,

        /// <summary>
        /// ファイル選択の成功（表示しない）
        /// </summary>
        Success = 0x6001,

        /// <summary>
        /// プロジェクトファイルの読込失敗
        /// </summary>
        ErrorFailedToReadFile = 0x6002,

        /// <summary>
        /// 計算中の例外のため新規プロジェクトを作成します
        /// </summary>
        CalculationExceptionNewPrj = 0x6003,

        /// <summary>
        /// 出力対象の通信インターフェースが揃っていない場合の確認
        /// </summary>
        ConfirmCommInterface = 0x6004,

        /// <summary>
        /// モータ選定条件の変更確認
        /// </summary>
        ConfirmMotorSelectChange = 0x6005,

        /// <summary>
        /// 設定の初期化確認
        /// </summary>
        ConfirmSettingInitialize = 0x6006,

        /// <summary>
        /// 選定資料の出力失敗
        /// </summary>
        Export = 0x6007,

        /// <summary>
        /// 他社製ギヤボックスのアドオン数の上限
        /// </summary>
        GearBoxAddonLimit = 0x6008,

        /// <summary>
        /// 他社製ギヤボックスのファイル上書き確認
        /// </summary>
        GearBoxFileOverWrite = 0x6009,

        /// <summary>
        /// コンバータグループの貼り付け
        /// </summary>
        InformationPasteConverter = 0x600A,

        /// <summary>
        /// 貼り付けた名前の文字数超過
        /// </summary>
        InformationPasteCuttedNameCharCountOver = 0x600B,

        /// <summary>
        /// 貼り付けたモーションパターンの点数超過
        /// </summary>
        InformationPasteCuttedPointExcess = 0x600C,

        /// <summary>
        /// プロジェクトのバージョンが不正
        /// </summary>
        InvalidProjectVersion = 0x600D,

        /// <summary>
        /// 変換できないシリーズ
        /// </summary>
        NotConvertSeries = 0x600E,

        /// <summary>
        /// 読み込めないプロジェクト
        /// </summary>
        NotLoadableProject = 0x600F,

        /// <summary>
        /// 対応していないプロジェクトのバージョン
        /// </summary>
        NotSupportedProjectVersion = 0x6010,

        /// <summary>
        /// 変換元ファイルが不正
        /// </summary>
        Not_Valid_SW2SEL_File = 0x6011,

        /// <summary>
        /// プロジェクトのエラー
        /// </summary>
        ProjectError = 0x6012,

        /// <summary>
        /// 軸数の上限
        /// </summary>
        TooManyAxes = 0x6013,

        /// <summary>
        /// 軸数の上限（MR-CV/J5D）
        /// </summary>
        TooManyAxesMRCVJ5D = 0x6014,

        /// <summary>
        /// 追加する軸を含めた軸数の上限
        /// </summary>
        TooManyAxesOfAxisAdded = 0x6015,

        /// <summary>
        /// グループ数の上限
        /// </summary>
        TooManyGroup = 0x6016,

        /// <summary>
        /// グループ数の上限（MR-CV/J5D）
        /// </summary>
        TooManyGroupMRCVJ5D = 0x6017,

        /// <summary>
        /// 追加する軸を含めたグループ数の上限
        /// </summary>
        TooManyGroupOfAxisAdded = 0x6018,

        /// <summary>
        /// グループを追加できない（追加可能数付き）
        /// </summary>
        UnableToAddGroup = 0x6019,

        /// <summary>
        /// 軸を追加できない（追加可能数付き）
        /// </summary>
        UnableToAxesstable = 0x601A,
        #endregion
    }
}
