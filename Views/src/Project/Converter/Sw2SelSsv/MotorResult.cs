/*
 * Splits the project's motor name into a model name, an optional gear ratio and a capacity text.
 * If the pattern does not match, all three stay null.
 */
using System;
using System.Text.RegularExpressions;

namespace Views.Project.Converter.Sw2SelSsv
{
    public class MotorResult
    {
        public MotorResult(Sw2SelSsvProject content)
        {
            var motorName = content.SelectionResultData.ModelData.MotorName;
            // "MM-GKR21(1/5) [0.75 kW]" gives "MM-GKR21", "1/5" and "0.75 kW". "MM-CF52 [1.0 kW]"
            // takes the empty alternative, which leaves GearRatio as "".
            var match = Regex.Match(motorName, @"(?<modelName>.+?)(\((?<gearRatio>[0-9\/]*?)\)|) \[(?<capacity>[0-9.]+? kW)\].*?");

            if (match.Success)
            {
                ModelName = match.Groups["modelName"].Value;
                GearRatio = match.Groups["gearRatio"].Value;
                Capacity = match.Groups["capacity"].Value;
            }
        }

        public string ModelName
        {
            get;
        }

        public string GearRatio
        {
            get;
        }

        public string Capacity
        {
            get;
        }
    }
}
