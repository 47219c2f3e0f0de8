using System;
namespace ModelService.Component.Motion
{
    /// <summary>
    /// 入力方式タイプの統一したインターフェース
    /// Vmに属するモデル関係のインターフェースと入力タイプ信頼の方針
    /// </summary>
    public interface ISectionInputType
    {
        /// <summary>
        /// タイプ取得
        /// </summary>
        /// <returns></returns>
        object GetInputType();

        /// <summary>
        /// Takes an object because each input type uses its own enum, which GetEnumType reports.
        /// </summary>
        void SetInputType(object value);

        /// <summary>
        /// 有効状態かどうか
        /// </summary>
        /// <returns></returns>
        bool GetIsEnabled();

        /// <summary>
        /// Enum　取得
        /// </summary>
        /// <returns></returns>
        Type GetEnumType();
    }
}
