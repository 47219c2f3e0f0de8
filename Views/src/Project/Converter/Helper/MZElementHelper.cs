/*
 * Extension methods that write an Element's standard value through its ValueProvider without
 * raising change notification. SetValue overwrites the value, while Subtraction replaces it with
 * the current value minus the argument.
 */
using ModelService.Component;

namespace Views.Project.Converter.Helper
{
    /// <summary>
    /// 基本諸元情報入力関連のヘルパークラス
    /// </summary>
    public static class MZElementHelper
    {
        /// <summary>
        /// 引数に渡された値から計算結果を求める。
        /// </summary>
        public static void SetValue<T>(this T elem, StandardValue value) where T : Element
        {
            // Uses the no-notify setter, so nothing bound to the element is told that the value
            // changed.
            elem.ValueProvider.SetStandardValueNotNotify(value);
        }

        /// <summary>
        /// 引数に渡された値から計算結果を求める。
        /// </summary>
        public static void Subtraction<T>(this T elem, StandardValue value) where T : Element
        {
            // Reads the current value first; for example, a current value of 10 with an argument
            // of 3 stores 7.
            var standardValue = elem.ValueProvider.StandardValue;
            elem.ValueProvider.SetStandardValueNotNotify(standardValue - value);
        }
    }
}
