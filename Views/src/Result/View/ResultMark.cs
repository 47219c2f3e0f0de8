using System.Windows;
using System.Windows.Documents;
using BrareTra.Localization;

namespace Views.Result.View;

/// <summary>
///    計算過程の評価結果（Ok, Warning, Ng）の表示を提供します。
/// </summary>
/// <remarks>
///    The caption is a translation key; the style gives the mark its look.
/// </remarks>
public class ResultMark : Run
{
   /// <summary>
   ///    ResultMark クラスのインスタンスを生成します。
   /// </summary>
   /// <param name="caption">表示する評価の翻訳キー</param>
   /// <param name="style">表示スタイル</param>
   public ResultMark(string caption, Style style)
   {
      Style = style;
      this.SetTranslateBinding(TextProperty, caption);
   }
}
