/*
 * Builds the tag objects used to save selection data. CreateRoot assembles the common, axis and
 * selection tags from a project name, notes and groups. CreateCommonConverterTag, CreateDriveTag
 * and CreateMotorItem each turn one result item into converter, drive or motor data. Values are
 * read from the item's column values and from its motorize key, which is taken from the item
 * directly or, for group results, from a multi-axis amp's target amp. Names are parsed with
 * regular expressions and substring searches to split out series, capacity, counts and resistor
 * parts, and most builders take separate paths for servo and inverter keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using SyneRia.Core;
using ModelService.Component.MModel;
using ModelService.Component.Result;
using ModelService.Calculation;
using SyneRia.Extensions;
using SyneRia.Localization;

namespace ModelService.Component.Tools.SelectionTool
{
	/// <summary>
	/// 選定資料保存ツールのヘルパー
	/// </summary>
	public static class SelectionToolHelper
	{
		// ConnectionModeSelectionで使用する特別な文字列
		private const string HarmonicSuppressionMode = "HarmonicSuppressionMode";

		// MotorTypeで使用する配列の値
		private const string InductionMotor = "InductionMotor";
		/// <summary>
		/// GetMotorType returns these strings in place of the enum names for three inverter motor
		/// types, and CreateMotorItem uses the induction value to decide whether rated current and
		/// capacity are written.
		/// </summary>
		private const string PMSensorless = "PMSensorless";
		private const string IPMMotor = "IPMMotor";

		/// <summary>
		/// SelectionToolでデータ保存を行う為のヘルパーを作成する
		/// </summary>
		/// <param name="prjName">プロジェクト名</param>
		/// <param name="notes">メモ欄に記載する内容</param>
		/// <param name="groups">グループ情報</param>
		public static SaveDataRoot CreateRoot(string prjName, string notes, IEnumerable<GroupComposition> groups)
		{
			// Each argument feeds exactly one tag, and the selection tag is always created empty.
			return new SaveDataRoot(CreateCommonTag(prjName, notes), CreateAxisTag(groups), CreateSelectionTag());
		}

		/// <summary>
		/// 仕様書に記載のない、eLearningで使用するCommonタグを作成する
		/// </summary>
		/// <param name="prjName">プロジェクト名</param>
		/// <param name="notes">メモ欄に記載する内容</param>
		private static CommonTag CreateCommonTag(string prjName, string notes)
		{
			return new CommonTag(prjName, notes);
		}

		/// <summary>
		/// Axisタグを作成する
		/// </summary>
		/// <param name="groups">処理対象</param>
		private static AxisTag CreateAxisTag(IEnumerable<GroupComposition> groups)
		{
			var tags = new AxisTag();
			tags.AddRange(groups);
			return tags;
		}

		/// <summary>
		/// Selectionタグを作成する
		/// </summary>
		private static SelectionTag CreateSelectionTag()
		{
			return new SelectionTag();
		}

		/// <summary>
		/// DriveタグのConverterを作成する
		/// </summary>
		/// <param name="resultItem">作成の処理対象</param>
		public static CommonConverterTag CreateCommonConverterTag(ResultItemAbs resultItem)
		{
			// The name comes from the model-name column for group results, the converter unit
			// column for servo keys, and the regenerative option column otherwise; the series
			// checks below are plain substring tests on that text.
			var name = GetCommonConverterName(resultItem);

			// The checks run in order and the first series contained in the name wins, so a name
			// containing two series constants takes the earlier branch.
			if(name.Contains(PeripheralHelper.SeriesNameMRCV))
			{
				return new CommonConverterTag(name, PeripheralHelper.SeriesNameMRCV);
			}
			else if(name.Contains(PeripheralHelper.SeriesNameMRCM))
			{
				return new CommonConverterTag(name, PeripheralHelper.SeriesNameMRCM);
			}
			else if(name.Contains(PeripheralHelper.SeriesNameMRCR))
			{
				return new CommonConverterTag(name, PeripheralHelper.SeriesNameMRCR);
			}
			else if(name.Contains(PeripheralHelper.SeriesNameFRXC))
			{
				// Only this branch reads the connection mode, converter info, temperature derating
				// and reactor columns; with harmonic suppression on, the converter's alternative
				// name is used instead of its name.
				var mode = GetConnectionMode(resultItem);
				var convInfo = GetConvertInfo(resultItem, name);
				var displayName = mode == HarmonicSuppressionMode ? convInfo.AlternativeName : convInfo.Name;
				// fullnameだと125kwのとき意図した値にならないのでcapacityを使う
				var capacity = Regex.Match(displayName, @"\d+\.?\d*").Value;
				// The pattern can match zero characters, so this yields the leading digits of the
				// value, or an empty string when the value does not start with a digit.
				var ambientTemperature = Regex.Match(((TextValue)resultItem.ColumnValues[GroupResultList.TemperatureDeratingSelection]).Value, @"\d*").Value;
				var dedicatedReactor = resultItem.ColumnValues[GroupResultList.DedicatedReactor].DisplayValue;
				return new CommonConverterTag(name, PeripheralHelper.SeriesNameFRXC, capacity, mode, ambientTemperature, dedicatedReactor);
			}
			else if(name.Contains(PeripheralHelper.SeriesNameMTRC))
			{
				// The series name is removed first so that digits inside the series name itself
				// are not taken as the capacity; mode, temperature and reactor stay empty.
				var s = Regex.Match(Regex.Replace(name, PeripheralHelper.SeriesNameMTRC, string.Empty), @"\d+\.?\d*").Value;
				return new CommonConverterTag(name, PeripheralHelper.SeriesNameMTRC, s, string.Empty, string.Empty, string.Empty);
			}
			else if(name.Contains(PeripheralHelper.SeriesNameFRHC2))
			{
				var s = Regex.Match(Regex.Replace(name, PeripheralHelper.SeriesNameFRHC2, string.Empty), @"\d+\.?\d*").Value;
				return new CommonConverterTag(name, PeripheralHelper.SeriesNameFRHC2, s, string.Empty, string.Empty, string.Empty);
			}
			else
			{
				// A name that contains none of the series gives a default-constructed tag.
				return new CommonConverterTag();
			}
		}

		/// <summary>
		/// DriveタグのConverterの表示文字列を取得する
		/// </summary>
		/// <param name="resultItem">対象</param>
		private static string GetCommonConverterName(ResultItemAbs resultItem)
		{
			if(resultItem.IsGroupResult())
			{
				return resultItem.ColumnValues[GroupResultList.ModelName].DisplayValue;
			}

			if(resultItem.MotorizeKey is MotorizeKeyServo)
			{
				return resultItem.ColumnValues[ResultList.ConverterUnit].DisplayValue;
			}
			else
			{
				return resultItem.ColumnValues[ResultList.RegenerativeOption].DisplayValue;
			}
		}

		/// <summary>
		/// DriveタグのConverter情報を取得する
		/// </summary>
		/// <param name="resultItem">Converter情報を取得する対象</param>
		/// <param name="name">入力内容</param>
		/// <returns>nameと選定条件に一致したConverter情報</returns>
		private static MultifunctionConverterInfo GetConvertInfo(ResultItemAbs resultItem, string name)
		{
			if(resultItem.IsGroupResult())
			{
				// Group results carry the converter directly in their key; a group result whose
				// key is any other type makes this cast throw InvalidCastException.
				return ((MotorizeKeyMultifunctionConverter) resultItem.MotorizeKey).MultifunctionConverter;
			}

			if(resultItem.MotorizeKey is MotorizeKeyInverter)
			{
				// Flattens the nested converter collections and requires exactly one entry with a
				// matching name and the inverter's selection mode; Single throws when there is no
				// match or more than one.
				return ApplicationInfo.MultifunctionConverterCollection.SelectMany(cs => cs).Single(c => c.IsSameName(name) && c.SelectionCondition == ((MotorizeKeyInverter) resultItem.MotorizeKey).ConverterSelectionMode);
			}
			else
			{
				// Any other key type, such as a servo key, gets the Unknown placeholder.
				return MultifunctionConverterInfo.Unknown;
			}
		}

		/// <summary>
		/// 高調波対策モードの判定
		/// </summary>
		/// <param name="resultItem">処理対象</param>
		/// <returns>HarmonicSuppressionMode または 元の値</returns>
		private static string GetConnectionMode(ResultItemAbs resultItem)
		{
			// Harmonic suppression overrides the selected connection mode: when the column reads
			// "Enabled", the fixed mode string is returned and ConnectionModeSelection is not
			// read.
			if(((TextValue) resultItem.ColumnValues[GroupResultList.HarmonicSuppression]).Value == "Enabled")
			{
				return HarmonicSuppressionMode;
			}
			else
			{
                return ((TextValue)resultItem.ColumnValues[GroupResultList.ConnectionModeSelection]).Value;
			}
		}

		/// <summary>
		/// DriveタグのDrive/Bus/HiSingle/OD/Voltage/NumberOfMotor/MultipleRating/ControlMethod/Modelを作成する
		/// </summary>
		/// <param name="resultItem">処理の対象</param>
		public static DriveTag CreateDriveTag(ResultItemAbs resultItem)
		{
			// The motor slot is always an empty MotorTag; motor data is produced separately by
			// CreateMotorItem.
			return new DriveTag(CreateDriveItem(resultItem.GetMotorizeKey()), CreateRegenerativeOptionTag(resultItem), new MotorTag(), CreateOptionTag(resultItem));
		}

		/// <summary>
		/// DriveタグのDrive/Bus/HiSingle/OD/Voltage/NumberOfMotor/MultipleRating/ControlMethod/Modelを作成する
		/// </summary>
		/// <param name="key">処理の対象</param>
		private static DriveItem CreateDriveItem(MotorizeAxisKeyAbs key)
		{
			// Amp drive info marks the servo path; any other key is treated as an inverter key
			// below.
			var drvKeyAmp = key.DriveInfo as AmpInfo;
			if(drvKeyAmp != null)
			{
				// The drive name must contain an underscore, because the fourth field takes the
				// text before the first one and Substring throws when IndexOf returns -1.
				var drvName = drvKeyAmp.NameWithoutModelSymbol;
				// The model field is the longest prefix of the series name found in the drive
				// name, followed by all supported model symbols joined with "/".
				var supportedModel = key.ValidDriveType.ModelSymbols;
				return new DriveItem(
					"SV",
					key.DriveDisplayName,
					GetBaseSeries(key.DriveSeriesName, drvName) + supportedModel.Join("/"),
					drvName.Substring(0, drvName.IndexOf('_')),
                    ((MotorizeKeyServo)key).PowerSupplyVoltage.ToString(),
					supportedModel);
			}

			var drvKeyInv = key as MotorizeKeyInverter;
			// This suffix is appended to both the series and model strings built below.
			var specialType = DriveInfoHelper.GetSpecialTypeOfModelType(drvKeyInv.DriveSeriesName);

			// The kind is "SSV" when the series' group type is SensorLess and "INV" otherwise, and
			// Single requires exactly one series entry with this name. The series pattern keeps a
			// letter and three digits with an optional EX, and the model pattern adds a capacity
			// ending in K; each is empty when the display name does not match. Hyphens are
			// stripped from every model symbol.
			return new DriveItem(
				ApplicationInfo.InvSeriesInfo.Single(si => si.InvSeriesName == key.DriveSeriesName).GroupType == MotorDriveSelection.GroupType.SensorLess ? "SSV" : "INV",
				key.DriveDisplayName,
				Regex.Match(drvKeyInv.DriveDisplayName, @"FR-[ADEF]\d\d\d(EX)?").Value + specialType,
				Regex.Match(drvKeyInv.DriveDisplayName, @"FR-[ADEF]\d\d\d(EX)?-\d+\.?\d*K").Value + specialType,
				drvKeyInv.Volt.ToString(),
				drvKeyInv.DriveInfo.Output.ToString(),
				GetMultipleRating(drvKeyInv),
				drvKeyInv.ControlMethod.ToString(),
				key.ValidDriveType.ModelSymbols.Select(symbol => symbol.Replace(@"-", string.Empty)));
		}

		/// <summary>
		/// searchStrからinputStrから何文字取り出し値によってbaseSeriesにsearchStrを取り出す文字列を何文字から始めるか判定する
		/// </summary>
		/// <param name="searchStr">検索文字列</param>
		/// <param name="inputStr">検査文字列</param>
		private static string GetBaseSeries(string searchStr, string inputStr)
		{
			// Returns the longest prefix of searchStr that inputStr contains, e.g. "HG-K" for
			// "HG-KR" against "HG-KN13". If the whole string is contained, the loop ends and this
			// returns the full string.
			for(int i = 1; i <= searchStr.Length; i++)
			{
				// 指定文字を取り出す。
				var str = searchStr.Substring(0, i);
				// Contains matches anywhere in inputStr, not only at its start, so a prefix found
				// in the middle of the drive name also counts.
				if(!inputStr.Contains(str))
				{
					return i == 1 ? string.Empty : searchStr.Substring(0, i - 1);
				}
			}

			// An empty searchStr skips the loop and is returned unchanged.
			return searchStr;
		}

		/// <summary>
		/// MultipleRating値を取得する
		/// </summary>
		/// <param name="key">処理対象</param>
		private static string GetMultipleRating(MotorizeKeyInverter key)
		{
			// One series writes an empty multiple rating; every other series writes the ToString
			// value of its rating.
			if(key.DriveSeriesName == "FR-E700EX")
			{
				return string.Empty;
			}
			else
			{
				return key.MultipleRating.ToString();
			}
		}

		/// <summary>
		/// RegenerativeOptionタグを作成する
		/// </summary>
		/// <param name="resultItem">処理対象</param>
		private static RegenerativeOptionTag CreateRegenerativeOptionTag(ResultItemAbs resultItem)
		{
			var tag = new RegenerativeOptionTag();

			// Servo keys are read through GetMotorizeKey, so for a group result this is the
			// multi-axis amp's target amp, while the inverter check reads the item's own
			// MotorizeKey without that unwrapping.
			var motSv = resultItem.GetMotorizeKey() as MotorizeKeyServo;
			if(motSv != null)
			{
				// A single servo option name can expand into several items, e.g. alternatives
				// joined by " or ".
				tag.AddRange(CreateRegenerativeItemSv(resultItem.ColumnValues[ResultList.RegenerativeOption].DisplayValue, motSv.PowerSupplyVoltage));
			}
			else
			{
				var motInv = resultItem.MotorizeKey as MotorizeKeyInverter;
				if(motInv != null)
				{
					var item = motInv.RegenerativeOption.Return(option => CreateRegenerativeItemInvSsv(option.RegenerativeOptionName, option.RegenerativeOptionSeries), RegenerativeOptionItem.None);
					// A None result is not added, so the tag stays empty for series that map to
					// None.
					if(item != RegenerativeOptionItem.None)
					{
						tag.Add(item);
					}
				}
			}

			return tag;
		}

		/// <summary>
		/// MotorItemを作成する
		/// </summary>
		/// <param name="resultItem">処理対象</param>
		public static MotorItem CreateMotorItem(ResultItemAbs resultItem)
		{
			// Servo keys fill brake, oil seal, reducer, torque-up and cooling and leave voltage,
			// current, capacity and pole empty; inverter keys fix oil seal, torque-up and cooling
			// at 0 and fill voltage and pole, plus current and capacity for induction motors.
			var key = resultItem.GetMotorizeKey();
			var motor = key as MotorizeKeyServo;
			if(motor != null)
			{
				// The type name gets a "B" suffix when a brake is used, e.g. "ABC13" becomes
				// "ABC13B"; cooling is 0 for an empty value or "SelfCooling" and 1 for any other
				// method.
				return new MotorItem(
					key.MotorType.ToString(),
					key.MotorDisplayName,
					string.Empty,
					string.Empty,
					key.MotorSeriesName,
					key.MotorTypeName + (key.UseBrake ? "B" : string.Empty),
					key.UseBrake ? 1 : 0,
					key.UseOilSeal ? 1 : 0,
					key.ReducerType == ReducerType.None ? string.Empty : key.ReducerType.ToString(),
					GetReducationRatio(key),
					motor.MotorIsTorqueUp ? 1 : 0,
					string.IsNullOrEmpty(key.CoolingMethod) ? 0 : key.CoolingMethod == "SelfCooling" ? 0 : 1,
					string.Empty,
					string.Empty,
					string.Empty,
					string.Empty);
			}

			var motorType = GetMotorType(key);
			// This cast is only read when the motor type is induction, where rated current and
			// capacity are written.
			var motInv = key.MotorInfo as InvMotorInfo;

			// The type name field is the display name with every "G0" removed and then trimmed;
			// the motor series must be an inverter motor series for the voltage cast to succeed.
			return new MotorItem(
				motorType,
				key.MotorDisplayName.Trim(),
				string.Empty,
				string.Empty,
				GetMotorSeriesNameForInverter(key),
				key.MotorDisplayName.Replace("G0", string.Empty).Trim(),
				key.UseBrake ? 1 : 0, // Brake
				0, // OilSeal
				GetReducerType(key),
				GetReducationRatio(key),
				0,
				0,
				((InvMotorSeries) key.MotorSeries).PowerSupplyVoltage.ToString(),
				(motorType == InductionMotor) ? motInv.RatedCurrent.ToString() : string.Empty,
				(motorType == InductionMotor) ? motInv.Capacity.ToString() : string.Empty,
				GetPole(resultItem));
		}

		/// <summary>
		/// MotorSeriesNameを返す。
		/// (脱調検出機能のないIM、SM、SM-JR、SM-PM、SM-Eは全て「IM/SM/SM-JR/SM-PM/SM-E」と表記されてしまうので、カタログに載っている正式名称に分解する)
		/// </summary>
		private static string GetMotorSeriesNameForInverter(MotorizeAxisKeyAbs key)
		{
			// 脱調検出機能のないIM、SM、SM-JR、SM-PM、SM-Eは全て「IM/SM/SM-JR/SM-PM/SM-E」と表記されてしまう
			// カタログに載っている正式名称に分解する
			if(key.MotorSeriesName.Contains("("))
			{
				// Series names containing "(" are replaced by the type name looked up by type,
				// capacity, voltage and pole, with the "{B}" and "{0}" placeholders removed; this
				// lookup needs an inverter key.
				MotorizeKeyInverter motInv = key as MotorizeKeyInverter;
				return MotorInfoHelper.GetInvMotorInfo(
					ApplicationInfo.InvMotorCollection,
					motInv.MotorTypeName,
					motInv.MotorCapacity,
					motInv.Volt,
					motInv.Pole).TypeName.Replace("{B}", string.Empty).Replace("{0}", string.Empty).Trim();
			}
			else
			{
				// Otherwise only the text before the first space is kept, e.g. "ABC series" gives
				// "ABC"; a name without spaces is returned whole.
				return key.MotorSeriesName.Split(' ')[0];
			}
		}

		/// <summary>
		/// MotorのTypeを判別する
		/// </summary>
		/// <param name="key">モータの種類</param>
		/// <returns>判別結果</returns>
		private static string GetMotorType(MotorizeAxisKeyAbs key)
		{
			// Only these three motor types get the fixed strings; every other type falls back to
			// its enum name.
			switch(key.MotorType)
			{
				case MotorType.InductionInv:
					return InductionMotor;

				case MotorType.SensorlessServo:
					return PMSensorless;

				case MotorType.IPMInv:
					return IPMMotor;

				default:
					return key.MotorType.ToString();
			}
		}

		/// <summary>
		/// Reducerをstringで返す
		/// </summary>
		/// <param name="key">モータの情報</param>
		private static string GetReducerType(MotorizeAxisKeyAbs key)
		{
			// Geared motors are written as an empty reducer type, like None, whereas the servo
			// path in CreateMotorItem writes the GearedMotor name.
			return (key.ReducerType == ReducerType.None || key.ReducerType == ReducerType.GearedMotor) ? string.Empty : key.ReducerType.ToString();
		}

		/// <summary>
		/// StringのReducationRatioを判定する
		/// </summary>
		/// <param name="key">モータの情報</param>
		private static string GetReducationRatio(MotorizeAxisKeyAbs key)
		{
			// True only for the four listed model names combined with a G5 or G7 reducer at a
			// displayed ratio of "1/5".
			bool hasNamePlatesSeriesName = (key.MotorTypeName == "HG-KR053" || key.MotorTypeName == "HG-KR13" || key.MotorTypeName == "HK-KT053W" || key.MotorTypeName == "HK-KT13W")
				&& (key.ReducerType == ReducerType.G5 || key.ReducerType == ReducerType.G7)
				&& key.ReducerKey.DisplayRatio == "1/5";

			// Without a reducer the ratio is empty; otherwise it is the display ratio, with
			// "(□60)" appended when the flag is set, e.g. "1/5(□60)".
			return key.ReducerType != ReducerType.None ? hasNamePlatesSeriesName ? key.ReducerKey.DisplayRatio + "(□60)" : key.ReducerKey.DisplayRatio : string.Empty;
		}

		/// <summary>
		/// Poleを返す
		/// </summary>
		/// <param name="resultItem">入力</param>
		private static string GetPole(ResultItemAbs resultItem)
		{
			IResultValue poleValue;

			// A missing Pole column and the "-" placeholder both give an empty string, so the pole
			// field is never written as "-".
			if(resultItem.ColumnValues.TryGetValue("Pole", out poleValue) && poleValue.DisplayValue != "-")
			{
				return poleValue.DisplayValue;
			}
			else
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// OptionタグのGrp/Value/valueを作成する
		/// </summary>
		/// <param name="resultItem">処理対象</param>
		private static OptionTag CreateOptionTag(ResultItemAbs resultItem)
		{
			IResultValue gapacitor;

			// A reactor column whose value is not "-" gives one option with count "1"; otherwise
			// the tag still holds a single item with an empty name and count.
			if(resultItem.ColumnValues.TryGetValue(ResultList.Reactor, out gapacitor) && gapacitor.DisplayValue != "-")
			{
				var tag = new OptionTag
				{
					new OptionItem(gapacitor.DisplayValue, "1"),
				};

				return tag;
			}
			else
			{
				return new OptionTag
				{
					new OptionItem(string.Empty, string.Empty),
				};
			}
		}

		/// <summary>
		/// 回生抵抗名の文字列から、回生抵抗アイテムを作成する
		/// </summary>
		/// <param name="regName">回生抵抗名</param>
		/// <param name="voltage">電源電圧</param>
		private static IEnumerable<RegenerativeOptionItem> CreateRegenerativeItemSv(string regName, int voltage)
		{
			// Empty names, the translated no-option and built-in texts, and "-" yield no items.
			// The whole name must also match an option in a series that supports this voltage, or
			// nothing is yielded, and SingleOrDefault throws if more than one matches.
			if(!string.IsNullOrEmpty(regName) && regName != Translater.Translate("OptionNo") && regName != Translater.Translate("Builtin") && regName != "-")
			{
				var reg = ApplicationInfo.RegenerativeOptionSeries.Where(x => x.Voltages.Contains(voltage)).SelectMany(x => x.RegenerativeOptionInfos).SingleOrDefault(x => x.Name == regName);
				if(reg == null)
				{
					yield break;
				}

				// Alternatives joined by " or " each become a separate item that shares the power
				// values of the matched option.
				foreach(var opt in regName.Replace(" or ", "|").Split('|'))
				{
					var regNm = opt;
					var regNum = 1;
					var resistorNm = string.Empty;
					var resistorNum = 0;
					// A "*n" suffix sets the count, and the name ends two characters before the
					// asterisk to drop the space, e.g. "ABC *2" gives "ABC" and 2; the text after
					// the asterisk must be an integer or Convert.ToInt32 throws.
					if(regNm.Contains("*"))
					{
						int index = opt.IndexOf('*');

						regNum = Convert.ToInt32(opt.Substring(index + 1, opt.Length - (index + 1)));
						regNm = opt.Substring(0, index - 1);
					}

					if(regNm.Contains("("))
					{
						regNm = regNm.Replace("(", string.Empty).Replace(")", string.Empty);
					}

					// A "+" splits option from resistor, and the resistor takes the same count,
					// e.g. "A+B *2" gives option "A" and resistor "B", both with count 2.
					if(regNm.Contains("+"))
					{
						var temp = regNm.Split('+');
						regNm = temp[0];
						resistorNm = temp[1];
						resistorNum = regNum;
					}

					// Without a "+", the resistor name stays empty with a count of 0.
					yield return new RegenerativeOptionItem(regNm.Trim(), regNum, resistorNm.Trim(), resistorNum, reg.AllowableContinuousPower.ToString(), reg.MaxPower.ToString(), string.Empty);
				}
			}
			else
			{
				yield break;
			}
		}

		/// <summary>
		/// 回生抵抗名の文字列から、回生抵抗アイテムを作成する
		/// </summary>
		/// <param name="regName">回生抵抗名</param>
		/// <param name="sereisName">シリーズ名</param>
		private static RegenerativeOptionItem CreateRegenerativeItemInvSsv(string regName, string sereisName)
		{
			// An empty series name or one of the listed converter series gives None, so nothing is
			// added to the regenerative tag.
			if(!string.IsNullOrEmpty(sereisName) && sereisName != "InternalBrake" && sereisName != "FR-XC" && sereisName != "MT-RC" && sereisName != "FR-HC2")
			{
				// Each branch below reads the permissible power of the single master entry whose
				// option name equals regName.
				var reg = ApplicationInfo.PermPowerMasterInfo.SingleOrDefault(x => x.RegenerativeOptionName == regName);

				if(sereisName == "MRS/MYS")
				{
					// The resistor count is 2 when the name contains "*2" and 1 otherwise; the
					// option name and count stay empty and 0, because only a resistor is written.
					return new RegenerativeOptionItem(string.Empty, 0, Regex.Match(regName, @"M[RY]S \d*W\d*").Value, regName.Contains("*2") ? 2 : 1, reg.ContPermPower.ToString(), string.Empty, string.Empty);
				}
				else if(sereisName == "FR-ABR")
				{
					return new RegenerativeOptionItem(string.Empty, 0, Regex.Match(regName, @"(FR-ABR-)H?\d*.?\d*K").Value, regName.Contains("*2") ? 2 : 1, reg.ContPermPower.ToString(), string.Empty, string.Empty);
				}
				else if(sereisName == "FR-BU2+GZG/GRZG")
				{
					// A serial count of 2 or 3 is read from the "`@Serial" markers and defaults to
					// 1.
					var countSerial = 1;
					if(regName.Contains("*2`@Serial"))
					{
						countSerial = 2;
					}
					else if(regName.Contains("*3`@Serial"))
					{
						countSerial = 3;
					}

					var resistorCount = 1;
					// The count is the number after "*" that is followed by whitespace, times the
					// serial count, e.g. "Ω *4 " with "*2`@Serial" gives 8; the "*2`" marker is
					// not matched because no whitespace follows its digit.
					if(regName.Contains("Ω *"))
					{
						resistorCount = int.Parse(Regex.Match(regName, @"\*\d*\s").Value.Replace("*", string.Empty)) * countSerial;
					}

					var resistorName = Regex.Match(regName, @"GRZG\d*-\d*Ω").Value;
					// When the resistor pattern finds nothing but the compact name is present, the
					// hyphenated form is written instead.
					if(string.IsNullOrEmpty(resistorName) && regName.Contains("GZG300W50Ω"))
					{
						resistorName = "GZG300W-50Ω";
					}

					return new RegenerativeOptionItem(
						Regex.Match(regName, @"FR-BU2-H?\d*.?\d*K").Value,
						countSerial,
						resistorName,
						resistorCount,
						reg.ContPermPower.ToString(),
						string.Empty,
						string.Empty);
				}
				else if(sereisName == "FR-BU2+FR-BR" || sereisName == "FR-BU2+MT-BR5")
				{
					// The first part of the split gives the brake unit and its count, and the
					// second gives the resistor and its count, each count defaulting to 1 without
					// "*n"; regName must contain "+", or reading s[1] throws.
					var s = regName.Split('+');

					var regNumInverter = Regex.Match(s[0], @"\*\d*");
					var regNumDedicated = Regex.Match(s[1], @"\*\d*");

					return new RegenerativeOptionItem(
						Regex.Match(s[0], @"(FR-BU2-)H?\d*.?\d*K").Value,
						regNumInverter.Success ? int.Parse(regNumInverter.Value.Replace("*", string.Empty)) : 1,
						Regex.Match(s[1], @"(FR)?(MT)?-(BR)5?-H?\d*.?\d*K").Value,
						regNumDedicated.Success ? int.Parse(regNumDedicated.Value.Replace("*", string.Empty)) : 1,
						reg.ContPermPower.ToString(),
						string.Empty,
						string.Empty);
				}
				else
				{
					// Any other series name raises NotSupportedException, so each series that
					// passes the check above needs its own branch.
					throw new System.NotSupportedException("実装もれ");
				}
			}
			else
			{
				return RegenerativeOptionItem.None;
			}
		}

		/// <summary>
		/// 複数軸アンプの場合はtrueを返す
		/// </summary>
		/// <param name="resultItem">処理対象</param>
		public static bool IsMultiAmp(this ResultItemAbs resultItem)
		{
			// A null item is reported as not multi-axis rather than raising an error.
			return resultItem == null ? false : resultItem.MotorizeKey is MotorizeKeyMultiAxisAmp;
		}

		/// <summary>
		/// 取得したReusltItemがグループ資源の場合はtrueを返す
		/// </summary>
		/// <param name="resultItem">検索対象</param>
		private static bool IsGroupResult(this ResultItemAbs resultItem)
		{
			// A null item is reported as not a group result rather than raising an error.
			return resultItem == null ? false : resultItem is GroupResultItem;
		}

		/// <summary>
		/// ResultItemからMotorizeKeyAbsを返す。
		/// </summary>
		/// <param name="resultItem">処理の対象</param>
		private static MotorizeAxisKeyAbs GetMotorizeKey(this ResultItemAbs resultItem)
		{
			if(resultItem == null)
			{
				return null;
			}

			if(resultItem.IsGroupResult())
			{
				// グループ選定の際は無条件に多軸アンプからAmpを取りださなければ正しく設定されない。Converterのみで選定した場合はNull
				return resultItem.IsMultiAmp() ? ((MotorizeKeyMultiAxisAmp) resultItem.MotorizeKey).TargetAmpKey : null;
			}
			else
			{
				// Non-group items cast their key directly, and a key that is not a
				// MotorizeAxisKeyAbs makes the cast throw.
				return (MotorizeAxisKeyAbs) resultItem.MotorizeKey;
			}
		}

		/// <summary>
		/// ResultItemAbsの対応コマンドインターフェースを返す
		/// </summary>
		/// <param name="resultItem">検索対象</param>
		public static IEnumerable<string> GetCommandInterfaceList(this ResultItemAbs resultItem)
		{
			if(resultItem == null)
			{
				return Enumerable.Empty<string>();
			}

			// Group results without a multi-axis amp have no axis key, so they return an empty
			// list before the key is dereferenced below.
			if(resultItem.IsGroupResult() && !resultItem.IsMultiAmp())
			{
				return Enumerable.Empty<string>();
			}

			// For a multi-axis group this is the target amp's supported model symbols.
			return resultItem.GetMotorizeKey().ValidDriveType.ModelSymbols;
		}

		public static MotorKind GetMotorkind(ResultItemAbs resultItemAbs)
		{
			// Any item that is not a ResultItem, null included, gives MotorKind.None.
			var item = resultItemAbs as ResultItem;

			if(item != null)
			{
				return ((MotorKindValue) item.ColumnValues[ResultList.MotorKind]).Value;
			}
			else
			{
				return MotorKind.None;
			}
		}
	}
}
