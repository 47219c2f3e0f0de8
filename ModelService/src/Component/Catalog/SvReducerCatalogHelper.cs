using System.Collections.Generic;
using System.Data;
using System.Linq;
using SyneRia.Math;
using ModelService.Component.MModel;

namespace ModelService.Component.Catalog
{
    /// <summary>
    /// サーボモータ減速機カタログの表示文字列と表の作成
    /// </summary>
    public static class SvReducerCatalogHelper
    {
        /// <summary>
        /// Lays the table out like the motor table: one row per template with its headers in the
        /// leading columns, then one column per reducer of the target type, motor by motor in list
        /// order. When no motor has a reducer of that type the shared empty table is returned, so
        /// the matching Has* property of the catalog reads false.
        /// </summary>
        public static DataTable CreateSvReducerDataTable(IList<SvReducerCatalogTemplate> catalogTemplateList, IList<RotateMotorInfo> motorList, ReducerType targetReducer)
        {
            var reducerList = motorList
                .Where(motor => motor.HasReducer)
                .SelectMany(motor => motor.ReducerSerieses
                    .Where(reducerSeries => reducerSeries.ReducerType == targetReducer)
                    .SelectMany(reducerSeries => reducerSeries.Reducers.OfType<Reducer>()
                        .Select(reducer => new { Motor = motor, ReducerSeries = reducerSeries, Reducer = reducer })))
                .ToList();

            if (!reducerList.Any()) return MotorCatalog.EmptyCatalogTable;

            return InvSsvMotorCatalogHelper.CreateCatalogDataTable(catalogTemplateList, template => template.Headers, reducerList, (template, item) => template.GetDisplayData(item.Motor, item.ReducerSeries, item.Reducer));
        }

        public static string GetDisplayName(RotateMotorInfo motor, string seriesName)
        {
            // Every occurrence of the series name is removed, as in the motor table.
            return motor.Name.Replace(seriesName, string.Empty);
        }

        public static string GetDisplayRatedOutput(RotateMotorInfo motor)
        {
            return motor.Output.ToString();
        }

        public static string GetDisplayReductionRatio(Reducer reducer)
        {
            return reducer.NominalGearRatio;
        }

        public static string GetDisplayActualReductionRatio(Reducer reducer)
        {
            return reducer.ActualGearRatio;
        }

        /// <summary>
        /// モータと減速機を合わせた慣性モーメント
        /// </summary>
        public static string GetDisplayMotorInertia(RotateMotorInfo motor, Reducer reducer)
        {
            return CommonMotorCatalogHelper.ToInertiaFormattedString(
                UnitConvert.ConvertKgm2ToKgcm2(motor.MotorInertia + reducer.Inertia));
        }

        /// <summary>
        /// ブレーキ付モータと減速機を合わせた慣性モーメント（ブレーキなしのモータは "-"）
        /// </summary>
        public static string GetDisplayMotorInertiaWithBrake(RotateMotorInfo motor, Reducer reducer)
        {
            if (motor.HasBrake)
            {
                return CommonMotorCatalogHelper.ToInertiaFormattedString(
                    UnitConvert.ConvertKgm2ToKgcm2(motor.InertiaWithBrake + reducer.Inertia));
            }
            else
            {
                return "-";
            }
        }

        /// <summary>
        /// 許容負荷対モータ慣性モーメント比（単位の見出しが "[{0}]`@TimesOrLess" のため数値のみ）
        /// </summary>
        public static string GetDisplayRecommendedMaxInertiaRatio(Reducer reducer)
        {
            return reducer.InertiaRatio.ToString();
        }

        public static string GetDisplayMountDirection(Reducer reducer)
        {
            return reducer.MountDirection;
        }

        public static string GetDisplayInstallation(ReducerSeries reducerSeries)
        {
            return CommonMotorCatalogHelper.ToKeyListFormattedString(reducerSeries.Installations);
        }

        /// <summary>
        /// 減速機による最大トルク制限（定格トルクに対する%）。0 以下は制限なしで "-"。
        /// </summary>
        public static string GetDisplayMaxTorqueLimit(ReducerSeries reducerSeries)
        {
            return reducerSeries.MaxTrqLimit > 0 ? reducerSeries.MaxTrqLimit.ToString() : "-";
        }

        /// <summary>
        /// 減速機の最大入力回転速度（rad/s を r/min に換算）
        /// </summary>
        public static string GetDisplayMaxRotateSpeed(Reducer reducer)
        {
            return UnitConvert.ConvertRadsToRpm(reducer.MaxSpeed).ToString("F0");
        }

        public static string GetDisplayIPRating(ReducerSeries reducerSeries)
        {
            return @"IP" + reducerSeries.Dustproof + reducerSeries.Waterproof;
        }
    }
}
