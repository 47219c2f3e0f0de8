using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

using SyneRia.Core;

using ModelService.Component.Unit;

namespace ModelService.Component.Motion.Import {
    /// <summary>
    /// Class to save user import setting.
    /// </summary>
    [DataContract(Namespace ="")]
    public class MotionImportSettings {
				#region Data Members
        /// <summary>
        /// Settings are keyed by unit type. Order and Name fix the serialized layout, so changing
        /// them breaks reading previously saved settings.
        /// </summary>
        [DataMember(Order = 1, Name = "CsvImportSetting")]
        Dictionary<UnitUtility.UnitType, CsvImportUserSetting> _csvImportUserSettings = new Dictionary<UnitUtility.UnitType, CsvImportUserSetting>();
        [DataMember(Order = 2, Name = "LogViewerImportSetting")]
        Dictionary<UnitUtility.UnitType, LogViewerImportUserSetting> _logViewerImportUserSettings = new Dictionary<UnitUtility.UnitType, LogViewerImportUserSetting>();
				#endregion

				#region Public Methods
        /// <summary>
        /// Gets the imported user setting from file, if the setting doesn't exist then return new setting object.
        /// </summary>
        /// <param name="unitType">Unit type of <see cref="UnitUtility.UnitType"/>.</param>
        /// <returns>Returns <see cref="IImportUserSetting"/> that contains user selecting setting.</returns>
        public IImportUserSetting GetCsvImportUserSettings(UnitUtility.UnitType unitType) {
            // Creates and stores a default on first request, so callers always get a setting and
            // their edits are kept in this object.
            if (!_csvImportUserSettings.ContainsKey(unitType)) {
                _csvImportUserSettings.Add(unitType, new CsvImportUserSetting());
            }
            return _csvImportUserSettings[unitType];
        }
        public IImportUserSetting GetLogViewerImportUserSettings(UnitUtility.UnitType unitType) {
            if (!_logViewerImportUserSettings.ContainsKey(unitType)) {
                _logViewerImportUserSettings.Add(unitType, new LogViewerImportUserSetting());
            }
            return _logViewerImportUserSettings[unitType];
        }
				#endregion
    }
}
