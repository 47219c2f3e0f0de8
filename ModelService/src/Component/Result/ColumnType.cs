/*
 * Kinds of column in the result data grid, from selection and fix columns to text, numeric and
 * data-bar columns that show a judgement.
 */
namespace ModelService.Component.Result
{
    /// <summary>
    /// データグリッドのカラムタイプ
    /// </summary>
    public enum ColumnType
    {
        /// <summary>
        /// None is the zero value and names no column type.
        /// </summary>
        None,
        /// <summary>選択状態カラム（他のとは少し表現が異なる）</summary>
        Select,
        /// <summary>選択状態固定用カラム</summary>
        Fix,
        /// <summary>判定カラム</summary>
        Result,
        /// <summary>モーターの種類カラム</summary>
        MotorKind,
        /// <summary>モーターの名称カラム</summary>
        Motor,
        /// <summary>文字列カラム</summary>
        Text,
        /// <summary>数値カラム</summary>
        Numeric,
        /// <summary>出力率や定格効率率など判定表現するデータバーカラム</summary>
        DataBar,
        /// <summary>出力率や定格効率率など判定表現するデータバーカラム。ただし、判定もので変化し、範囲外にも変化する</summary>
        DisplayOnNgDataBar,
    }
}
