using System.ComponentModel;
using System.Xml.Serialization;
using SyneRia;

namespace ModelService.Component.Project
{
    /// <summary>
    /// 多軸
    /// </summary>
    public enum MultiAxisType
    {
        /// <summary>
        /// なし
        /// </summary>
        [Compatibilty("1.000A")]None,
        /// <summary>
        /// 電源回生コンバーター（J5シリーズ専用）［1.022Y］
        /// </summary>
        [Compatibilty("1.022Y")]PowerRegenerationConverterJ5,
        /// <summary>
        /// 電源回生共通コンバーター
        /// </summary>
        [Compatibilty("1.000A")]PowerRegenerationCommonConverter,
        /// <summary>
        /// 多軸ドライブユニット［1.022Y］
        /// </summary>
        [Compatibilty("1.022Y")]MultiAxisDriveUnit,
        /// <summary>
        /// 多軸サーボアンプ
        /// </summary>
        [Compatibilty("1.000A")]MultiAxisServoAmp,
        /// <summary>
        /// 共通バス　不可（付属モーターはここを選択してください）
        /// </summary>
        [Compatibilty("1.000A")]NotCommonBus,
        /// <summary>
        /// 簡易コンバーター[未公開]
        /// </summary>
        [Compatibilty("1.000A")]SimpleConverter,
        /// <summary>
        /// 複合型コンバーター
        /// [1.035M]
        /// </summary>
        [Compatibilty("1.035M")]MultifunctionConverter,
        /// <summary>
        /// ブースト式簡易コンバーター[1.060N]
        /// </summary>
        [Compatibilty("1.060N")]BoostTypeSimpleConverter,
        /// <summary>
        /// コンバータ
        /// </summary>
        [Compatibilty("1.000A")]Converter,
        /// <summary>
        /// コンバータと多軸ドライブ
        /// </summary>
        [Compatibilty("1.000A")]ConverterMultiAxisDrive,
        /// <summary>
        /// 多軸リアルタイム
        /// </summary>
        [Compatibilty("1.000A")]MultiAxisRealTime,
        /// <summary>
        /// 自由設定
        /// </summary>
        [Compatibilty("1.000A")]FreeSetting,
        /// <summary>
        /// センター設定
        /// </summary>
        [Compatibilty("1.000A")]DensoCenter,
        /// <summary>
        /// ドライブ
        /// </summary>
        [Compatibilty("1.000A")]Drive,
        /// <summary>
        /// 駆動伝達
        /// </summary>
        [Compatibilty("1.000A")]DriveTransmission,
        /// <summary>
        /// 機構
        /// </summary>
        [Compatibilty("1.000A")]Mechanism,
        /// <summary>
        /// 多軸
        /// </summary>
        [Compatibilty("1.000A")]MultiAxes,
        /// <summary>
        /// 多軸（新規作成）
        /// </summary>
        [Compatibilty("1.000A")]MultiAxis,
        /// <summary>
        /// マニピュレータ軸
        /// </summary>
        [Compatibilty("1.000A")]ManipulatorAxes,
        /// <summary>
        /// 簡易マニピュレータ軸
        /// </summary>
        [Compatibilty("1.000A")]SimpleManipulatorAxes,
        /// <summary>
        /// レポート
        /// </summary>
        [Compatibilty("1.000A")]Report,
        /// <summary>
        /// サーボパック
        /// </summary>
        [Compatibilty("1.000A")]ServoPack,
    }
}
