using SyneRia.Core;

namespace ModelService.Calculation
{
	/// <summary>
	/// DistancePerRev 型です。
	/// 0 より大きい decimal を値に持つことが保証されています。
	/// </summary>
	public class DistancePerRev
	{
		/// <param name="val">DistancePerRev型の値にしたいdecimal。</param>
		public DistancePerRev(decimal val)
		{
			// Zero or a negative input does not throw; it yields None, so callers must check Value
			// before use.
			this.Value = Option.AsOption(val > decimal.Zero, () => val);
		}

		/// <summary>
		/// DistancePerRev型から変換された decimal 値。
		/// </summary>
		public Option<decimal> Value { get; }
	}
}
