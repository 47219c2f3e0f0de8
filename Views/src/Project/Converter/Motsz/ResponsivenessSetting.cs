/*
 * Holds the responsiveness record, a selected index and an optional settling time, read by a CSV
 * record parser that is rebuilt from CsvParser on every read of the static property.
 */
using SyneRia.Parser;
using SyneRia.Extensions;
using Sprache;

namespace Views.Project.Converter.Motsz
{
	public class ResponsivenessSetting
	{
		[ParseTarget]
		public ResponsivenessSetting(int selectIndex, decimal? settlingTime)
		{
			SelectIndex = selectIndex;
			SettlingTime = settlingTime;
		}

		public static Parser<ResponsivenessSetting> ResponsivenessSettingParser
		{
			get
			{
				return CsvParser.RecordParser<ResponsivenessSetting>();
			}
		}

		public int SelectIndex { get; }

		public decimal? SettlingTime { get; }

	}
}
