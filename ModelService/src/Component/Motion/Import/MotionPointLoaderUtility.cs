using ModelService.Component.Mechanism;
using ModelService.Component.Unit;

namespace ModelService.Component.Motion.Import {
    /// <summary>
    /// Static class to provides Motion point from a file.
    /// </summary>
    public static class MotionPointLoaderUtility {
				#region Public Properties
        /// <summary>
        /// Gets or sets the imported setting for each unit types.
        /// </summary>
        public static MotionImportSettings MotionImportSettings { get; set; }
				#endregion

				#region Public Methods
        /// <summary>
        /// Gets the imported user setting from file, if the setting doesn't exist then return new setting object.
        /// </summary>
        /// <param name="unitType">Unit type of <see cref="UnitUtility.UnitType"/>.</param>
        /// <returns>Returns <see cref="IImportUserSetting"/> that contains user selecting setting.</returns>
        public static IImportUserSetting GetCsvImportUserSettings(UnitUtility.UnitType unitType) {
            // MotionImportSettings must be assigned before either getter is called, since both
            // forward to it without a null check.
            return MotionImportSettings.GetCsvImportUserSettings(unitType);
        }
        /// <summary>
        /// Gets the log-viewer import user setting for the unit type, creating and storing an empty
        /// one on first request, so repeated calls return the same object.
        /// </summary>
        public static IImportUserSetting GetLogViewerImportUserSettings(UnitUtility.UnitType unitType) {
            return MotionImportSettings.GetLogViewerImportUserSettings(unitType);
        }
				#endregion
    }
}
