/*
 * Keeps the saved layout of the hierarchical calculation process window: its placement and four
 * grid lengths for the tree and expression columns and the symbol and expression rows. The
 * GridLength properties are not data members themselves. Just before serialization, OnSerializing
 * copies them into private SerializableGridLength properties, which are stored under the public
 * names. OnDeserialized copies those stored values back. New instances start from star lengths
 * that give the tree and symbols parts one share against three for the expression parts.
 */
using BrareTra;
using System.Runtime.Serialization;
using System.Windows;
using Views.Common;

namespace Views.Result.View;

/// <summary>
///    HierarchicalCalculationProcessView の状態の管理機能を提供します。
/// </summary>
[DataContract(Namespace = "")]
public sealed class HierarchicalCalculationProcessViewState : ViewStateAbs
{
   #region Constructors & Destructors

   /// <summary>
   ///    HierarchicalCalculationProcessViewState クラスのインスタンスを生成します。
   /// </summary>
   public HierarchicalCalculationProcessViewState()
   {
      // Reset does not touch Placement, so this line is the only place a new instance gets one.
      Placement = new WindowPlacement();
      Reset();
   }

   #endregion

   #region Properties

   /// <summary>
   /// Order 0 writes the placement before the four lengths, which follow in orders 1 to 4.
   /// </summary>
   [DataMember(Order = 0)]
   public WindowPlacement Placement { get; set; }

   public GridLength TreeWidth
   {
      get => _treeWidth;
      set => Set(ref _treeWidth, value);
   }

   public GridLength ExpressionWidth
   {
      get => _expressionWidth;
      set => Set(ref _expressionWidth, value);
   }

   public GridLength SymbolsHeight
   {
      get => _symbolsHeight;
      set => Set(ref _symbolsHeight, value);
   }

   public GridLength ExpressionHeight
   {
      get => _expressionHeight;
      set => Set(ref _expressionHeight, value);
   }

   /// <summary>
   /// The stored element is named "TreeWidth", matching the public property, even though the value
   /// written is the SerializableGridLength wrapper.
   /// </summary>
   [DataMember(Order = 1, Name = nameof(TreeWidth))]
   private SerializableGridLength TreeWidthValue { get; set; }

   [DataMember(Order = 2, Name = nameof(ExpressionWidth))]
   private SerializableGridLength ExpressionWidthValue { get; set; }

   [DataMember(Order = 3, Name = nameof(SymbolsHeight))]
   private SerializableGridLength SymbolsHeightValue { get; set; }

   [DataMember(Order = 4, Name = nameof(ExpressionHeight))]
   private SerializableGridLength ExpressionHeightValue { get; set; }

   #endregion

   #region Methods

   /// <summary>
   ///    プロパティの値をすべて初期状態に戻します。
   /// </summary>
   /// <remarks>
   ///    TreeWidth, ExpressionWidth, SymbolsHeight, ExpressionHeight が初期化されます。
   /// </remarks>
   public override void Reset()
   {
      // With 1* for the tree and 3* for the expression column, the tree gets 1/(1+3) = 25% of the
      // shared width and the expression column 75%. The two heights split the same way.
      TreeWidth = InitialTreeWidth;
      ExpressionWidth = InitialExpressionWidth;
      SymbolsHeight = InitialSymbolsHeight;
      ExpressionHeight = InitialExpressionHeight;
   }

   /// <summary>
   ///    シリアル化の直前に、保存用の値を設定します。
   /// </summary>
   /// <param name="context">シリアル化の StreamingContext</param>
   [OnSerializing]
   private void OnSerializing(StreamingContext context)
   {
      // A fresh wrapper is built from the current value on every serialization, so the stored data
      // always reflects the lengths at save time.
      TreeWidthValue = new SerializableGridLength(TreeWidth);
      ExpressionWidthValue = new SerializableGridLength(ExpressionWidth);
      SymbolsHeightValue = new SerializableGridLength(SymbolsHeight);
      ExpressionHeightValue = new SerializableGridLength(ExpressionHeight);
   }

   /// <summary>
   ///    逆シリアル化の後に、保存された値からプロパティを復元します。
   /// </summary>
   /// <param name="context">逆シリアル化の StreamingContext</param>
   [OnDeserialized]
   private void OnDeserialized(StreamingContext context)
   {
      // These assignments go through the public setters, so restored values pass through Set just
      // like values changed at run time.
      TreeWidth = TreeWidthValue.ToGridLength();
      ExpressionWidth = ExpressionWidthValue.ToGridLength();
      SymbolsHeight = SymbolsHeightValue.ToGridLength();
      ExpressionHeight = ExpressionHeightValue.ToGridLength();
   }

   #endregion

   #region Fields

   /// <summary>
   /// These static defaults are shared by all instances and are read only by Reset.
   /// </summary>
   private static readonly GridLength InitialTreeWidth = new(1, GridUnitType.Star);
   private static readonly GridLength InitialExpressionWidth = new(3, GridUnitType.Star);
   private static readonly GridLength InitialSymbolsHeight = new(1, GridUnitType.Star);
   private static readonly GridLength InitialExpressionHeight = new(3, GridUnitType.Star);
   private GridLength _treeWidth;
   private GridLength _expressionWidth;
   private GridLength _symbolsHeight;
   private GridLength _expressionHeight;

   #endregion
}
