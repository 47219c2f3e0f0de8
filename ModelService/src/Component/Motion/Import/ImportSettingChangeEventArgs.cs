/*
 * Event data for ImportSettingChanged, carrying the setting that raised it on to the callback.
 */
using System;

namespace ModelService.Component.Motion.Import
{
    public class ImportSettingChangeEventArgs : EventArgs
    {
        public ImportSettingChangeEventArgs(ImportSettingAbs importSetting)
        {
            ImportSetting = importSetting;
        }

        public ImportSettingAbs ImportSetting { get; }
    }
}
