/*
 * Parses the drive unit name from the project's selection result into a model name and a capacity.
 * If the pattern does not match, both properties stay null.
 */
using System.Text.RegularExpressions;

namespace Views.Project.Converter.Sw2SelSsv
{
    public class DriveUnitResult
    {
        public DriveUnitResult(Sw2SelSsvProject content)
        {
            var motorName = content.SelectionResultData.ModelData.DriveUnitName;
            // The lazy model group stops at the first hyphen followed by digits, a K and a space,
            // so "FR-A820-2.2K xyz" gives model "FR-A820" and capacity "2.2K".
            var match = Regex.Match(motorName, @"(?<modelName>.+?)-(?<capacity>[0-9.]+?K) .*?");

            if (match.Success)
            {
                ModelName = match.Groups["modelName"].Value;
                Capacity = match.Groups["capacity"].Value;
            }
        }

        public string ModelName
        {
            get;
        }

        public string Capacity
        {
            get;
        }
    }
}
