/*
 * A RichTextBox that renders a CalculationProcess as a flow document. Each time the
 * CalculationProcess dependency property changes, the callback clears the document through
 * CalculationItemsBlockHelper. If the new process can be shown, it writes one paragraph per item:
 * a caption, then an expression line, an assigned-expression line and a value line for each
 * expression. The three result-mark styles are looked up from resources on every rebuild and
 * passed to the helper for the value lines.
 */
using ModelService.Component.Result;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Views.Result.View;

/// <summary>
///    計算過程式表示欄を提供します。
/// </summary>
public class CalculationItemsBlock : RichTextBox
{
   #region Readonly & Static Fields

   /// <summary>
   /// The change callback rebuilds the whole document, so any edit to this property discards
   /// everything shown before.
   /// </summary>
   public static readonly DependencyProperty CalculationProcessProperty
      = DependencyProperty.Register(nameof(CalculationProcess), typeof(CalculationProcess),
                                    typeof(CalculationItemsBlock),
                                    new PropertyMetadata(OnCalculationProcessChanged));

   #endregion

   #region Constructors & Destructors

   /// <summary>
   ///    CalculationItemsBlock クラスのインスタンスを生成します。
   /// </summary>
   public CalculationItemsBlock()
   {
      // Every line in the document uses a fixed height of 22, whatever its font size.
      Document = new FlowDocument { LineHeight = 22 };
   }

   #endregion

   #region Properties

   public CalculationProcess CalculationProcess
   {
      get => (CalculationProcess)GetValue(CalculationProcessProperty);
      set => SetValue(CalculationProcessProperty, value);
   }

   #endregion

   #region Event Handlers

   private static void OnCalculationProcessChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
   {
      var view = (CalculationItemsBlock)d;
      var calculationProcess = (CalculationProcess)e.NewValue;
      CalculationItemsBlockHelper.Clear(view);
      // The property pattern also rejects null, so a null process leaves the cleared document
      // empty.
      if (calculationProcess is { CanShowCalculationProcess: true })
      {
         // FindResource throws when a key is not found, so these three style keys must be
         // reachable from this control before a showable process is set.
         var okResultStyle = (Style)view.FindResource("CalculationProcess.Style.ResultMark.Ok");
         var warningResultStyle = (Style)view.FindResource("CalculationProcess.Style.ResultMark.Warning");
         var ngResultStyle = (Style)view.FindResource("CalculationProcess.Style.ResultMark.Ng");
         foreach (var item in calculationProcess.Items)
         {
            CalculationItemsBlockHelper.NewParagraph(view);
            CalculationItemsBlockHelper.AddCaption(view, item.Number, item.Caption);
            foreach (var expression in item.Expressions)
            {
               CalculationItemsBlockHelper.AddExpression(view, expression.Symbol, expression.Expression);
               CalculationItemsBlockHelper.AddAssignedExpression(view, expression.Symbol, expression.AssignedExpression);
               CalculationItemsBlockHelper.AddValue(view, expression.Symbol, expression.Value, expression.Unit,
                                                    expression.Result, okResultStyle, warningResultStyle,
                                                    ngResultStyle);
            }
         }
      }
   }

   #endregion
}
