using System.Runtime.Serialization;
using GalaSoft.MvvmLight;
using SyneRia;

namespace ModelService.Component.SecretFunction
{
    /// <summary>
    /// 特殊機能コードの種類
    /// </summary>
    [DataContract(Namespace = "")]
    public enum Code
    {
        /// <summary>
        /// 特殊機能モードOFF
        /// </summary>
        [EnumMember] AllFunctionInvalid = 99999,

        /// <summary>
        /// 全部の特殊機能が利用できるモード
        /// </summary>
        [EnumMember] AllFunctionValid = 54321,

        /// <summary>
        /// J5GN1　コードが設定されている場合は、改P14Qの追加モーター新シリーズ、J5 GN1 インダクションモーターをユーザーが選択可能になる
        /// </summary>
        [EnumMember] J5GN1 = 19459,

        /// <summary>
        /// J4TM コードが設定されている場合は、21Q/22Q/20Qの追加モーター、ドライバとしてJ4-TMモデル（10P以下）をユーザーが選択できる。
        /// </summary>
        [EnumMember] J4TM = 56562,

        /// <summary>
        /// JETシリーズ
        /// [1.030J] 廃止
        /// </summary>
        [EnumMember] JETseries = 26373,

        /// <summary>
        /// JEシリーズ
        /// [1.030J] 廃止
        /// </summary>
        [EnumMember] JEseries = 46587,

        /// <summary>
        /// EMA=J5に変更 [1.033K]
        /// </summary>
        [EnumMember] LMAJ = 99768,

        /// <summary>
        /// 計算結果の生データを表示させる
        /// </summary>
        [EnumMember] CalculationResultView = 29014,

        /// <summary>
        /// カタログ情報を修正するモード
        /// カタログ情報変更機能は特殊機能に指定されているコマンドを入力しないと動作しません）
        /// </summary>
        [EnumMember][System.Obsolete("特殊機能削除。アプリデータ互換のため残す")] CatalogView = 26461,

        /// <summary>
        /// 検討済プロジェクトファイルをコンバータに流してcsv化するプログラム
        /// </summary>
        [EnumMember] ProjectConverter = 20599,

        /// <summary>
        /// 実効負荷率表示
        /// </summary>
        [EnumMember] CurrentEffectiveLoadRate = 68779,

        /// <summary>
        /// Zero is what a defaulted field of this enum holds, so a code that is never set reads as
        /// NoFunction, not as AllFunctionInvalid.
        /// </summary>
        [EnumMember] NoFunction = 0
    }
}
