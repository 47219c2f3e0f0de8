/*
 * Combines a result, a model and an option part into one selection record read in that fixed
 * order.
 */
using System;

using Sprache;

using SyneRia.Parser;


namespace Views.Project.Converter.Sw2Sel
{
	/// <summary>
	/// 1行の記録を持っている
	/// </summary>
	public class SelectionResult
	{
		public SelectionResult(ResultPart resultData,ModelPart modelData,OptionPart optionData)
		{
			this.ResultData = resultData;
			ModelData = modelData;
			OptionData = optionData;
		}
		/// カンマで区切られた１行からデータを取り出す解析処理です。
		public static Parser<SelectionResult> SelectionResultParser {
			get
			{
				// Sprache runs the three parsers in sequence, each starting where the last
				// stopped; if any fails, the whole parse fails and no SelectionResult is built. A
				// new parser is composed on every get.
				return
					from r1 in ResultPart.ResultPartParser
					from r2 in ModelPart.ModelPartParser
					from r3 in OptionPart.OptionPartParser
					select new SelectionResult(r1, r2, r3);
			}
		}

		/// <summary>選定結果</summary>
		public ResultPart ResultData { get; }
		/// <summary>モデル</summary>
		public ModelPart ModelData { get; }
		/// <summary>オプション型式</summary>
		public OptionPart OptionData { get; }


	}
}
