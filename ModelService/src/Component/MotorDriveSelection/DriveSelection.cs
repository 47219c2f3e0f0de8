/*
 * Holds a serializable drive type record and snapshots of the motor and drive selection filters.
 * DriveType pairs a series with model symbols. It builds interface symbols by joining the symbols
 * with "/", optionally inserting a voltage symbol into each, and Contains matches "Series-Type"
 * names. SelectedMotors and SelectedDrives bundle the chosen selectors with a MotorOption or
 * DriveOption. Each option reads its manager's filter properties once, when constructed.
 * DriveOption keeps the group category's system type and parent type private and exposes them only
 * through derived flags.
 */
using ModelService.Component.MModel;
using ModelService.Component.Project;
using SyneRia;
using SyneRia.Extensions;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.Serialization;

namespace ModelService.Component.MotorDriveSelection
{
    [DataContract]
    public class DriveType : ISerializeDataEquatable
    {
        /// <summary>
        /// Neither argument is checked. A null modelSymbols makes both CreateInterfaceSymbol
        /// overloads and Contains throw when they enumerate it.
        /// </summary>
        public DriveType(String series, IEnumerable<String> modelSymbols)
        {
            Series = series;
            ModelSymbols = modelSymbols;
        }

        /// <summary>
        /// The setters are private, so values come only from the constructor or from data contract
        /// deserialization.
        /// </summary>
        [DataMember(Order = 1)]
        public String Series { get; private set; }

        /// <summary>
        /// Serialized under the name "Types", so renaming this property leaves the serialized form
        /// unchanged.
        /// </summary>
        [DataMember(Order = 2, Name = "Types")]
        public IEnumerable<String> ModelSymbols { get; private set; }

        /// <summary>
        /// The model symbols are joined with "/". For example, A and B give "A/B". ModelSymbols
        /// must not be empty, or First throws.
        /// </summary>
        public String CreateInterfaceSymbol()
        {
            var value = ModelSymbols.First();
            // Skip(1) starts from the second symbol because the first one already seeds value,
            // which keeps a leading "/" out of the result.
            foreach (var symbol in ModelSymbols.Skip(1))
            {
                value = value + "/" + symbol;
            }
            return value;
        }

        /// <summary>
        /// Each symbol first gets the voltage symbol inserted by CreateInterfaceSymbolInner, and
        /// the results are then joined with "/". For example, ["AB-C", "D"] with "4" gives "AB4-C"
        /// and "D4", which join to "AB4-C/D4". Aggregate has no seed, so an empty ModelSymbols
        /// throws InvalidOperationException, as the other overload does.
        /// </summary>
        public String CreateInterfaceSymbol(string voltSymbol)
        {
            return ModelSymbols.Select(symbol => CreateInterfaceSymbolInner(symbol, voltSymbol)).Aggregate((a, b) => a + "/" + b);
        }

        /// <summary>
        /// The voltage symbol goes before the first hyphen. For example, "AB-C" with "4" gives
        /// "AB4-C". Anything after a second hyphen is dropped.
        /// </summary>
        private static string CreateInterfaceSymbolInner(string symbol, string voltSymbol)
        {
            if (symbol.Contains("-"))
            {
                var splitSymbol = symbol.Split('-');
                return splitSymbol[0] + voltSymbol + "-" + splitSymbol[1];
            }
            else
            {
                // When there is no hyphen, the voltage symbol is appended at the end. For example,
                // "D" with "4" gives "D4".
                return symbol + voltSymbol;
            }
        }

        /// <summary>
        /// This matches names of the form Series-Type exactly. For example, Series "X" with type
        /// "1" matches only "X-1".
        /// </summary>
        public Boolean Contains(string seriesName)
        {
            // Series is prepended to each symbol before comparing. A bare series name or a bare
            // type never matches, and an empty ModelSymbols always gives false.
            return ModelSymbols.Any(type => seriesName == Series + "-" + type);
        }

        public bool EqualSerializeData(Object value)
        {
            // The as cast gives null for a null argument or for any other type, so the method
            // returns false instead of throwing.
            var other = value as DriveType;
            // ModelSymbols is compared with a null-tolerant sequence check. Series is compared as
            // an ordinal string.
            return other != null && Series == other.Series && ModelSymbols.SequenceEqualAllowNull(other.ModelSymbols);
        }
    }

    /// <summary>
    /// Pairs the chosen motor selectors with a MotorOption built from the selection manager.
    /// </summary>
    public class SelectedMotors
    {
        public SelectedMotors(IEnumerable<MotorSelector> motorSeries, MotorSelectionManager selectionManager)
        {
            MotorSeries = motorSeries;
            // The MotorOption constructor reads the manager's properties, so selectionManager must
            // not be null.
            MotorOption = new MotorOption(selectionManager);
        }

        public IEnumerable<MotorSelector> MotorSeries { get; }
        public MotorOption MotorOption { get; }
    }

    public class MotorOption
    {
        /// <summary>
        /// Stores each argument without validation. The sequences are kept by reference and are not
        /// copied.
        /// </summary>
        public MotorOption(IEnumerable<Boolean> brake, IEnumerable<string> mounting, string unit, Nullable<Int32> temp, Nullable<Int32> altitude, IEnumerable<Boolean> oilSeal, Boolean isManual, IEnumerable<PartnerGearBox> partnerGearBoxes)
        {
            BrakeOption = brake;
            Mounting = mounting;
            CapacityUnit = unit;
            Temperature = temp;
            Altitude = altitude;
            OilSeal = oilSeal;
            IsCapManualSetting = isManual;
            PartnerGearBoxes = partnerGearBoxes;
        }


        /// <summary>
        /// This takes a snapshot of the manager's current motor filter values.
        /// </summary>
        public MotorOption(MotorSelectionManager selectionManager)
            : this(selectionManager.BrakeFiltering, selectionManager.MountingFiltering, selectionManager.CapacityUnit, selectionManager.TemperatureFiltering, selectionManager.AltitudeFiltering, selectionManager.OilSealFiltering, selectionManager.IsCapacityManualSetting, selectionManager.PartnerGearBoxes)
        {           
        }

        public IEnumerable<bool> BrakeOption { get;  }
        public IEnumerable<string> Mounting { get; }
        public string CapacityUnit { get; }
        public Nullable<int> Temperature { get; }
        public Nullable<int> Altitude { get; }
        public IEnumerable<bool> OilSeal { get; }
        public bool IsCapManualSetting { get; }
        public IEnumerable<PartnerGearBox> PartnerGearBoxes { get; }
    }

    public class SelectedDrives
    {
        /// <summary>
        /// Pairs the chosen drive selectors with a DriveOption built from the manager and the group
        /// category.
        /// </summary>
        public SelectedDrives(IEnumerable<DriveSelector> driveSeries, DriveSelectionManager selectionManager, GroupCategory category)
        {
            DriveSeries = driveSeries;
            DriveOption = new DriveOption(selectionManager, category);
        }
        public IEnumerable<DriveSelector> DriveSeries { get; }
        public DriveOption DriveOption { get; }
    }

    public class DriveOption
    {
        /// <summary>
        /// The category itself is not kept. Only its Type and ParentType are read, so it must not
        /// be null, and the other arguments are stored as given.
        /// </summary>
        public DriveOption(IEnumerable<DriveType> driveType, IEnumerable<string> regenerativeOptions, IEnumerable<ControlMethod> control, Int32 trqBoost, string unit, GroupCategory category, Nullable<Int32> tmep, Nullable<Int32> altitude, Boolean isManual, IEnumerable<String> selectedMultifunctionConverter, IEnumerable<String> connectionMode, IEnumerable<String> harmonicSuppression, IEnumerable<String> temperatureDeratingSelection, Decimal lowerVoltage, Decimal upperVoltage)
        {
            DriveTypes = driveType;
            RegenerativeOptions = regenerativeOptions;
            ControlMethods = control;
            PMTorqueBoost = trqBoost;
            CapacityUnit = unit;
            SystemType = category.Type;
            ParentType = category.ParentType;
            Temperature = tmep;
            Altitude = altitude;
            IsCapManualSetting = isManual;
            SelectedMultifunctionConverter = selectedMultifunctionConverter;
            ConnectionMode = connectionMode;
            HarmonicSuppression = harmonicSuppression;
            TemperatureDeratingSelection = temperatureDeratingSelection;
            LowerVoltage = lowerVoltage;
            UpperVoltage = upperVoltage;
        }

        /// <summary>
        /// This takes a snapshot of the manager's current drive filter values together with the
        /// category's system and parent type.
        /// </summary>
        public DriveOption(DriveSelectionManager selectionManager, GroupCategory category)
            : this(selectionManager.SelectedDriveType, selectionManager.SelectedRegenerativeOptions, selectionManager.ControlMethodFiltering, selectionManager.PMTrqBoost, selectionManager.CapacityUnit, category, selectionManager.TemperatureFiltering, selectionManager.AltitudeFiltering, selectionManager.IsCapacityManualSetting, selectionManager.SelectedMultifunctionConverterFiltering, selectionManager.ConnectionModeFiltering, selectionManager.HarmonicSuppressionFiltering, selectionManager.TemperatureDeratingSelectionFiltering, selectionManager.LowerVoltageFiltering, selectionManager.UpperVoltageFiltering)
        {
        }

        public IEnumerable<DriveType> DriveTypes { get; }
        public IEnumerable<string> RegenerativeOptions { get; }
        public IEnumerable<ControlMethod> ControlMethods { get; }
        public Int32 PMTorqueBoost { get; }
        public string CapacityUnit { get; }
        /// <summary>
        /// Only the single-axis and non-common-bus system types choose their own regenerative option.
        /// </summary>
        public Boolean NeedsSelectRegenerativeOption => SystemType == MultiAxisType.None || SystemType == MultiAxisType.NotCommonBus;
        /// <summary>
        /// True only for the two multi-axis system types, the servo amp and the drive unit.
        /// </summary>
        public Boolean IsMultiAxisDrive => SystemType == MultiAxisType.MultiAxisServoAmp || SystemType == MultiAxisType.MultiAxisDriveUnit;
        /// <summary>
        /// Either condition is enough: the group is itself a boost-type simple converter, or its
        /// parent is one.
        /// </summary>
        public Boolean IsConnectedToBoostTypeSimpleconveter => SystemType == MultiAxisType.BoostTypeSimpleConverter || ParentType == ParentType.BoostTypeSimpleConverter;

        /// <summary>
        /// Read only by the three flags above. Keeping it private means callers see the category
        /// only through those flags.
        /// </summary>
        private MultiAxisType SystemType { get; }
        private ParentType ParentType { get; }

        public Nullable<Int32> Temperature { get; }
        public Nullable<Int32> Altitude { get; }
        public Boolean IsCapManualSetting { get; }
        public IEnumerable<String> SelectedMultifunctionConverter { get; }

        public IEnumerable<String> ConnectionMode { get; }

        public IEnumerable<String> HarmonicSuppression { get; }

        public IEnumerable<String> TemperatureDeratingSelection { get; }

        /// <summary>
        /// Voltage filter bounds, taken from the constructor arguments as given.
        /// </summary>
        public Decimal LowerVoltage { get; }
        public Decimal UpperVoltage { get; }
    }
}
