/*
 * Holds the description of one selected converter as six strings, which can be written out in two
 * ways. A DataContract serializer emits them in Order 0 to 5. WriteXml emits them by hand, using
 * the same element names in the same order. The properties have private setters, so callers set
 * the values only through the constructors. The shorter constructors fill every value they don't
 * take with an empty string.
 */
using System.Runtime.Serialization;
using System.Xml;

namespace ModelService.Component.Tools.SelectionTool
{
    [DataContract(Namespace = "")]
    public class CommonConverterItem
    {
        /// <summary>
        /// Produces an item whose six values are all empty strings rather than null, so WriteXml
        /// always has a value to write for every element.
        /// </summary>
        public CommonConverterItem()
            : this(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty) { }

        /// <summary>
        /// Sets only the form and series names; capacity, connection mode, temperature derating and
        /// dedicated reactor become empty strings.
        /// </summary>
        public CommonConverterItem(string converterFormNm, string converterSeriesNm)
            : this(converterFormNm, converterSeriesNm, string.Empty, string.Empty, string.Empty, string.Empty) { }

        public CommonConverterItem(string converterFormNm, string converterSeriesNm, string capacity, string connectionMode, string temperature, string dedicatedReactor) {
            this.ConverterFormNm = converterFormNm;
            this.ConverterSeriesNm = converterSeriesNm;
            this.ConverterCapacity = capacity;
            this.ConnectionMode = connectionMode;
            this.TemperatureDerating = temperature;
            this.DedicatedReactor = dedicatedReactor;
        }

        [DataMember(Order = 0)]
        public string ConverterFormNm { get; private set; }
        [DataMember(Order = 1)]
        public string ConverterSeriesNm { get; private set; }
        [DataMember(Order = 2)]
        public string ConverterCapacity { get; private set; }
        [DataMember(Order = 3)]
        public string ConnectionMode { get; private set; }
        [DataMember(Order = 4)]
        public string TemperatureDerating { get; private set; }
        [DataMember(Order = 5)]
        public string DedicatedReactor { get; private set; }

        /// <summary>
        /// Writes only the six child elements, so the caller must already have opened the enclosing
        /// element and must close it afterwards.
        /// </summary>
        public void WriteXml(XmlWriter writer) {
            writer.WriteElementString("ConverterFormNm", this.ConverterFormNm);
            writer.WriteElementString("ConverterSeriesNm", this.ConverterSeriesNm);
            writer.WriteElementString("ConverterCapacity", this.ConverterCapacity);
            writer.WriteElementString("ConnectionMode", this.ConnectionMode);
            writer.WriteElementString("TemperatureDerating", this.TemperatureDerating);
            writer.WriteElementString("DedicatedReactor", this.DedicatedReactor);
        }
    }
}
