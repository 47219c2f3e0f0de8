/*
 * Exposes a motor's localized summary, features and use case by looking up, on every read, the
 * catalog entry for the current UI culture and falling back to the en-US entry when it is missing
 * or the field is null.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;

namespace ModelService.Component.MModel
{
#pragma warning disable CS0659
    [DataContract(Namespace = "")]
    public class MotorFeature : Feature
    {
        public MotorFeature(string imagePath, IEnumerable<MotorCatalogInfo> catalogInfos) : base(imagePath)
        {
            CatalogInfos = catalogInfos;
        }

        [DataMember(Order = 1)]
        private IEnumerable<MotorCatalogInfo> CatalogInfos { get; set; }

        private MotorCatalogInfo CurrentCatalogInfo
             => CatalogInfos.SingleOrDefault(c => c.Culture == CultureInfo.CurrentUICulture.Name);

        /// <summary>
        /// Single throws when the list has no en-US entry or more than one, so every list reached
        /// through a fallback needs exactly one.
        /// </summary>
        private MotorCatalogInfo DefaultCatalogInfo
             => CatalogInfos.Single(c => c.Culture == "en-US");

        public string Summary => CurrentCatalogInfo?.Summary ?? DefaultCatalogInfo.Summary;

        public string Features => CurrentCatalogInfo?.Features ?? DefaultCatalogInfo.Features;

        public string UseCase => CurrentCatalogInfo?.UseCase ?? DefaultCatalogInfo.UseCase;
    }
#pragma warning restore CS0659
}
