/*
 * Converts a legacy project file in one of three formats into this application's project and saves
 * it beside the source with the extension "mz". The file is read as Shift_JIS and then routed by
 * its extension to one converter per format. Each converter parses the text, rejects bad values or
 * unsupported motor series, and builds a ProjectManager through PrjMgrHelper. It then has that
 * format's editors fill the sizing view models of the current axis. Failures travel as Wrong
 * values inside Either and are returned, not thrown; the one exception is an unknown extension,
 * which throws.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ModelService;
using ModelService.Component.Project;
using SyneRia.Core;
using SyneRia.Extensions;
using SyneRia.IO;
using Sprache;
using Views.Project.Converter.Motsz;
using Sw2Sel = Views.Project.Converter.Sw2Sel;
using Sw2SelSsv = Views.Project.Converter.Sw2SelSsv;
using Views.Project.Converter.Helper;

namespace Views.Project.Converter
{
    public static class MZProjectConverter
    {
        /// <summary>
        /// Sv_Ssv系と同じ円周率
        /// </summary>
        public static readonly decimal SvSsvPI = 3.1416m;

        /// <summary>
        /// インバータ系と同じ円周率
        /// </summary>
        public static readonly decimal InvPI = 3.14159265358979m;

        /// <summary>
        /// Sv_Ssv系と同じ白色
        /// </summary>
        public const int SvSsvWhite = 0xFFFFFF;

        /// <summary>
        /// Turns the mechanism number of an .SVM file into a mechanism name. Both ball screw kinds
        /// map to "BallScrew". "Generic" is not a final name here, because ConvertMechaName later
        /// splits it into linear or rotary. The indexer is used for lookup, so a kind missing from
        /// this table throws KeyNotFoundException.
        /// </summary>
        private static readonly IDictionary<MechanismKind, string> MotszMechanismKindMap =
            new Dictionary<MechanismKind, string>
            {
                {MechanismKind.BallScrewHrz, "BallScrew"},
                {MechanismKind.BallScrewVert, "BallScrew"},
                {MechanismKind.RackAndPinion, "RackAndPinion"},
                {MechanismKind.RollFeed, "RollFeed"},
                {MechanismKind.RotaryTable, "RotaryTable"},
                {MechanismKind.Cart, "Cart"},
                {MechanismKind.Elevator, "ElevatorHoist"},
                {MechanismKind.Conveyor, "Conveyor"},
                {MechanismKind.Generic, "Generic"},
                {MechanismKind.LinearServo, "LinearServo"}
            };

        /// <summary>
        /// Map for .INA files. Here Generic maps straight to "GenericLinear" and is never passed
        /// through ConvertMechaName. This table has Fan and Pump but no RollFeed or LinearServo.
        /// </summary>
        private static readonly IDictionary<Sw2Sel.MechanismKind, string> Sw2SelMechanismKindMap =
            new Dictionary<Sw2Sel.MechanismKind, string>
            {
                {Sw2Sel.MechanismKind.BallScrewHrz, "BallScrew"},
                {Sw2Sel.MechanismKind.BallScrewVert, "BallScrew"},
                {Sw2Sel.MechanismKind.RackAndPinion, "RackAndPinion"},
                {Sw2Sel.MechanismKind.RotaryTable, "RotaryTable"},
                {Sw2Sel.MechanismKind.Cart, "Cart"},
                {Sw2Sel.MechanismKind.Elevator, "ElevatorHoist"},
                {Sw2Sel.MechanismKind.Conveyor, "Conveyor"},
                {Sw2Sel.MechanismKind.Fan, "Fan"},
                {Sw2Sel.MechanismKind.Pump, "Pump"},
                {Sw2Sel.MechanismKind.Generic, "GenericLinear"}
            };

        /// <summary>
        /// Map for .SSV files. Its "Generic" entry is resolved by ConvertMechaName, the same as in
        /// the .SVM table.
        /// </summary>
        private static readonly IDictionary<Sw2SelSsv.MechanismKind, string> Sw2SelSsvMechanismKindMap =
            new Dictionary<Sw2SelSsv.MechanismKind, string>
            {
                {Sw2SelSsv.MechanismKind.BallScrewHrz, "BallScrew"},
                {Sw2SelSsv.MechanismKind.BallScrewVert, "BallScrew"},
                {Sw2SelSsv.MechanismKind.RackAndPinion, "RackAndPinion"},
                {Sw2SelSsv.MechanismKind.RollFeed, "RollFeed"},
                {Sw2SelSsv.MechanismKind.RotaryTable, "RotaryTable"},
                {Sw2SelSsv.MechanismKind.Cart, "Cart"},
                {Sw2SelSsv.MechanismKind.Elevator, "ElevatorHoist"},
                {Sw2SelSsv.MechanismKind.Conveyor, "Conveyor"},
                {Sw2SelSsv.MechanismKind.Generic, "Generic"}
            };

        /// <summary>
        /// Returns the path of the saved project. A Wrong from reading or converting is wrapped
        /// into a WrongCollection so that it shares one error type with the save step.
        /// </summary>
        public static Either<WrongCollection, string> ConvertProject(string path)
        {
            // The legacy files are read as Shift_JIS text, so other encodings are decoded
            // incorrectly.
            Either<Wrong, ProjectManager> converted =
                from fileContent in path.GetFileContent(System.Text.Encoding.GetEncoding("Shift_JIS"))
                from project in ConvertProjectInner(fileContent, path)
                select project;

            // Only the extension changes, so the new file sits next to the source. For example,
            // "data\axis1.SVM" becomes "data\axis1.mz".
            string prjPath = Path.ChangeExtension(path, "mz");

            return
                from project in converted.BindTrans(w => new WrongCollection(w))
                from newPath in ProjectFileManagerSave.Execute(prjPath, project)
                select newPath;
        }

        private static Either<Wrong, ProjectManager> ConvertProjectInner(string content, string path)
        {
            // The extension is upper-cased, so ".svm" and ".Svm" also match.
            switch (Path.GetExtension(path).ToUpperInvariant())
            {
                case ".SVM":
                    return ConvertMotszProjectInner(content, path);
                case ".INA":
                    return ConvertSw2SelProjectInner(content, path);
                case ".SSV":
                    return ConvertSw2SelSsvProjectInner(content, path);
                default:
                    // Any other extension throws instead of returning a Wrong, so callers must
                    // only pass the three supported kinds.
                    throw new System.NotSupportedException();
            }
        }

        private static Either<Wrong, ProjectManager> ConvertMotszProjectInner(string content, string path)
        {
            // Sprache's Parse throws a ParseException on malformed text. Unlike the .INA branch,
            // there is no TryParse here first.
            var mzModel = MotszProject.Parser.Parse(content);
            // A null result means every value passed. Otherwise the alert number is returned as a
            // load failure.
            AlertNo? check = mzModel.CheckValues();
            if (check != null)
            {
                return Either<ProjectManager>.Left(ProjectFileManagerCommon.ToWrong(ProjectFileManagerCommon.WrongNumber.LoadProjectFileLoadFail, check.Value));
            }

            var motor = new MotorResult(mzModel);
            var amp = new AmpResult(mzModel);
            // The motor and amplifier are derived from the model before this check, and the same
            // objects are reused by the result and motor-selection editors below.
            if (!MotszProject.IsSupportedAmplifierMotorSeries(motor, amp))
            {
                return Either<ProjectManager>.Left(ProjectFileManagerCommon.ToWrong(ProjectFileManagerCommon.WrongNumber.LoadProjectFileLoadFail, AlertNo.NotConvertSeries));
            }

            // The ninth element's UnitSelectionState decides linear or rotary for Generic
            // mechanisms. ElementAt throws if the model has fewer than nine elements.
            string mechaName = ConvertMechaName(MotszMechanismKindMap[mzModel.BasicSettingData.MechanismNumber], mzModel.ElementSettingData.ElementAt(8).UnitSelectionState);
            string voltage = amp.PowerSupplyVoltage;

            // Only the servo drive type is enabled for .SVM projects.
            var driveType = new TargetDriveType
            {
                EnableServo = true
            };

            var projectManager = PrjMgrHelper.CreateProjectManager(mechaName, voltage, driveType, path);
            projectManager.CurrentAxis.CanCalculation = false;

            // The resolved mechanism name is passed so that the mechanism editor sees
            // "GenericLinear" or "GenericRotary" rather than "Generic".
            MZMechanism.EditParameter(projectManager.CurrentAxis.SizingModel.MechanismViewModel, mzModel, mechaName);
            MZTransmission.EditParameter(projectManager.CurrentAxis.SizingModel.TransmissionViewModel, mzModel);
            MZMotion.EditParameter(projectManager.CurrentAxis.SizingModel.MotionPatternViewModel, mzModel);
            MZResult.EditParameter(projectManager.CurrentAxis.SizingModel.ResultListViewModel, mzModel, motor, amp);
            MZMotorSelection.EditParameter(projectManager.CurrentAxis.SizingModel.MotorSelectionViewModel, mzModel, motor);

            return Either<Wrong>.Right(projectManager);
        }

        /// <summary>
        /// Only "Generic" is changed. A unit value of 0 gives "GenericLinear", and any other value
        /// gives "GenericRotary". For example, ("Generic", 2) returns "GenericRotary", and ("Cart",
        /// 0) returns "Cart".
        /// </summary>
        private static string ConvertMechaName(string mechaName, int feedDistanceUnit)
        {
            if (mechaName != "Generic")
            {
                return mechaName;
            }
            
            if (feedDistanceUnit == 0)
            {
                return "GenericLinear";
            }

            return "GenericRotary";
        }

        private static Either<Wrong, ProjectManager> ConvertSw2SelProjectInner(string content, string path)
        {
            // Malformed .INA text becomes a Not_Valid_SW2SEL_File failure instead of an exception.
            // After the check succeeds, the content is parsed a second time.
            if (!Sw2Sel.Sw2SelProject.Parser.TryParse(content).WasSuccessful)
            {
                return Either<ProjectManager>.Left(ProjectFileManagerCommon.ToWrong(ProjectFileManagerCommon.WrongNumber.LoadProjectFileLoadFail, AlertNo.Not_Valid_SW2SEL_File));
            }

            var model = Sw2Sel.Sw2SelProject.Parser.Parse(content);
            AlertNo? check = model.CheckValues();
            if (check != null)
            {
                return Either<ProjectManager>.Left(ProjectFileManagerCommon.ToWrong(ProjectFileManagerCommon.WrongNumber.LoadProjectFileLoadFail, check.Value));
            }

            var motor = new Sw2Sel.MotorResult(model);
            var inverter = new Sw2Sel.InverterResult(model);
            if (!model.IsSupportedInverterMotorSeries(motor, inverter))
            {
                return Either<ProjectManager>.Left(ProjectFileManagerCommon.ToWrong(ProjectFileManagerCommon.WrongNumber.LoadProjectFileLoadFail, AlertNo.NotConvertSeries));
            }

            string mechaName = Sw2SelMechanismKindMap[model.BasicSettingData.MechanismNumber];
            
            // All trailing 'V' characters are removed, so "200V" becomes "200".
            string voltage = model.InverterOptionSettingData.Voltage.TrimEnd('V');

            // .INA and .SSV projects both enable the inverter and sensorless drive types, not
            // servo.
            var driveType = new TargetDriveType
            {
                EnableInverter = true, 
                EnableSensorless = true
            };

            var projectManager = PrjMgrHelper.CreateProjectManager(mechaName, voltage, driveType, path);
            projectManager.CurrentAxis.CanCalculation = false;

            Sw2Sel.MZMechanism.EditParameter(projectManager.CurrentAxis.SizingModel.MechanismViewModel, model);
            Sw2Sel.MZTransmission.EditParameter(projectManager.CurrentAxis.SizingModel.TransmissionViewModel, model);
            Sw2Sel.MZMotorSelection.EditParameter(projectManager.CurrentAxis.SizingModel.MotorSelectionViewModel, model);
            Sw2Sel.MZDriveSelection.EditParameter(projectManager.CurrentAxis.SizingModel.DriveSelectionViewModel, model);
            // This editor also receives the mechanism and transmission view models. It must
            // therefore run after those two have been filled by the calls above.
            Sw2Sel.MZMotion.EditParameter(projectManager.CurrentAxis.SizingModel.MotionPatternViewModel,
                                          model,
                                          projectManager.CurrentAxis.SizingModel.MechanismViewModel,
                                          projectManager.CurrentAxis.SizingModel.TransmissionViewModel);
            Sw2Sel.MZResult.EditParameter(projectManager.CurrentAxis.SizingModel.ResultListViewModel, model, motor, inverter);

            return Either<Wrong>.Right(projectManager);
        }

        private static Either<Wrong, ProjectManager> ConvertSw2SelSsvProjectInner(string content, string path)
        {
            // Parse throws on malformed .SSV text, because there is no TryParse guard.
            var model = Sw2SelSsv.Sw2SelSsvProject.Parser.Parse(content);
            AlertNo? check = model.CheckValues();
            if (check != null)
            {
                return Either<ProjectManager>.Left(ProjectFileManagerCommon.ToWrong(ProjectFileManagerCommon.WrongNumber.LoadProjectFileLoadFail, check.Value));
            }

            var motor = new Sw2SelSsv.MotorResult(model);
            var driveUnit = new Sw2SelSsv.DriveUnitResult(model);
            if (!model.IsSupportedDriveUnitMotorSeries(motor, driveUnit))
            {
                return Either<ProjectManager>.Left(ProjectFileManagerCommon.ToWrong(ProjectFileManagerCommon.WrongNumber.LoadProjectFileLoadFail, AlertNo.NotConvertSeries));
            }

            string mechaName = ConvertMechaName(Sw2SelSsvMechanismKindMap[model.BasicSettingData.MechanismNumber],
                                                model.ElementSettingData.ElementAt(8).UnitSelectionState);

            // .SSV files set no voltage, so every converted .SSV project uses "200".
            const string voltage = "200";

            var driveType = new TargetDriveType
            {
                EnableInverter = true, 
                EnableSensorless = true
            };

            var projectManager = PrjMgrHelper.CreateProjectManager(mechaName, voltage, driveType, path);
            projectManager.CurrentAxis.CanCalculation = false;

            // As with .SVM, the resolved name tells the mechanism editor whether a Generic
            // mechanism is linear or rotary.
            Sw2SelSsv.MZMechanism.EditParameter(projectManager.CurrentAxis.SizingModel.MechanismViewModel, model, mechaName);
            Sw2SelSsv.MZTransmission.EditParameter(projectManager.CurrentAxis.SizingModel.TransmissionViewModel, model);
            Sw2SelSsv.MZMotion.EditParameter(projectManager.CurrentAxis.SizingModel.MotionPatternViewModel, model);
            Sw2SelSsv.MZResult.EditParameter(projectManager.CurrentAxis.SizingModel.ResultListViewModel, model, motor, driveUnit);
            Sw2SelSsv.MZMotorSelection.EditParameter(projectManager.CurrentAxis.SizingModel.MotorSelectionViewModel, model, motor);

            return Either<Wrong>.Right(projectManager);
        }
    }
}
