using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using SyneRia.Math;
using ModelService.Component.MModel;

namespace ModelService.Component.Catalog
{
    /// <summary>
    /// インバータ・センサレスサーボモータカタログの表示文字列と表の作成
    /// </summary>
    public static class InvSsvMotorCatalogHelper
    {
        /// <summary>
        /// Lays the table out like the servo motor table: one row per template with its headers in
        /// the leading columns, then one column per motor in list order (motors are not grouped).
        /// </summary>
        public static DataTable CreateInvSsvMotorDataTable(IList<InvSsvMotorCatalogTemplate> catalogTemplateList, IList<InvMotorInfo> motorList)
        {
            return CreateCatalogDataTable(catalogTemplateList, template => template.Headers, motorList, (template, motor) => template.GetDisplayData(motor));
        }

        /// <summary>
        /// The layout shared with the reducer tables: one row per template with the headers in the
        /// leading columns (as many as the first template has), then one column per item in list
        /// order, each cell from getDisplayData.
        /// </summary>
        internal static DataTable CreateCatalogDataTable<TTemplate, TItem>(IList<TTemplate> catalogTemplateList, Func<TTemplate, IList<string>> getHeaders, IList<TItem> itemList, Func<TTemplate, TItem, string> getDisplayData)
        {
            var dataTable = new DataTable();

            var rowCount = catalogTemplateList.Count();
            var columnCountItem = itemList.Count();
            var columnCountHeader = getHeaders(catalogTemplateList.First()).Count();

            for (var i = 0; i < rowCount; ++i)
            {
                dataTable.Rows.Add(dataTable.NewRow());
            }

            for (var i = 0; i < columnCountHeader + columnCountItem; ++i)
            {
                dataTable.Columns.Add(new DataColumn());
            }

            for (var row = 0; row < rowCount; ++row)
            {
                var catalogTemplate = catalogTemplateList[row];
                for (var column = 0; column < (columnCountHeader + columnCountItem); ++column)
                {
                    if (column < columnCountHeader)
                    {
                        dataTable.Rows[row][column] = getHeaders(catalogTemplate)[column];
                    }
                    else
                    {
                        dataTable.Rows[row][column] = getDisplayData(catalogTemplate, itemList[column - columnCountHeader]);
                    }
                }
            }

            return dataTable;
        }

        /// <summary>
        /// The motor's type name without the reducer "{0}" and brake "{B}" symbols. The series name
        /// is removed as in the servo table, unless the name is nothing but the series name.
        /// </summary>
        public static string GetDisplayName(InvMotorInfo motor, string seriesName)
        {
            var name = (motor.TypeName ?? motor.Name).Replace("{0}", string.Empty).Replace("{B}", string.Empty);
            return name == seriesName ? name : name.Replace(seriesName, string.Empty);
        }

        /// <summary>
        /// An inverter motor is not bound to particular drive models, so no model is listed.
        /// </summary>
        public static string GetDisplayDrives()
        {
            return "-";
        }

        public static string GetDisplayRatedOutput(InvMotorInfo motor)
        {
            return motor.Output.ToString();
        }

        /// <summary>
        /// SynRM motors show one more decimal place.
        /// </summary>
        public static string GetDisplayRatedTorque(InvMotorSeries motorSeries, InvMotorInfo motor)
        {
            return motorSeries.MotorType == MotorType.SynRM
                ? CommonMotorCatalogHelper.ToTorqueSynrmFormattedString(motor.RatedTorque)
                : CommonMotorCatalogHelper.ToTorqueFormattedString(motor.RatedTorque);
        }

        /// <summary>
        /// An inverter motor's maximum torque depends on the drive and control method combined
        /// with it, which the catalogue does not fix, so none is shown.
        /// </summary>
        public static string GetDisplayMaxTorque(InvMotorSeries motorSeries, InvMotorInfo motor)
        {
            return "-";
        }

        public static string GetDisplayRatedRotateSpeed(InvMotorSeries motorSeries, InvMotorInfo motor)
        {
            return UnitConvert.ConvertRadsToRpm(motor.RatedSpeed).ToString("F0");
        }

        public static string GetDisplayMaxRotateSpeed(InvMotorSeries motorSeries, InvMotorInfo motor)
        {
            return UnitConvert.ConvertRadsToRpm(motor.MaxSpeedWithoutBrake).ToString("F0");
        }

        /// <summary>
        /// Only sensorless servo series list the brake motor's values (their headers split into
        /// "Standard" and "WithBrake"); other series and motors without a brake show "-".
        /// </summary>
        public static string GetDisplayMaxRotateSpeedWithBrake(InvMotorSeries motorSeries, InvMotorInfo motor)
        {
            if (motorSeries.MotorType == MotorType.SensorlessServo && motor.HasBrake)
            {
                return UnitConvert.ConvertRadsToRpm(motor.MaxSpeedWithBrake).ToString("F0");
            }
            else
            {
                return "-";
            }
        }

        public static string GetDisplayMotorInertia(InvMotorInfo motor)
        {
            return CommonMotorCatalogHelper.ToInertiaFormattedString(
                UnitConvert.ConvertKgm2ToKgcm2(motor.MotorInertia));
        }

        /// <summary>
        /// Same rule as the brake speed: sensorless servo brake motors only.
        /// </summary>
        public static string GetDisplayMotorInertiaWithBrake(InvMotorSeries motorSeries, InvMotorInfo motor)
        {
            if (motorSeries.MotorType == MotorType.SensorlessServo && motor.HasBrake)
            {
                return CommonMotorCatalogHelper.ToInertiaFormattedString(
                    UnitConvert.ConvertKgm2ToKgcm2(motor.InertiaWithBrake));
            }
            else
            {
                return "-";
            }
        }

        public static string GetDisplayBrake(InvMotorInfo motor)
        {
            return motor.HasBrake ? "Available" : "OptionNo";
        }

        public static string GetDisplayReducer(InvMotorInfo motor)
        {
            return motor.HasReducer ? "Available" : "OptionNo";
        }

        /// <summary>
        /// A motor series without a protection level gives empty digits and shows "-".
        /// </summary>
        public static string GetDisplayIPRating(InvMotorInfo motor)
        {
            if (string.IsNullOrEmpty(motor.Dustproof) && string.IsNullOrEmpty(motor.Waterproof)) return "-";

            return @"IP" + motor.Dustproof + motor.Waterproof;
        }

        /// <summary>
        /// Same template as the servo table: the lower value, the wave-dash token, the upper value.
        /// </summary>
        public static string GetDisplayTemperature(InvMotorInfo motor)
        {
            return @"{0}℃ {1} {2}℃`" + motor.Temperature.LowerValue + @"`@WaveDash`" + motor.Temperature.UpperValue;
        }

        public static string GetDisplayAltitude(InvMotorSeries motorSeries)
        {
            return motorSeries.Altitude + @"{0}`@MOrLess";
        }

        public static string GetDisplayInstallation(InvMotorSeries motorSeries)
        {
            return CommonMotorCatalogHelper.ToKeyListFormattedString(motorSeries.Installations);
        }

        public static string GetDisplayMotorEfficiency(InvMotorInfo motor)
        {
            return motor.MotorEfficiency;
        }
    }
}
