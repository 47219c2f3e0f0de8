/*
 * A RichTextBox that renders a three-level tree of HierarchicalCalculationItem as a single flow
 * document and scrolls to the item selected in a TreeView. When CalculationProcess changes, the
 * document and the number-to-paragraph map are cleared and rebuilt. First- and second-level items
 * become "<<number.caption>>" title paragraphs, with the second level indented. Third-level items
 * become caption paragraphs followed by lines for each of their expressions. Every title or
 * caption paragraph is stored in BlockDictionary under its item Number. A SelectedItem change
 * looks up that Number and brings the paragraph into view. The result-mark styles are fetched on
 * first use and then cached.
 */
using ModelService.Component.Result;
using SyneRia;
using BrareTra.Controls;
using BrareTra.Localization;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Views.Result.View;

/// <summary>
///    計算過程式表示欄を提供します。
/// </summary>
public class HierarchicalExpressionBody : RichTextBox
{
   #region Constants

   /// <summary>
   /// Indents are built from one, two or three copies of this, giving 4, 8 or 12 spaces for titles,
   /// captions and expression lines.
   /// </summary>
   private static readonly string HeadSpace = "    ";
   private static readonly string Equal = " = ";

   #endregion

   #region Readonly & Static Fields

   /// <summary>
   /// The rebuild enumerates the sequence once per change. Changes made to the same collection
   /// afterwards are not shown until a new value is set.
   /// </summary>
   public static readonly DependencyProperty CalculationProcessProperty
      = DependencyProperty.Register(nameof(CalculationProcess), typeof(IEnumerable<HierarchicalCalculationItem>),
                                    typeof(HierarchicalExpressionBody),
                                    new PropertyMetadata(OnCalculationProcessChanged));

   /// <summary>
   /// Only the selected item's Number is used, to find its paragraph in BlockDictionary.
   /// </summary>
   public static readonly DependencyProperty SelectedItemProperty
      = DependencyProperty.Register(nameof(SelectedItem), typeof(HierarchicalCalculationItem),
                                    typeof(HierarchicalExpressionBody), new PropertyMetadata(OnSelectedItemChanged));

   #endregion

   #region Fields

   /// <summary>
   /// These are backing fields for the lazily loaded style properties below. They stay null until a
   /// value line with that result is drawn.
   /// </summary>
   private Style _okResultStyle;
   private Style _warningResultStyle;
   private Style _ngResultStyle;

   #endregion

   #region Constructors & Destructors

   /// <summary>
   ///    HierarchicalExpressionBody クラスのインスタンスを生成します。
   /// </summary>
   public HierarchicalExpressionBody()
   {
      Document = new FlowDocument { LineHeight = 22 };
      // Keys are item Numbers across all three levels. Dictionary.Add throws on a duplicate key,
      // so Numbers must be unique within one process.
      BlockDictionary = new Dictionary<string, Block>();
   }

   #endregion

   #region Properties

   /// <summary>
   ///    計算過程を取得または設定します。
   /// </summary>
   public IEnumerable<HierarchicalCalculationItem> CalculationProcess
   {
      get => (IEnumerable<HierarchicalCalculationItem>)GetValue(CalculationProcessProperty);
      set => SetValue(CalculationProcessProperty, value);
   }


   /// <summary>
   ///    TreeViewで選択している項目を取得または設定します。
   /// </summary>
   public HierarchicalCalculationItem SelectedItem
   {
      get => (HierarchicalCalculationItem)GetValue(SelectedItemProperty);
      set => SetValue(SelectedItemProperty, value);
   }

   private IDictionary<string, Block> BlockDictionary { get; }

   /// <summary>
   /// The lookup runs only once, when an Ok mark is first drawn. FindResource throws if the key
   /// cannot be found from this control.
   /// </summary>
   private Style OkResultStyle =>
      _okResultStyle ??= (Style)FindResource("CalculationProcess.Style.ResultMark.Ok");

   private Style WarningResultStyle =>
      _warningResultStyle ??= (Style)FindResource("CalculationProcess.Style.ResultMark.Warning");

   private Style NgResultStyle =>
      _ngResultStyle ??= (Style)FindResource("CalculationProcess.Style.ResultMark.Ng");

   #endregion

   #region Event Handlers

   private static void OnCalculationProcessChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
   {
      // 計算過程式を文書に追加
      var view = (HierarchicalExpressionBody)d;
      var value = (IEnumerable<HierarchicalCalculationItem>)e.NewValue;
      // Clearing comes first, so a null value leaves an empty document and an empty map.
      view.Clear();
      if (value is not null)
      {
         foreach (var hierarchicalCalculationItem in value)
         {
            // Every Add method writes into the last block, so a paragraph must be added before any
            // of them is called.
            view.NewParagraph();
            view.AddTitle(hierarchicalCalculationItem.Number, hierarchicalCalculationItem.Caption);

            // Only the first two levels get titles. Expressions are read only from the third
            // level, and nothing below the third level is visited.
            foreach (var hierarchicalCalculationItem2 in hierarchicalCalculationItem.Children)
            {
               view.NewParagraph();
               view.AddIndent();
               view.AddTitle(hierarchicalCalculationItem2.Number, hierarchicalCalculationItem2.Caption);

               foreach (var hierarchicalCalculationItem3 in hierarchicalCalculationItem2.Children)
               {
                  view.NewParagraph();
                  // A third-level caption and all its expression lines share one paragraph,
                  // because the expression methods start with LineBreak rather than a new
                  // paragraph.
                  view.AddCaption(hierarchicalCalculationItem3.Number, hierarchicalCalculationItem3.Caption);

                  foreach (var expression in hierarchicalCalculationItem3.Expressions)
                  {
                     view.AddExpression(expression.Symbol, expression.Expression);
                     view.AddAssignedExpression(expression.Symbol, expression.AssignedExpression);
                     view.AddValue(expression.Symbol, expression.Value, expression.Unit, expression.Result,
                                   expression.RpmValue, expression.HzValue);
                  }
               }

               // This empty paragraph follows each second-level group and separates it from the
               // next one.
               view.NewParagraph();
            }
         }
      }
   }


   /// <summary>
   ///    TreeViewで項目を選択した時に呼び出されます。
   /// </summary>
   /// <param name="d"></param>
   /// <param name="e"></param>
   /// <remarks>
   ///    該当項目に移動させる。
   /// </remarks>
   private static void OnSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
   {
      var view = (HierarchicalExpressionBody)d;
      // Nothing happens when the selection is null or its Number was never registered, for example
      // when the selection does not match the items currently shown.
      if (view.SelectedItem != null && view.BlockDictionary.TryGetValue(view.SelectedItem.Number, out var block))
      {
         block.BringIntoView();
      }
   }

   #endregion

   #region Methods

   private void Clear()
   {
      Document.Blocks.Clear();
      BlockDictionary.Clear();
   }

   private void NewParagraph()
   {
      Document.Blocks.Add(new Paragraph());
   }

   private void AddIndent()
   {
      // The cast relies on every block here being a Paragraph. A document with no blocks gives
      // null, and the next line then fails.
      var paragraph = (Paragraph)Document.Blocks.LastBlock;
      paragraph.Inlines.Add(HeadSpace);
   }

   private void AddTitle(string number, string caption)
   {
      var run = new Run();
      run.SetTranslateBinding(Run.TextProperty, caption);

      var paragraph = (Paragraph)Document.Blocks.LastBlock;
      // The paragraph is registered before its text is added, so the key points at the whole title
      // line.
      BlockDictionary.Add(number, paragraph);

      // [<<number.caption>>]形式で表示する
      paragraph.Inlines.Add("<<" + number + ".");
      paragraph.Inlines.Add(run);
      paragraph.Inlines.Add(">>");
   }

   private void AddCaption(string number, string caption)
   {
      var run = new Run();
      run.SetTranslateBinding(Run.TextProperty, caption);

      var paragraph = (Paragraph)Document.Blocks.LastBlock;
      BlockDictionary.Add(number, paragraph);

      // [  number.caption]形式で表示する
      paragraph.Inlines.Add(HeadSpace + HeadSpace);
      // Captions get an 8-space indent and no closing marker, for example "        3.1." followed
      // by the caption.
      paragraph.Inlines.Add(number + ".");
      paragraph.Inlines.Add(run);
   }

   private void AddExpression(MString symbol, MString expression)
   {
      var paragraph = (Paragraph)Document.Blocks.LastBlock;

      // [symbol=expression]形式で表示する

      paragraph.Inlines.Add(new LineBreak());
      paragraph.Inlines.Add(HeadSpace + HeadSpace + HeadSpace);
      // Here the symbol span is created with false, while the assigned-expression and value lines
      // use true.
      paragraph.Inlines.Add(new MSpan(false) { MString = symbol });
      paragraph.Inlines.Add(Equal);
      paragraph.Inlines.Add(new MSpan(false) { MString = expression });
   }

   private void AddAssignedExpression(MString symbol, MString assignedExpression)
   {
      var paragraph = (Paragraph)Document.Blocks.LastBlock;

      // [symbol=assignedExpression]形式で表示する

      paragraph.Inlines.Add(new LineBreak());
      paragraph.Inlines.Add(HeadSpace + HeadSpace + HeadSpace);
      paragraph.Inlines.Add(new MSpan(true) { MString = symbol });
      paragraph.Inlines.Add(Equal);
      paragraph.Inlines.Add(new MSpan(false) { MString = assignedExpression });
   }

   /// <summary>
   /// This writes the line "symbol = value [unit]", followed by a mark when the result is Ok,
   /// Warning or Ng. Any other result adds no mark. Optional rpm and Hz lines follow. For value
   /// "12.5" and unit "mm" the line reads "symbol = 12.5 [mm]". An empty unit still prints "[]".
   /// </summary>
   private void AddValue(MString symbol, string value, string unit, ModelService.Component.Result.Result result,
                         string rpmValue, string hzValue)
   {
      var paragraph = (Paragraph)Document.Blocks.LastBlock;

      // [symbol = value [unit] resultMark]形式で表示する

      // 値
      paragraph.Inlines.Add(new LineBreak());
      paragraph.Inlines.Add(HeadSpace + HeadSpace + HeadSpace);
      paragraph.Inlines.Add(new MSpan(true) { MString = symbol });
      paragraph.Inlines.Add(Equal);
      paragraph.Inlines.Add($"{value} [{unit}]");

      // 評価
      switch (result)
      {
         case ModelService.Component.Result.Result.Ok:
            paragraph.Inlines.Add(new ResultMark("Ok", OkResultStyle));
            break;
         case ModelService.Component.Result.Result.Warning:
            paragraph.Inlines.Add(new ResultMark("Warning", WarningResultStyle));
            break;
         case ModelService.Component.Result.Result.Ng:
            paragraph.Inlines.Add(new ResultMark("Ng", NgResultStyle));
            break;
      }

      // Rpm 単位
      if (!string.IsNullOrEmpty(rpmValue))
      {
         // [symbol = rpmValue]形式で表示する

         // 値
         paragraph.Inlines.Add(new LineBreak());
         paragraph.Inlines.Add(HeadSpace + HeadSpace + HeadSpace);
         paragraph.Inlines.Add(new MSpan(true) { MString = symbol });
         paragraph.Inlines.Add(Equal);
         paragraph.Inlines.Add(rpmValue);
      }

      //Hz 単位
      if (!string.IsNullOrEmpty(hzValue))
      {
         // [symbol = hzValue]形式で表示する

         // 値
         paragraph.Inlines.Add(new LineBreak());
         paragraph.Inlines.Add(HeadSpace + HeadSpace + HeadSpace);
         paragraph.Inlines.Add(new MSpan(true) { MString = symbol });
         paragraph.Inlines.Add(Equal);
         paragraph.Inlines.Add(hzValue);
      }
   }

   #endregion
}
