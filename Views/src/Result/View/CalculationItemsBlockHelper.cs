/*
 * Builds the text of a CalculationItemsBlock one paragraph at a time. Clear empties the document
 * and NewParagraph starts an item. AddCaption and the three expression methods then append to the
 * last block, cast to a Paragraph, so they need a NewParagraph call after each Clear. The
 * expression methods each start on a new line indented by HeadSpace, giving a caption line
 * followed by one line per expression.
 */
using System.Windows;
using System.Windows.Documents;
using BrareTra.Controls;
using BrareTra.Localization;
using SyneRia;

namespace Views.Result.View;

/// <summary>
///    計算過程式表示欄（CalculationItemsBlock）に文書を組み立てます。
/// </summary>
/// <remarks>
///    The flat counterpart of HierarchicalExpressionBody's own methods: one paragraph per item,
///    the item's expressions appended to it after line breaks.
/// </remarks>
public static class CalculationItemsBlockHelper
{
   /// <summary>
   /// Indentation unit.
   /// </summary>
   private static readonly string HeadSpace = "    ";
   private static readonly string Equal = " = ";

   /// <summary>
   ///    文書を空にします。
   /// </summary>
   public static void Clear(CalculationItemsBlock view)
   {
      view.Document.Blocks.Clear();
   }

   /// <summary>
   ///    段落を追加します。
   /// </summary>
   public static void NewParagraph(CalculationItemsBlock view)
   {
      view.Document.Blocks.Add(new Paragraph());
   }

   /// <summary>
   ///    [number.caption]形式で項目名を表示します。
   /// </summary>
   public static void AddCaption(CalculationItemsBlock view, int number, string caption)
   {
      var run = new Run();
      // The caption is set through a translate binding rather than as plain text, so it is passed
      // as the translation key.
      run.SetTranslateBinding(Run.TextProperty, caption);

      // Number and caption run together with no space between them: number 3 gives "3." directly
      // before the translated caption.
      var paragraph = (Paragraph)view.Document.Blocks.LastBlock;
      paragraph.Inlines.Add(number + ".");
      paragraph.Inlines.Add(run);
   }

   /// <summary>
   ///    [symbol=expression]形式で計算式を表示します。
   /// </summary>
   public static void AddExpression(CalculationItemsBlock view, MString symbol, MString expression)
   {
      var paragraph = (Paragraph)view.Document.Blocks.LastBlock;
      // Each expression gets its own line under the caption, so one item can hold any number of
      // expression and value lines.
      paragraph.Inlines.Add(new LineBreak());
      paragraph.Inlines.Add(HeadSpace);
      paragraph.Inlines.Add(new MSpan(false) { MString = symbol });
      paragraph.Inlines.Add(Equal);
      paragraph.Inlines.Add(new MSpan(false) { MString = expression });
   }

   /// <summary>
   ///    [symbol=assignedExpression]形式で値を代入した式を表示します。記号は空白で位置だけ揃えます。
   /// </summary>
   public static void AddAssignedExpression(CalculationItemsBlock view, MString symbol, MString assignedExpression)
   {
      var paragraph = (Paragraph)view.Document.Blocks.LastBlock;
      paragraph.Inlines.Add(new LineBreak());
      paragraph.Inlines.Add(HeadSpace);
      paragraph.Inlines.Add(new MSpan(true) { MString = symbol });
      paragraph.Inlines.Add(Equal);
      paragraph.Inlines.Add(new MSpan(false) { MString = assignedExpression });
   }

   /// <summary>
   ///    [symbol = value [unit] resultMark]形式で値と評価を表示します。
   /// </summary>
   public static void AddValue(CalculationItemsBlock view, MString symbol, string value, string unit,
                               ModelService.Component.Result.Result result,
                               Style okResultStyle, Style warningResultStyle, Style ngResultStyle)
   {
      var paragraph = (Paragraph)view.Document.Blocks.LastBlock;
      paragraph.Inlines.Add(new LineBreak());
      paragraph.Inlines.Add(HeadSpace);
      paragraph.Inlines.Add(new MSpan(true) { MString = symbol });
      paragraph.Inlines.Add(Equal);
      // Value and unit are joined as text with the unit in brackets: value "12.5" and unit "W"
      // show as "12.5 [W]".
      paragraph.Inlines.Add($"{value} [{unit}]");

      // A result other than Ok, Warning or Ng matches no case, so the line ends after the unit
      // with no mark.
      switch (result)
      {
         case ModelService.Component.Result.Result.Ok:
            paragraph.Inlines.Add(new ResultMark("Ok", okResultStyle));
            break;
         case ModelService.Component.Result.Result.Warning:
            paragraph.Inlines.Add(new ResultMark("Warning", warningResultStyle));
            break;
         case ModelService.Component.Result.Result.Ng:
            paragraph.Inlines.Add(new ResultMark("Ng", ngResultStyle));
            break;
      }
   }
}
