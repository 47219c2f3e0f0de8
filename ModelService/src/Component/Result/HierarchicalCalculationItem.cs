/*
 * Holds one node of a calculation tree: a number, a caption and a sequence of expressions, with
 * nested nodes in Children. A whole hierarchy is built bottom-up by passing finished child
 * sequences into each parent's constructor.
 */
using System.Collections.Generic;

namespace ModelService.Component.Result
{
	public class HierarchicalCalculationItem
	{
		public HierarchicalCalculationItem(string number, string caption, IEnumerable<CalculationExpression> expressions, IEnumerable<HierarchicalCalculationItem> children)
		{
			Number = number;
			Caption = caption;
			Expressions = expressions;
			Children = children;
		}

		public string Number
		{
			get;
			private set;
		}

		public string Caption
		{
			get;
			private set;
		}

		public IEnumerable<CalculationExpression> Expressions
		{
			get;
			private set;
		}

		public IEnumerable<HierarchicalCalculationItem> Children
		{
			get;
			private set;
		}
	}
}
