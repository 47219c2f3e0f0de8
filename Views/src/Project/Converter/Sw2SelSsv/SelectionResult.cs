/*
 * Reads a selection result made of three consecutive records: the result text and colour, the
 * motor and drive-unit names, and the control method and brake unit. SelectionResultParser chains
 * the three part parsers in that fixed order and wraps their outputs in one SelectionResult. Each
 * part is a read-only pair of strings with its own record parser.
 */
using SyneRia.Extensions;
using Sprache;
using System;

namespace Views.Project.Converter.Sw2SelSsv
{
    /// <summary>
    /// Has no [ParseTarget] constructor, because SelectionResultParser assembles it from its three
    /// parts rather than parsing it as one record.
    /// </summary>
    public class SelectionResult
    {
        public SelectionResult(ResultPart resultData, ModelPart modelData, OptionPart optionData)
        {
            ResultData = resultData;
            ModelData  = modelData;
            OptionData = optionData;
        }
        
        /// <summary>
        /// Sprache runs these clauses in sequence, and each starts where the previous one stopped.
        /// If any part fails, the whole parser fails and no SelectionResult is built.
        /// </summary>
        public static Parser<SelectionResult> SelectionResultParser
            => from r1 in ResultPart.ResultPartParser
               from r2 in ModelPart.ModelPartParser
               from r3 in OptionPart.OptionPartParser
               select new SelectionResult(r1, r2, r3);

        public ResultPart ResultData { get; }
        public ModelPart  ModelData  { get; }
        public OptionPart OptionData { get; }
    }
    
    public class ResultPart
    {
        [ParseTarget]
        public ResultPart(string result, string resultColor)
        {
            this.Result = result;
            this.ResultColor = resultColor;
        }

        public static Parser<ResultPart> ResultPartParser
            => SyneRia.Parser.CsvParser.RecordParser<ResultPart>();

        public string Result { get; }
        public string ResultColor { get; }
    }
    
    public class ModelPart
    {
        [ParseTarget]
        public ModelPart(string motorName, string driveUnitName)
        {
            MotorName = motorName;
            DriveUnitName = driveUnitName;
        }

        public static Parser<ModelPart> ModelPartParser
            => SyneRia.Parser.CsvParser.RecordParser<ModelPart>();

        public string MotorName { get; }
        public string DriveUnitName { get; }
    }

    public class OptionPart
    {
        [ParseTarget]
        public OptionPart(string controlMethod, string brakeUnit)
        {
            ControlMethod = controlMethod;
            BrakeUnit     = brakeUnit;
        }

        public static Parser<OptionPart> OptionPartParser
            => SyneRia.Parser.CsvParser.RecordParser<OptionPart>();

        public string ControlMethod { get; }
        public string BrakeUnit { get; }
    }
}
