/*
 * Supplies new sections built from templates stored per unit system. GetInitSection picks the
 * section template for the speed unit and section type. It builds a load category from the mass
 * and thrust templates for their own units and attaches it to a copy of the section. CSV and
 * log-viewer sections draw on separate load templates, and element errors carried over from the
 * template are cleared before the section is returned.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Linq;
using ModelService.Component.Unit;
using SyneRia.Extensions.Object;

namespace ModelService.Component.Motion
{

    [DataContract(Namespace = "")]
    public class InitialSectionsForEachUnit
    {
        [DataMember(Order = 1, Name = "Sections")]
        private Dictionary<UnitUtility.UnitType, InitialSections> Sections { get; set; }

        [DataMember(Order = 2, Name = "LoadCaption")]
        private string LoadCaption { get; set; }

        [DataMember(Order = 3, Name = "MassCategorys")]
        private Dictionary<UnitUtility.UnitType, LoadSubCategory> MassCategorys { get; set; }

        [DataMember(Order = 4, Name = "TrustCategorys")]
        private Dictionary<UnitUtility.UnitType, LoadSubCategory> TrustCategorys { get; set; }

        [DataMember(Order = 5, Name = "CSVMassCategorys")]
        private Dictionary<UnitUtility.UnitType, LoadSubCategory> CSVMassCategorys { get; set; }

        [DataMember(Order = 6, Name = "CSVTrustCategorys")]
        private Dictionary<UnitUtility.UnitType, LoadSubCategory> CSVTrustCategorys { get; set; }

        /// <summary>
        /// Each argument is used as a dictionary key, so a unit type or section type without a
        /// template throws KeyNotFoundException. Load is set on the object returned by Copy, not on
        /// the stored template.
        /// </summary>
        public SectionAbs GetInitSection(SectionType sectionType, UnitUtility.UnitType speedUnitType, UnitUtility.UnitType massUnitType, UnitUtility.UnitType trustUnitType)
        {
            // CSV生成で使われる場合は、荷重の初期値に0を採用します。
            var isCsv = sectionType == SectionType.CsvFile || sectionType == SectionType.LogViewerFile;
            var massCategory = isCsv ? CSVMassCategorys[massUnitType].Copy() : MassCategorys[massUnitType].Copy();
            var thrustCategory = isCsv ? CSVTrustCategorys[trustUnitType].Copy() : TrustCategorys[trustUnitType].Copy();

            var loadCategory = new LoadCategory(LoadCaption, massCategory, thrustCategory);

            var section = Sections[speedUnitType][sectionType].Copy();
            section.Load = loadCategory;

            return ClearError(section);
        }

        static SectionAbs ClearError(SectionAbs section)
        {
            // Errors are cleared through each element's ValueProvider, and the same section object
            // is returned so the call can be chained.
            if (section.Elements.Any(e => e.HasError))
            {
                //エラーになっている場合はエラー解消して新規のセクション作った時にエラーが発生していることをわかりづらくしない
                foreach (var element in section.Elements.Where(e => e.HasError))
                {
                    element.ValueProvider.ClearError();
                }
            }
            return section;
        }
    }
}
