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
    }
}
