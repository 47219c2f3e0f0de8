/*
 * Parses the free-text motor selection result of a source project into model fields, then builds
 * the servo candidate key that the result list selects. MotorResult's constructor runs the parser
 * once and exposes the pieces as get-only properties. MZResult combines those pieces with
 * amplifier data to look up motor, series, amplifier and reducer information in the application's
 * collections. The parser strips the end-anchored reducer code first and the brake mark second, so
 * each match sees the text the previous step left.
 */
using System.Text.RegularExpressions;
using ModelService;
using ModelService.Component;
using ModelService.Component.MModel;
using ModelService.Component.MotorDriveSelection;
using Views.Result.ViewModel;

namespace Views.Project.Converter.Motsz
{
    /// <summary>
    /// .motsz -> .motd 変換中で使用する選定情報
    /// </summary>
    public class MotorResult
    {
        /// <summary>
        /// モータ選定結果情報を一つのクラスにまとめる
        /// </summary>
        /// <param name="content">変換元情報</param>
        public MotorResult(MotszProject content)
        {
            // These defaults stay when the text lacks a part: empty strings and no brake.
            string motorType = string.Empty;
            string motorSeries = string.Empty;
            string reducerType = string.Empty;
            string displayRatio = string.Empty;
            var hasBrake = false;
            string capacityUnit = string.Empty;
            string coolingMethod = string.Empty;

            GetMotorResultInfo(content.SelectionResultData.MotorResult, ref motorType, ref motorSeries, ref reducerType,
                                                             ref displayRatio, ref hasBrake, ref capacityUnit, ref coolingMethod);

            MotorType = motorType;
            MotorSeries = motorSeries;
            ReducerType = reducerType;
            GearRatio = displayRatio;
            HasBreak = hasBrake;
            MotorCapacityUnit = capacityUnit;
            CoolingMethod = coolingMethod;
        }

        /// <summary>
        /// モータ選定結果の文字列から必要な要素を取得
        /// </summary>
        /// <param name="motorResult">モータリザルト</param>
        /// <param name="motorType">モータ型式</param>
        /// <param name="motorSeries">モータシリーズ</param>
        /// <param name="reducerType">減速機タイプ</param>
        /// <param name="displayRatio">減速比</param>
        /// <param name="hasBrake">ブレーキ有無</param>
        /// <param name="capacityUnit">単位</param>
        /// <param name="coolingMethod">冷却方法</param>
        private static void GetMotorResultInfo(string motorResult, ref string motorType, ref string motorSeries, ref string reducerType, ref string displayRatio, ref bool hasBrake,
                                               ref string capacityUnit, ref string coolingMethod)
        {
            // The model name ends at the first '(' or '['. If that first bracket opens "(J)", the
            // search resumes after it so the marker stays in the name; the marker is removed later
            // when the model type is assigned.
            int index = motorResult.IndexOfAny(new[] {'(', '['});
            bool isXJName = index != -1 && motorResult.Substring(index).StartsWith("(J)");
            if (isXJName)
            {
                index = motorResult.IndexOfAny(new[] {'(', '['}, index + 1);
            }

            // モータモデル抜き出し
            string tmp_motorType = index != -1 ? motorResult.Substring(0, index).Trim() : motorResult;
            // outS keeps the bracketed tail, which later supplies the gear ratio. With no bracket
            // the whole text is the model and the tail is empty.
            string outS = index != -1 ? motorResult.Substring(index, motorResult.Length - index) : string.Empty;
            if ((tmp_motorType.StartsWith("HJ-KS") && tmp_motorType.EndsWith("J"))
                || (tmp_motorType.StartsWith("HJ-FS") && tmp_motorType.EndsWith("J")))
            {
                // For names starting HJ-KS or HJ-FS, all trailing J characters are removed.
                tmp_motorType = tmp_motorType.TrimEnd('J');
            }

            // 減速機文字列 (末尾の G + 数字) を抜き出し
            Match semiConductorReduction = Regex.Match(tmp_motorType, "G[1-7]$");
            // A reducer code G1–G7 at the end is split off. For "X10BG5 (1/9)" the model becomes
            // "X10B", the reducer "G5", and the ratio is the text inside the tail's first
            // parentheses, "1/9".
            if (semiConductorReduction.Success)
            {
                tmp_motorType = tmp_motorType.Substring(0, semiConductorReduction.Index);
                reducerType = semiConductorReduction.Value;
                displayRatio = Regex.Match(outS, @"(?<=\().+?(?=\))").Value;
                // A ratio carrying the literal "<□60>" is cut at its first '<'. Other
                // angle-bracketed remarks are kept but rewritten with parentheses.
                if (Regex.IsMatch(displayRatio, @"<□60>"))
                {
                    displayRatio = displayRatio.Split('<')[0];
                }

                if (Regex.IsMatch(displayRatio, @"<.+?>"))
                {
                    displayRatio = displayRatio.Replace('<', '(').Replace('>', ')');
                }
            }

            // ブレーキ文字列を抜き出しフラグ設定
            Match brake = Regex.Match(tmp_motorType, "B$");
            // Checked after the reducer split, so a brake mark written before the reducer code is
            // found. In the example, "X10B" becomes "X10" with hasBrake true.
            if (brake.Success)
            {
                tmp_motorType = tmp_motorType.Substring(0, brake.Index);
                hasBrake = true;
            }

            // 冷却方式を抜き出し
            Match cooll = Regex.Match(motorResult, "(自冷)|(液冷)|(Self-cooling)|(Liquid cooling)");
            // The cooling text is searched in the whole result string, and its offset there is
            // used to cut the model text. The Japanese and English terms map to the same two keys.
            if (cooll.Success)
            {
                tmp_motorType = tmp_motorType.Substring(0, cooll.Index);
                coolingMethod = (cooll.Value == "自冷" || cooll.Value == "Self-cooling")
                                    ? "SelfCooling"
                                    : "LiquidCooling";
            }

            // モータ型式
            motorType = tmp_motorType.Replace("(J)", string.Empty);


            // モータシリーズを取得
            foreach (MotorSeriesCollection serieses in ApplicationInfo.SvMotorCollection)
            {
                // Within each collection the first series name contained in the model is taken.
                // break leaves only the inner loop, so a match in a later collection replaces an
                // earlier one. No match leaves the series empty.
                foreach (MotorSeriesAbs series in serieses.MotorSerieses)
                {
                    if (motorType.Contains(series.MotorSeriesName))
                    {
                        motorSeries = series.MotorSeriesName;
                        break;
                    }
                }
            }


            // 単位
            string unit = Regex.Match(motorResult, "(?<=([0-9] [k]?))(W|(N･m)|N)", RegexOptions.IgnoreCase).Value
                               .ToUpperInvariant();
            // The unit is the W, N･m or N directly after a digit, a space and an optional k,
            // matched without case and uppercased, so "1 kW" yields "W". W and N･m map to
            // CapacitykW and N to CapacityN; anything else leaves the unit empty.
            switch (unit)
            {
                case "W":
                case "N･M":
                    capacityUnit = "CapacitykW";
                    break;
                case "N":
                    capacityUnit = "CapacityN";
                    break;
            }
        }

        /// <summary>
        /// モータ型式
        /// </summary>
        public string MotorType
        {
            // Get-only, like the six properties below; all are assigned once in the constructor.
            get;
        }

        /// <summary>
        /// モータシリーズ
        /// </summary>
        public string MotorSeries
        {
            get;
        }

        /// <summary>
        /// 減速機タイプ
        /// </summary>
        public string ReducerType
        {
            get;
        }

        /// <summary>
        /// 減速比
        /// </summary>
        public string GearRatio
        {
            get;
        }

        /// <summary>
        /// ブレーキ有無
        /// </summary>
        public bool HasBreak
        {
            get;
        }

        /// <summary>
        /// 単位
        /// </summary>
        public string MotorCapacityUnit
        {
            get;
        }

        /// <summary>
        /// 冷却方式
        /// </summary>
        public string CoolingMethod
        {
            get;
        }
    }

    /// <summary>
    /// .motsz -> .motd 変換に必要な定数と関数 (選定結果)
    /// </summary>
    public static class MZResult
    {
        /// <summary>
        /// 選定結果を編集する
        /// </summary>
        /// <param name="vm">ViewModel</param>
        /// <param name="content">変換元情報</param>
        /// <param name="motorResultInfo">モータ選定結果情報</param>
        /// <param name="ampResultInfo">アンプ選定結果情報</param>
        public static void EditParameter(ResultListViewModel vm, MotszProject content, MotorResult motorResultInfo, AmpResult ampResultInfo)
        {
            // The selected candidate is replaced by a newly built key; nothing else on the view
            // model is changed here.
            vm.ResultList.SelectedCandidate = CreateMotorizeKey(content, motorResultInfo, ampResultInfo);
        }

        /// <summary>
        /// 選定候補のキーを生成
        /// </summary>
        /// <param name="content">変換元情報</param>
        /// <param name="motorResultInfo">モータ選定結果情報</param>
        /// <param name="ampResultInfo">アンプ選定結果情報</param>
        private static MotorizeKeyServo CreateMotorizeKey(MotszProject content, MotorResult motorResultInfo, AmpResult ampResultInfo)
        {
            // Selection state 1 turns maximum torque boosting on. The flag feeds every motor and
            // amplifier lookup below.
            bool isMaxTorqueBoosting = content.TrqUpSettingData.MaxTrqUpSelectionState == 1;
            // int.Parse throws FormatException if the supply-voltage text is not an integer. The
            // parsed value is passed for both voltage arguments of the motor lookups.
            var voltage = int.Parse(ampResultInfo.PowerSupplyVoltage);
            int axisCount = 1;
            // Amplifier series names containing J4W2 give 2 axes and J4W3 give 3; any other series
            // is single-axis.
            if (ampResultInfo.AmplifierSeries.Contains("J4W2"))
            {
                axisCount = 2;
            }
            else if (ampResultInfo.AmplifierSeries.Contains("J4W3"))
            {
                axisCount = 3;
            }

            // A null reducer key means no reducer and reaches the motor lookup as false.
            ReducerKey reducerKey = CreateReducerKey(motorResultInfo.ReducerType, motorResultInfo.GearRatio);
            var motorInfo = MotorInfoHelper.GetServoMotorInfo(ApplicationInfo.SvMotorCollection,
                                                              motorResultInfo.MotorType, voltage, voltage,
                                                              isMaxTorqueBoosting, motorResultInfo.CoolingMethod,
                                                              ampResultInfo.AmplifierType, reducerKey != null,
                                                              false);
            var motorInfos = motorInfo as RotateMotorInfo;
            // The oil seal counts as present only for rotary motor info whose oil-seal value is
            // Standard or Standard2.
            bool hasOilSeal = motorInfos != null && (motorInfos.OilSeal == OilSeal.Standard || motorInfos.OilSeal == OilSeal.Standard2);

            // A result string starting HJ-KS or HJ-FS, followed by two or three digits, optional A
            // and B, then J, sets the oil-seal flag to true whatever the lookup returned.
            if (Regex.IsMatch(content.SelectionResultData.MotorResult,@"^HJ-(KS|FS)[0-9]{2,3}A?B?J"))
            {
                hasOilSeal = true;
            }

            // The series lookup reuses the motor lookup's voltage, torque-boost and cooling
            // inputs. Its collection is passed into the key alongside it.
            var motorSeriesInfo = MotorInfoHelper.GetServoMotorSeries(ApplicationInfo.SvMotorCollection,
                                                                      motorResultInfo.MotorSeries,
                                                                      motorResultInfo.MotorType, voltage, voltage,
                                                                      isMaxTorqueBoosting,
                                                                      motorResultInfo.CoolingMethod, false);
            MotorSeriesCollection motorSeries = motorSeriesInfo.MotorSeriesCollection;
            // The multi-axis flag is true for any amplifier series containing J4W, and the
            // regenerative option is wrapped in a one-element array.
            return new MotorizeKeyServo(motorInfo,
                                        DriveInfoHelper.GetServoAmpInfo(ApplicationInfo.AmpCollection,
                                                                        ampResultInfo.AmplifierType,
                                                                        voltage, isMaxTorqueBoosting,
                                                                        false),
                                        motorSeriesInfo,
                                        motorSeries,
                                        DriveInfoHelper.GetServoAmpSeries(ApplicationInfo.AmpCollection,
                                                                          ampResultInfo.AmplifierSeries,
                                                                          voltage, isMaxTorqueBoosting,
                                                                          false), reducerKey,
                                        CreateValidAmpType(ampResultInfo.AmplifierType, voltage,
                                                           ampResultInfo.AmpliferTypes), motorResultInfo.HasBreak,
                                        motorResultInfo.MotorCapacityUnit,
                                        "CapacitykW", ampResultInfo.AmplifierSeries.Contains("J4W"), axisCount, hasOilSeal,
                                        false, new[] {ampResultInfo.RegenerativeOption});
        }

        /// <summary>
        /// 減速機Key生成
        /// </summary>
        /// <param name="typeName">型式</param>
        /// <param name="displayRatio">減速比</param>
        /// <returns>減速機Key</returns>
        public static ReducerKey CreateReducerKey(string typeName, string displayRatio)
        {
            ReducerType reducerType = ReducerType.None;
            // Only G1, G5 and G7 produce a key. Any other code returns null, including null or the
            // empty string left when no reducer was parsed.
            switch (typeName)
            {
                case "G1":
                    reducerType = ReducerType.G1;
                    break;
                case "G5":
                    reducerType = ReducerType.G5;
                    break;
                case "G7":
                    reducerType = ReducerType.G7;
                    break;
                default:
                    return null;
            }

            return new ReducerKey(displayRatio, reducerType);
        }

        /// <summary>
        /// 駆動器タイプ決定
        /// </summary>
        /// <param name="ampName">駆動器名称</param>
        /// <param name="voltage">電圧</param>
        /// <param name="types">駆動器タイプ一覧</param>
        /// <returns>駆動器タイプ</returns>
        public static DriveType CreateValidAmpType(string ampName, decimal voltage, System.Collections.Generic.List<string> types)
        {
            // The amplifier family is chosen by substring, and MR-J4 is tested before MR-JE. A
            // name matching neither throws NotSupportedException, which propagates out of
            // CreateMotorizeKey.
            if (ampName.Contains("MR-J4"))
            {
                return new DriveType("MR-J4", types);
            }

            if (ampName.Contains("MR-JE"))
            {
                return new DriveType("MR-JE", types);
            }

            throw new System.NotSupportedException();
        }
    }
}
