using SyneRia.Core;

namespace ModelService.Component.Unit
{
    /// <summary>
    /// コンバートルールの実装モデルのインターフェース
    /// </summary>
    public interface IUnit
    {
        /// <summary>
        /// 表示テキスト
        /// </summary>
        string Text{ get; }

        /// <summary>
        /// 現在の時点での値型へ変換
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        StandardValue ConvertToStandardValue(decimal value);

        /// <summary>
        /// 現在の時点での値型へ変換
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        decimal ConvertFromStandardValue(StandardValue value);
    }
}
