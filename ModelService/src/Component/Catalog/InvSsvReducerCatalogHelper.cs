using System.Collections.Generic;
using System.Data;
using System.Linq;
using SyneRia.Math;
using ModelService.Component.MModel;

namespace ModelService.Component.Catalog
{
    /// <summary>
    /// インバータ・センサレスサーボモータ減速機カタログの表示文字列と表の作成
    /// </summary>
    public static class InvSsvReducerCatalogHelper
    {
        /// <summary>
        /// Lays the table out like the motor table: one row per template with its headers in the
        /// leading columns, then one column per gear of each motor, motor by motor in list order.
        /// A nominal ratio of "1" is the motor without gear and gets no column. When no motor has a
        /// gear the shared empty table is returned, so the matching Has* property reads false.
        /// </summary>
        public static DataTable CreateInvSsvReducerDataTable(IList<InvSsvReducerCatalogTemplate> catalogTemplateList, InvMotorSeries motorSeries, IList<InvMotorInfo> motorList)
        {
            var reducerList = motorList
                .SelectMany(motor => motor.MassGears
                    .Where(gear => gear.NominalGearRatio != "1")
                    .Select(gear => new { Motor = motor, Reducer = gear }))
                .ToList();

            if (!reducerList.Any()) return MotorCatalog.EmptyCatalogTable;

            return InvSsvMotorCatalogHelper.CreateCatalogDataTable(catalogTemplateList, template => template.Headers, reducerList, (template, item) => template.GetDisplayData(item.Motor, item.Reducer));
        }

        public static string GetDisplayName(InvMotorInfo motor, string seriesName)
        {
            return InvSsvMotorCatalogHelper.GetDisplayName(motor, seriesName);
        }

        public static string GetDisplayRatedOutput(InvMotorInfo motor)
        {
            return motor.Output.ToString();
        }

        public static string GetDisplayReductionRatio(MassGear reducer)
        {
            return reducer.NominalGearRatio;
        }

        public static string GetDisplayActualReductionRatio(MassGear reducer)
        {
            return reducer.ActualGearRatio;
        }

        /// <summary>
        /// モータとギヤを合わせた慣性モーメント
        /// </summary>
        public static string GetDisplayMotorInertia(InvMotorInfo motor, MassGear reducer)
        {
            return CommonMotorCatalogHelper.ToInertiaFormattedString(
                UnitConvert.ConvertKgm2ToKgcm2(motor.MotorInertia + reducer.GearInertia));
        }

        /// <summary>
        /// As in the motor table, only sensorless servo brake motors list the brake value.
        /// </summary>
        public static string GetDisplayMotorInertiaWithBrake(InvMotorSeries motorSeries, InvMotorInfo motor, MassGear reducer)
        {
            if (motorSeries.MotorType == MotorType.SensorlessServo && motor.HasBrake)
            {
                return CommonMotorCatalogHelper.ToInertiaFormattedString(
                    UnitConvert.ConvertKgm2ToKgcm2(motor.InertiaWithBrake + reducer.GearInertia));
            }
            else
            {
                return "-";
            }
        }

        /// <summary>
        /// The gear data carries no mounting direction.
        /// </summary>
        public static string GetDisplayMountDirection()
        {
            return "-";
        }

        public static string GetDisplayInstallation(InvMotorSeries motorSeries)
        {
            return CommonMotorCatalogHelper.ToKeyListFormattedString(motorSeries.Installations);
        }

        /// <summary>
        /// The inverter series data carries no gear torque limit.
        /// </summary>
        public static string GetDisplayMaxTorqueLimit(InvMotorSeries motorSeries)
        {
            return "-";
        }
    }
}
