/*
 * Exposes a drive's localized catalog texts by choosing, on every property read, the entry for the
 * current UI culture and falling back field by field to the en-US entry.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;

namespace ModelService.Component.MModel
{
#pragma warning disable CS0659
    [DataContract(Namespace = "")]
    public class DriveFeature : Feature
    {
        public DriveFeature(string imagePath, IEnumerable<DriveCatalogInfo> catalogInfos) : base(imagePath)
        {
            CatalogInfos = catalogInfos;
        }

        [DataMember(Order = 1)]
        private IEnumerable<DriveCatalogInfo> CatalogInfos { get; set; }

        /// <summary>
        /// SingleOrDefault throws if two entries share the current culture name.
        /// </summary>
        private DriveCatalogInfo CurrentCatalogInfo
             => CatalogInfos.SingleOrDefault(c => c.Culture == CultureInfo.CurrentUICulture.Name);

        private DriveCatalogInfo DefaultCatalogInfo
             => CatalogInfos.Single(c => c.Culture == "en-US");

        /// <summary>
        /// Falls back when the culture entry is missing or its text is null; the fallback throws if
        /// there is no en-US entry or more than one.
        /// </summary>
        public string Summary => CurrentCatalogInfo?.Summary ?? DefaultCatalogInfo.Summary;

        public string PowerSupply => CurrentCatalogInfo?.PowerSupply ?? DefaultCatalogInfo.PowerSupply;

        public string Features => CurrentCatalogInfo?.Features ?? DefaultCatalogInfo.Features;
    }
#pragma warning restore CS0659
}
