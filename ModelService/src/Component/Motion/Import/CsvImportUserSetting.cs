/*
 * Serializable snapshot of a CsvImportSetting. Save copies in its current choices and the tab
 * index, and CsvImportSetting.LoadUserSetting reads them back by property name when the next
 * import starts.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ModelService.Component.Motion.Import
{
    /// <summary>
    /// KnownType lets the DataContract serializer write the ImportSettingElement values held in the
    /// Element-typed StartingRow and TimeInterval; each Order fixes the member order in the output.
    /// </summary>
    [DataContract(Namespace = "")]
    [KnownType(typeof(ImportSettingElement))]
    public class CsvImportUserSetting : IImportUserSetting
    {
        [DataMember(Order = 0)]
        public Element StartingRow { get; set; }

        [DataMember(Order = 1)]
        public TimeType SelectedTimeType { get; set; }

        [DataMember(Order = 2)]
        public int SelectedTimeColumnNo { get; set; }

        [DataMember(Order = 3)]
        public LoadUnitType TimeUnitType { get; set; }

        [DataMember(Order = 4)]
        public Element TimeInterval { get; set; }

        [DataMember(Order = 5)]
        public int SelectedItemColumnNo { get; set; }

        [DataMember(Order = 6)]
        public IEnumerable<LoadUnitType> ItemUnitTypes { get; set; }

        [DataMember(Order = 7)]
        public LoadUnitType SelectedItemUnitType { get; set; }

        [DataMember(Order = 8)]
        public int SelectedTabItem { get; set; }

        public void Save(ImportSettingAbs setting, int tabIndex)
        {
            // The setting passed in is expected to be a CsvImportSetting; its property values are
            // stored here as they are.
            var settings = setting as CsvImportSetting;
            StartingRow = settings.StartingRow;
            SelectedTimeType = settings.SelectedTimeType;
            SelectedTimeColumnNo = settings.SelectedTimeColumnNo;
            TimeUnitType = settings.TimeUnitType;
            TimeInterval = settings.TimeInterval;
            SelectedItemColumnNo = settings.SelectedItemColumnNo;
            ItemUnitTypes = settings.ItemUnitTypes;
            SelectedItemUnitType = settings.SelectedItemUnitType;
            SelectedTabItem = tabIndex;
        }

        /// <summary>
        /// Tells callers that this saved setting belongs to a CSV import.
        /// </summary>
        public ImportedFileType CurrentType() => ImportedFileType.Csv;
    }
}
