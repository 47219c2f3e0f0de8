/*
 * Wraps a converter's ratings and permissible limits as CalcValue<V, VA> quantities. The candidate
 * constructor only unwraps its CommonConverterInfo and delegates, so both paths fill the same
 * read-only properties. The bus width is picked from a per-series list by matching the drive
 * series name.
 */
namespace ModelService.Calculation
{
    using System.Linq;
    using ModelService.Component;
    using MModel = ModelService.Component.MModel;
    using global::Calculation;

    internal struct CommonConverterData<V, VA> where VA : IValueAdapter<V>, new()
    {
        internal CommonConverterData(MotorizeKeyCommonConverter candidate, string driveSeriesName) :
            this(candidate.CommonConverterInfo, driveSeriesName)
        {
        }

        internal CommonConverterData(MModel.CommonConverterInfo cnvInfo, string driveSeriesName)
        {
            // Single throws unless exactly one entry's DriveSeriesName is a substring of
            // driveSeriesName, so a name containing two listed series names fails rather than
            // choosing one.
            var permissibleDriveUnitWidth = cnvInfo.PermissibleDriveUnitWidth.Single(w => driveSeriesName.Contains(w.DriveSeriesName)).Width;

            MaximumRating = cnvInfo.MaxPower.ToCalcValue<V, VA>(CalcItemProperties.ConverterMaximumRating);
            MaximumRatingMargin = cnvInfo.MaximumRatingMargin.ToCalcValue<V, VA>(CalcItemProperties.ConverterMaximumRatingMargin);
            ContinuousRating = cnvInfo.AllowableContinuousPower.ToCalcValue<V, VA>(CalcItemProperties.ConverterContinuousRating);
            // The capacity, count and width values carry CalcItemProperties.None, unlike the three
            // ratings above.
            PermissibleDriveUnitCapacity = cnvInfo.PermissibleDriveUnitCapacity.ToCalcValue<V, VA>(CalcItemProperties.None);
            PermissibleDriveCapacity = cnvInfo.PermissibleDriveCapacity.ToCalcValue<V, VA>(CalcItemProperties.None);
            PermissibleDrives = cnvInfo.PermissibleDrives.ToCalcValue<V, VA>(CalcItemProperties.None);
            PermissiblePNBusWidth = permissibleDriveUnitWidth.ToCalcValue<V, VA>(CalcItemProperties.None);
        }

        internal CalcValue<V, VA> MaximumRating { get; }

        internal CalcValue<V, VA> MaximumRatingMargin { get; }

        internal CalcValue<V, VA> ContinuousRating { get; }

        internal CalcValue<V, VA> PermissibleDriveUnitCapacity { get; }

        internal CalcValue<V, VA> PermissibleDriveCapacity { get; }

        internal CalcValue<V, VA> PermissibleDrives { get; }

        internal CalcValue<V, VA> PermissiblePNBusWidth { get; }
    }
}
