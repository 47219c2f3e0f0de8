/*
 * Extension methods that list a section's UnitTypeProviders and apply a change to each
 * MotionUnitBase unit of a provider. A PointDataSection takes its providers from its
 * MotionPointData children, and any other section takes them from its elements.
 * SetDistancePerRevolution and SetPole both go through ChangeMotionUnitValue, which sets the
 * conversion direction for the duration of the change.
 */
using SyneRia.Extensions;
using ModelService.Component.Unit;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ModelService.Component.Motion
{
    public static class MotionUnitManagerHelper
    {
        /// <summary>
        /// PointDataSection is checked first, because its providers do not come from its elements.
        /// </summary>
        public static IEnumerable<UnitTypeProvider> GetUnitTypeProviders (this SectionAbs section)
        {
            if(section is PointDataSection)
            {
                return GetUnitTypeProvidersForPointDataSection((PointDataSection)section);
            }

            return section.Elements.Select(e => e.UnitTypeProvider);
        }

        public static IEnumerable<UnitTypeProvider> GetUnitTypeProvidersForPointDataSection(this PointDataSection pointDataSection)
        {
            return MotionPointDataHelper.UnitTypeProviders(pointDataSection.GetChildPropertyValues<MotionPointData>());
        }

        /// <summary>
        /// The stop flag is raised only around the assignment and is always cleared to false
        /// afterwards, whatever value was passed in.
        /// </summary>
        public static void SetDistancePerRevolution(this UnitTypeProvider unitTypeProvider, SyneRia.Core.Option<decimal> distancePerRev, UnitConvertDirection direction, bool isStopRequestConvert)
        {
            unitTypeProvider.ChangeMotionUnitValue(unit =>{
                unit.IsStopRequestConvert = isStopRequestConvert;
                unit.DistancePerRevolution = distancePerRev;
                unit.IsStopRequestConvert = false;
            }, direction);
        }

        public static void SetPole(this UnitTypeProvider unitTypeProvider,int pole, UnitConvertDirection direction, bool isStopRequestConvert)
        {
            unitTypeProvider.ChangeMotionUnitValue(unit =>
            {
                unit.IsStopRequestConvert = isStopRequestConvert;
                unit.Pole = new SyneRia.Core.Option<int>(pole);
                unit.IsStopRequestConvert = false;
            }, direction);
        }

        /// <summary>
        /// Providers of type None and providers with a null unit list are left unchanged. Each
        /// unit's previous direction is restored in finally, even if setAction throws.
        /// </summary>
        public static void ChangeMotionUnitValue(this UnitTypeProvider unitTypeProvider, Action<MotionUnitBase> setAction, UnitConvertDirection direction)
        {
            if (unitTypeProvider.UnitType == UnitUtility.UnitType.None)
            {
                return;
            }
            var units = unitTypeProvider.GetUnitList<MotionUnitBase>();
            if (units != null)
            {
                foreach (var unit in units)
                {
                    var beforeConvertDirection = unit.ConvertDirection;
                    try
                    {
                        unit.ConvertDirection = direction;
                        setAction(unit);
                    }
                    finally
                    {
                        unit.ConvertDirection = beforeConvertDirection;
                    }
                }
            }
        }
    }
}
