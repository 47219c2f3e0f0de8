/*
 * Serializable snapshot of a LogViewerImportSetting. Save fills it, and
 * LogViewerImportSetting.LoadUserSetting reads it back by name; the unit is kept only as its
 * selected text.
 */
using System.Runtime.Serialization;

namespace ModelService.Component.Motion.Import
{
    /// <summary>
    /// KnownType lets the serializer write the ImportSettingElement held in the Element-typed
    /// PulseMovement.
    /// </summary>
    [DataContract(Namespace = "")]
    [KnownType(typeof(ImportSettingElement))]
    public class LogViewerImportUserSetting : IImportUserSetting
    {
        [DataMember(Order = 0)]
        public int SelectedColumnNo { get; set; }

        [DataMember(Order = 1)]
        public string UnitType { get; set; }

        [DataMember(Order = 2)]
        public DecimalPointInfo DecimalPointInfo { get; set; }

        [DataMember(Order = 3)]
        public Element PulseMovement { get; set; }

        [DataMember(Order = 4)]
        public int SelectedTabItem { get; set; }

        public void Save(ImportSettingAbs setting, int tabIndex)
        {
            var settings = setting as LogViewerImportSetting;
            SelectedColumnNo = settings.SelectedColumnNo;
            UnitType = settings.UnitType.Provider.SelectedUnit.Text;
            DecimalPointInfo = settings.DecimalPointInfo;
            PulseMovement = settings.PulseMovement;
            SelectedTabItem = tabIndex;
        }

        /// <summary>
        /// Marks this saved setting as belonging to a log viewer import.
        /// </summary>
        public ImportedFileType CurrentType() => ImportedFileType.Lv;
    }
}
