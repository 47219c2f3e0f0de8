/*
 * Parses the positioning and speed operation sections into immutable records and turns each
 * positioning row into the corner points of a velocity-time profile. PositioningSettingParser
 * reads one slope record, then exactly ten rows of four consecutive records each, then one
 * operation-state record. SpeedOperationSettingParser reads ten speed rows of two records each,
 * followed by the same kind of operation-state record. The point methods of
 * PositioningSettingPerLine take a settling time and combine the acceleration, positioning,
 * deceleration and dwell times with a feed rate whose sign follows the feed distance.
 */
using System.Collections.Generic;
using System.Linq;
using Sprache;
using SyneRia.Extensions;
using SyneRia.Parser;
using SyneRia.Drawing;
using SyneRia.Math;

namespace Views.Project.Converter.Motsz
{
	public class PositioningSetting
	{
		public PositioningSetting(SlopeUnificationSetting slopeUnificationSettingData, IEnumerable<PositioningSettingPerLine> dataList, OperationSettingState operationStateData)
		{
			SlopeUnificationSettingData = slopeUnificationSettingData;
			DataList = dataList;
			OperationStateData = operationStateData;
		}
		public static Parser<PositioningSetting> PositioningSettingParser
		{
			get
			{
				// Parse.Repeat with a count of 10 needs exactly ten rows, so a section with fewer
				// rows fails the whole parser, and whatever follows the tenth row must parse as
				// the operation-state record.
				return from slopeUnificationSettingData in SlopeUnificationSetting.SlopeUnificationSettingParser
					   from dataList in Parse.Repeat(PositioningSettingPerLine.PositioningSettingPerLineParser, 10)
					   from operationStateData in OperationSettingState.OperationSettingStateParser
					   select new PositioningSetting(slopeUnificationSettingData, dataList, operationStateData);
			}
		}

		public SlopeUnificationSetting SlopeUnificationSettingData { get; }

		public IEnumerable<PositioningSettingPerLine> DataList { get; }

		public OperationSettingState OperationStateData { get; }
	}

	public class SlopeUnificationSetting
	{
		[ParseTarget]
		public SlopeUnificationSetting(int settingState, decimal value)
		{
			SettingState = settingState;
			Value = value;
		}

		public static Parser<SlopeUnificationSetting> SlopeUnificationSettingParser
		{
			get
			{
				return CsvParser.RecordParser<SlopeUnificationSetting>();
			}
		}

		public int SettingState { get; }

		public decimal Value { get; }
	}

	public class PositioningSettingPerLine
	{
		public PositioningSettingPerLine(FeedDistancePart feedDistanceData, AccelerationPart accelerationData, DecelerationPart decelerationData, OperationOption operationOptionData)
		{
			FeedDistanceData = feedDistanceData;
			AccelerationData = accelerationData;
			DecelerationData = decelerationData;
			OperationOptionData = operationOptionData;
		}

		public static Parser<PositioningSettingPerLine> PositioningSettingPerLineParser
		{
			get
			{
				// A row is four CSV records in this fixed order, and if any one of them fails to
				// parse, the whole row fails.
				return from feedDistanceData in FeedDistancePart.FeedDistancePartParser
					from accelerationData in AccelerationPart.AccelerationPartParser
					from decelerationData in DecelerationPart.DecelerationPartParser
					from operationOptionData in OperationOption.OperationOptionParser
					select new PositioningSettingPerLine(feedDistanceData, accelerationData, decelerationData, operationOptionData);
			}
		}

		public FeedDistancePart FeedDistanceData { get; }

		public AccelerationPart AccelerationData { get; }

		public DecelerationPart DecelerationData { get; }

		public OperationOption OperationOptionData { get; }

		/// <summary>
		/// The time axis is AccelerationTime and the speed axis is the signed feed rate. For
		/// example, an acceleration time of 0.2 with a feed rate of 100 and a feed distance of 50
		/// gives (0.2, 100). When there is no acceleration time, the parameterless PointM is
		/// returned.
		/// </summary>
		public PointM CreateAccelerationPoint()
		{
			if (AccelerationData.AccelerationTime != null)
			{
				return new PointM((decimal)AccelerationData.AccelerationTime, CreateFeedRate());
			}
			return new PointM();
		}

		/// <summary>
		/// With SpeedChange Off, the constant segment ends where deceleration and settling begin: a
		/// positioning time of 1.0, a deceleration time of 0.2 and a settling time of 0.05 give
		/// (0.75, 100). Any other SpeedChange state keeps full speed up to the positioning time.
		/// The Off branch also casts DecelerationTime, which throws InvalidOperationException when
		/// that value is null.
		/// </summary>
		public PointM CreateConstantPoint(decimal settlingTime)
		{
			if (FeedDistanceData.PositioningTime != null)
			{
				if(FeedDistanceData.SpeedChange == CheckState.Off)
				{
					return new PointM((decimal)FeedDistanceData.PositioningTime - (decimal)DecelerationData.DecelerationTime - settlingTime, CreateFeedRate());
				}
				else
				{
					return new PointM((decimal)FeedDistanceData.PositioningTime, CreateFeedRate());
				}
			}
			return new PointM();
		}

		public PointM CreateDecelerationPoint(decimal settlingTime)
		{
			// Speed reaches zero at the positioning time minus the settling time, so settling
			// occupies the end of the positioning time; with values of 1.0 and 0.05 this gives
			// (0.95, 0).
			if (DecelerationData.DecelerationTime != null && FeedDistanceData.PositioningTime != null)
			{
				return new PointM((decimal)FeedDistanceData.PositioningTime - settlingTime, 0M);
			}
			return new PointM();
		}
		/// <summary>
		/// The row ends at CreateOperationTime, at zero speed when SpeedChange is Off and still at
		/// the signed feed rate otherwise.
		/// </summary>
		public PointM CreateDwellPoint()
		{
			if (FeedDistanceData.SpeedChange == CheckState.Off)
			{
				return new PointM(CreateOperationTime(), 0M);
			}
			return new PointM(CreateOperationTime(), CreateFeedRate());
		}

		/// <summary>
		/// The result is the positioning time plus the dwell time when SpeedChange is Off (1.0 +
		/// 0.3 = 1.3), the positioning time alone for any other state, and the dwell time alone
		/// when there is no positioning time. The branches that cast DwellTime throw when it is
		/// null.
		/// </summary>
		public decimal CreateOperationTime()
		{
			if(FeedDistanceData.PositioningTime != null)
			{
				if(FeedDistanceData.SpeedChange == CheckState.Off)
				{
					return (decimal)FeedDistanceData.PositioningTime + (decimal)DecelerationData.DwellTime;
				}
				else
				{
					return (decimal)FeedDistanceData.PositioningTime;
				}
			}
			else
			{
				return (decimal)DecelerationData.DwellTime;
			}
		}

		/// <summary>
		/// The sign of the feed distance sets the direction: a distance of -30 with a feed rate of
		/// 100 gives -100, and a distance of 0 gives 0 whatever the feed rate is.
		/// </summary>
		private decimal CreateFeedRate()
		{
			if (FeedDistanceData.FeedDistance == 0)
			{
				return 0M;
			}
			else if (FeedDistanceData.FeedDistance > 0)
			{
				return (decimal)AccelerationData.FeedRate;
			}
			else
			{
				return -(decimal)AccelerationData.FeedRate;
			}
		}
	}

	public class FeedDistancePart
	{
		[ParseTarget]
		public FeedDistancePart(CheckState speedChange, decimal? feedDistance, decimal? positioningTime, int positioningTimeBackColor)
		{
			SpeedChange = speedChange;
			FeedDistance = feedDistance;
			PositioningTime = positioningTime;
			PositioningTimeBackColor = positioningTimeBackColor;
		}

		public static Parser<FeedDistancePart> FeedDistancePartParser
		{
			get
			{
				return CsvParser.RecordParser<FeedDistancePart>();
			}
		}

		public CheckState SpeedChange { get; }

		public decimal? FeedDistance { get; }

		public decimal? PositioningTime { get; }

		public int PositioningTimeBackColor { get; }
	}


	public class AccelerationPart
	{
		[ParseTarget]
		public AccelerationPart(decimal? feedRate, int feedRateBackColor, decimal? accelerationTime, int accelerationBackColor)
		{
			FeedRate = feedRate;
			FeedRateBackColor = feedRateBackColor;
			AccelerationTime = accelerationTime;
			AccelerationBackColor = accelerationBackColor;
		}

		public static Parser<AccelerationPart> AccelerationPartParser
		{
			get
			{
				return CsvParser.RecordParser<AccelerationPart>();
			}
		}

		public decimal? FeedRate { get; }

		public int FeedRateBackColor { get; }

		public decimal? AccelerationTime { get;}

		public int AccelerationBackColor { get; }
	}

	public class DecelerationPart
	{
		[ParseTarget]
		public DecelerationPart(decimal? decelerationTime, int decelerationBackColor, decimal? dwellTime)
		{
			DecelerationTime = decelerationTime;
			DecelerationBackColor = decelerationBackColor;
			DwellTime = dwellTime;
		}

		public static Parser<DecelerationPart> DecelerationPartParser
		{
			get
			{
				return CsvParser.RecordParser<DecelerationPart>();
			}
		}

		public decimal? DecelerationTime { get; }

		public int DecelerationBackColor { get; }

		public decimal? DwellTime { get; }
	}

	public class OperationOption
	{
		[ParseTarget]
		public OperationOption(CheckState loadMass, CheckState loadStress)
		{
			LoadMass = loadMass;
			LoadStress = loadStress;
		}

		public static Parser<OperationOption> OperationOptionParser
		{
			get
			{
				return CsvParser.RecordParser<OperationOption>();
			}
		}

		public CheckState LoadMass { get; }

		public CheckState LoadStress { get; }
	}

	public class OperationSettingState
	{
		[ParseTarget]
		public OperationSettingState(SpeedUnit feedRateUnitAtTable, SpeedUnit feedRateUnitAtGraph, OperationState settingState)
		{
			FeedRateUnitAtTable = feedRateUnitAtTable;
			FeedRateUnitAtGraph = feedRateUnitAtGraph;
			SettingState = settingState;

		}

		public static Parser<OperationSettingState> OperationSettingStateParser
		{
			get
			{
				return CsvParser.RecordParser<OperationSettingState>();
			}
		}

		public SpeedUnit FeedRateUnitAtTable { get; }

		public SpeedUnit FeedRateUnitAtGraph { get; }

		public OperationState SettingState { get; }
	}

	public class SpeedSetting
	{
		public SpeedSetting(IEnumerable<SpeedSettingPerLine> dataList, OperationSettingState operationState)
		{
			DataList = dataList;
			this.OperationState = operationState;
		}

		public static Parser<SpeedSetting> SpeedOperationSettingParser
		{
			get
			{
				// This needs exactly ten speed rows before the operation-state record; fewer rows
				// make the parser fail.
				return from dataList in Parse.Repeat(SpeedSettingPerLine.SpeedSettingPerLineParser, 10)
					   from operationState in OperationSettingState.OperationSettingStateParser
					   select new SpeedSetting(dataList, operationState);
			}
		}

		public IEnumerable<SpeedSettingPerLine> DataList { get; }

		public OperationSettingState OperationState { get; }
	}

	public class SpeedSettingPerLine
	{
		public SpeedSettingPerLine(SpeedPoint speedPoint, OperationOption operationOption)
		{
			SpeedOperationPointData = speedPoint;
			OperationOptionData = operationOption;
		}

		public static Parser<SpeedSettingPerLine> SpeedSettingPerLineParser
		{
			get
			{
				// SelectMany with a result selector is the method form of a two-clause query: it
				// reads a speed point record, then an option record, and combines them into one
				// row.
				return SpeedPoint.SpeedMotionPointParser.SelectMany(sp => OperationOption.OperationOptionParser, (sp, op) =>new SpeedSettingPerLine(sp, op));
			}
		}

		public SpeedPoint SpeedOperationPointData { get; }

		public OperationOption OperationOptionData { get; }
	}

	public class SpeedPoint
	{
		[ParseTarget]
		public SpeedPoint(decimal? initialSpeed, decimal? endSpeed, decimal? time)
		{
			InitialSpeed = initialSpeed;
			EndSpeed = endSpeed;
			Time = time;
		}
		public static Parser<SpeedPoint> SpeedMotionPointParser
		{
			get
			{
				return CsvParser.RecordParser<SpeedPoint>();
			}
		}
		public decimal? InitialSpeed { get; }

		public decimal? EndSpeed { get;}

		public decimal? Time { get; }
	}
}
