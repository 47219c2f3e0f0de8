/*
 * Models a drive selection result as a tree of DataContract types, with each drive entry linking
 * one drive item to its regenerative options, motors and options. It is serialized either through
 * the DataContract attributes or through the hand-written WriteXml methods. Each container's
 * WriteXml wraps each item in an Item element and delegates the item's fields to the item's own
 * WriteXml. The leaf WriteXml methods write bare child elements into whatever element the caller
 * has open. The collection wrappers are filled only through Add. The motor list keeps at most
 * three entries.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;

namespace ModelService.Component.Tools.SelectionTool
{
    /// <summary>
    /// Collection contract for the outer list: each DriveTag is serialized as a DriveInfo element.
    /// Unlike the other containers here, this class has no WriteXml of its own.
    /// </summary>
    [CollectionDataContract(Namespace = "", ItemName = "DriveInfo")]
    public class CommonBusTag : IEnumerable<DriveTag>
    {
        private IList<DriveTag> _driveInfo;

        public CommonBusTag() {
            _driveInfo = new List<DriveTag>();
        }

        /// <summary>
        /// Appends in call order with no duplicate or null check, so enumeration returns entries in
        /// the order they were added.
        /// </summary>
        public void Add(DriveTag driveInfo) {
            _driveInfo.Add(driveInfo);
        }

        public IEnumerator<DriveTag> GetEnumerator() { return _driveInfo.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return _driveInfo.GetEnumerator(); }
    }

    [DataContract(Namespace = "")]
    public class DriveTag
    {
        /// <summary>
        /// Stores all four parts as given. An OptionTag may be null, and WriteXml handles that
        /// case. Motors can be added later through AddMotor.
        /// </summary>
        public DriveTag(DriveItem item, RegenerativeOptionTag regInfo, MotorTag motorInfo, OptionTag optionInfo)
        {
            this.Item = item;
            this.RegInfo = regInfo;
            this.MotorInfo = motorInfo;
            this.OptionInfo = optionInfo;
        }

        [DataMember(Order = 0)]
        public DriveItem Item { get; private set; }
        [DataMember(Order = 1)]
        public RegenerativeOptionTag RegInfo { get; private set; }
        [DataMember(Order = 2)]
        public MotorTag MotorInfo { get; private set; }
        [DataMember(Order = 3)]
        public OptionTag OptionInfo { get; private set; }

        /// <summary>
        /// Delegates to MotorTag.Add, which silently ignores any motor after the third, so calling
        /// this a fourth time leaves MotorInfo unchanged.
        /// </summary>
        public void AddMotor(MotorItem motorItem)
        {
            this.MotorInfo.Add(motorItem);
        }

        /// <summary>
        /// Opens a wrapper element for each part in the same order as the DataMember Order values,
        /// so both output paths nest the parts alike. Each child's WriteXml writes only its inner
        /// content, which is why the start and end calls surround every one.
        /// </summary>
        public void WriteXml(XmlWriter writer) {
            writer.WriteStartElement("Item");
            this.Item.WriteXml(writer);
            writer.WriteEndElement();

            writer.WriteStartElement("RegInfo");
            this.RegInfo.WriteXml(writer);
            writer.WriteEndElement();

            writer.WriteStartElement("MotorInfo");
            this.MotorInfo.WriteXml(writer);
            writer.WriteEndElement();

            writer.WriteStartElement("OptionInfo");
            // A null OptionInfo still produces an empty OptionInfo element, so the four wrappers
            // always appear.
            if (this.OptionInfo != null) {
                this.OptionInfo.WriteXml(writer);
            }
            writer.WriteEndElement();
        }
    }

    [DataContract(Namespace = "")]
    public class DriveItem
    {
        /// <summary>
        /// Convenience overload: drive capacity, overload current rating and control method are
        /// passed on as empty strings.
        /// </summary>
        public DriveItem(string driveType, string driveFormNm, string driveSeriesNm, string driveBaseNm, string powerSupply, IEnumerable<string> driveInterface)
            : this(driveType, driveFormNm, driveSeriesNm, driveBaseNm, powerSupply, string.Empty, string.Empty, string.Empty, driveInterface) { }

        public DriveItem(string driveType, string driveFormNm, string driveSeriesNm, string driveBaseNm, string powerSupply, string driveCapacity, string overloadCurrentRating, string controlMethod, IEnumerable<string> driveInterface)
        {
            this.DriveType = driveType;
            this.DriveFormNm = driveFormNm;
            this.DriveSeriesNm = driveSeriesNm;
            this.DriveBaseNm = driveBaseNm;
            this.PowerSupply = powerSupply;
            this.OverloadCurrentRating = overloadCurrentRating;
            this.DriveInterface = driveInterface;
            this.DriveCapacity = driveCapacity;
            this.ControlMethod = controlMethod;
        }

        [DataMember(Order = 0)]
        public string DriveType { get; private set; }
        [DataMember(Order = 1)]
        public string DriveFormNm { get; private set; }
        [DataMember(Order = 2)]
        public string DriveSeriesNm { get; private set; }
        [DataMember(Order = 3)]
        public string DriveBaseNm { get; private set; }
        [DataMember(Order = 4)]
        public string PowerSupply { get; private set; }
        [DataMember(Order = 5)]
        public string DriveCapacity { get; private set; }
        [DataMember(Order = 6)]
        public string OverloadCurrentRating { get; private set; }
        [DataMember(Order = 7)]
        public string ControlMethod { get; private set; }
        [DataMember(Order = 8)]
        public IEnumerable<string> DriveInterface { get; private set; }

        /// <summary>
        /// Writes the eight scalar fields in DataMember order, then one DriveInterface element
        /// holding a Symbol child per interface string. An empty interface sequence yields an empty
        /// DriveInterface element.
        /// </summary>
        public void WriteXml(XmlWriter writer) {
            writer.WriteElementString("DriveType", this.DriveType);
            writer.WriteElementString("DriveFormNm", this.DriveFormNm);
            writer.WriteElementString("DriveSeriesNm", this.DriveSeriesNm);
            writer.WriteElementString("DriveBaseNm", this.DriveBaseNm);
            writer.WriteElementString("PowerSupply", this.PowerSupply);
            writer.WriteElementString("DriveCapacity", this.DriveCapacity);
            writer.WriteElementString("OverloadCurrentRating", this.OverloadCurrentRating);
            writer.WriteElementString("ControlMethod", this.ControlMethod);

            writer.WriteStartElement("DriveInterface");
            // The sequence is enumerated here at write time, so a lazily built IEnumerable passed
            // to the constructor is evaluated again on every call.
            foreach (var item in DriveInterface) {
                writer.WriteElementString("Symbol", item);
            }
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Each regenerative option is serialized as an Item element, matching the Item wrappers that
    /// this class's WriteXml writes.
    /// </summary>
    [CollectionDataContract(Namespace = "", ItemName="Item")]
    public class RegenerativeOptionTag : IEnumerable<RegenerativeOptionItem>
    {
        private IList<RegenerativeOptionItem> _items;

        public RegenerativeOptionTag()
        {
            _items = new List<RegenerativeOptionItem>();
        }

        public void Add(RegenerativeOptionItem item)
        {
            _items.Add(item);
        }

        /// <summary>
        /// Adds each element through Add, one at a time in enumeration order, so the list keeps the
        /// order of the source.
        /// </summary>
        public void AddRange(IEnumerable<RegenerativeOptionItem> items) {
            foreach (var item in items) {
                this.Add(item);
            }
        }

        public IEnumerator<RegenerativeOptionItem> GetEnumerator() { return _items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return _items.GetEnumerator(); }

        /// <summary>
        /// Writes one Item element per entry in insertion order and nothing when the list is empty.
        /// The caller supplies the surrounding RegInfo element.
        /// </summary>
        public void WriteXml(XmlWriter writer) {
            foreach (var item in _items) {
                writer.WriteStartElement("Item");
                item.WriteXml(writer);
                writer.WriteEndElement();
            }
        }
    }

    [DataContract(Namespace = "")]
    public class RegenerativeOptionItem
    {
        /// <summary>
        /// Shared empty entry: all strings are empty and both counts are 0, so WriteXml turns it
        /// into seven empty elements.
        /// </summary>
        public static readonly RegenerativeOptionItem None = new RegenerativeOptionItem(string.Empty, 0, string.Empty, 0, string.Empty, string.Empty, string.Empty);

        public RegenerativeOptionItem(string regUnitNm
                                         , int regUnitNum
                                         , string resistorNm
                                         , int resistorNum
                                         , string continuousRating
                                         , string maximumRating
                                         , string shortTimeAllowablePower)
        {
            this.RegUnitNm = regUnitNm;
            this.RegUnitNum = regUnitNum;
            this.ResistorNm = resistorNm;
            this.ResistorNum = resistorNum;
            this.ContinuousRating = continuousRating;
            this.MaximumRating = maximumRating;
            this.ShortTimeAllowablePower = shortTimeAllowablePower;
        }

        [DataMember(Order = 0)]
        public string RegUnitNm { get; private set; }
        [DataMember(Order = 1)]
        public int RegUnitNum { get; private set; }
        [DataMember(Order = 2)]
        public string ResistorNm { get; private set; }
        [DataMember(Order = 3)]
        public int ResistorNum { get; private set; }
        [DataMember(Order = 4)]
        public string ContinuousRating { get; private set; }
        [DataMember(Order = 5)]
        public string MaximumRating { get; private set; }
        [DataMember(Order = 6)]
        public string ShortTimeAllowablePower { get; private set; }

        public void WriteXml(XmlWriter writer) {
            writer.WriteElementString("RegUnitNm", this.RegUnitNm);
            // A count of 0 is written as an empty element instead of "0". For example, RegUnitNum
            // 2 writes "2" and 0 writes "". Other values, negative ones included, are written with
            // ToString.
            writer.WriteElementString("RegUnitNum", this.RegUnitNum == 0 ? string.Empty : this.RegUnitNum.ToString());
            writer.WriteElementString("ResistorNm", this.ResistorNm);
            // Same zero-to-empty rule as RegUnitNum, applied to the resistor count.
            writer.WriteElementString("ResistorNum", this.ResistorNum == 0 ? string.Empty : this.ResistorNum.ToString());
            writer.WriteElementString("ContinuousRating", this.ContinuousRating);
            writer.WriteElementString("MaximumRating", this.MaximumRating);
            writer.WriteElementString("ShortTimeAllowablePower", this.ShortTimeAllowablePower);
        }
    }

    /// <summary>
    /// Each motor is serialized as an Item element; Add enforces the three-motor limit.
    /// </summary>
    [CollectionDataContract(Namespace = "", ItemName = "Item")]
    public class MotorTag : IEnumerable<MotorItem>
    {
        private IList<MotorItem> _items;

        public MotorTag()
        {
            _items = new List<MotorItem>();
        }

        /// <summary>
        /// Keeps at most three motors. With three already stored, a further call returns without
        /// adding or reporting anything, so a fourth motor is silently lost.
        /// </summary>
        public void Add(MotorItem item)
        {
            if (_items.Count() < 3) {
                _items.Add(item);
            }
        }

        public IEnumerator<MotorItem> GetEnumerator() { return _items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return _items.GetEnumerator(); }

        /// <summary>
        /// Emits the stored motors in insertion order, at most three Item elements, each wrapping
        /// that motor's own fields.
        /// </summary>
        public void WriteXml(XmlWriter writer) {
            foreach (var item in _items) {
                writer.WriteStartElement("Item");
                item.WriteXml(writer);
                writer.WriteEndElement();
            }
        }
    }

    [DataContract(Namespace = "")]
    public class MotorItem
    {
        /// <summary>
        /// Takes sixteen values positionally. Brake, oil seal, torque-up and cooling method are
        /// ints, and the rest are strings. There is no parameter for the gear attachment.
        /// </summary>
        public MotorItem(string motorType
                        , string motorFormNm
                        , string motorManufacturer
                        , string manufacturerNm
                        , string motorSeriesNm
                        , string motorBaseNm
                        , int motorBrake
                        , int motorOilSeal
                        , string gearReducer
                        , string reducationRatio
                        , int torqueUp
                        , int coolingMethod
                        , string ratedMotorVolt
                        , string ratedMotorCurrent
                        , string ratedMotorCapacity
                        , string pole)
        {
            this.MotorType = motorType;
            this.MotorFormNm = motorFormNm;
            this.MotorManufacturer = motorManufacturer;
            this.ManufacturerNm = manufacturerNm;
            this.MotorSeriesNm = motorSeriesNm;
            this.MotorBaseNm = motorBaseNm;
            this.MotorBrake = motorBrake;
            this.MotorOilSeal = motorOilSeal;
            this.GearReducer = gearReducer;
            // The gear attachment is not a constructor parameter, so it is always the empty string
            // for instances built here.
            this.GearAttachment = string.Empty;
            this.ReducationRatio = reducationRatio;
            this.TorqueUp = torqueUp;
            this.CoolingMethod = coolingMethod;
            this.RatedMotorVolt = ratedMotorVolt;
            this.RatedMotorCurrent = ratedMotorCurrent;
            this.RatedMotorCapacity = ratedMotorCapacity;
            this.Pole = pole;
        }

        [DataMember(Order = 0)]
        public string MotorType { get; private set; }
        [DataMember(Order = 1)]
        public string MotorFormNm { get; private set; }
        [DataMember(Order = 2)]
        public string MotorManufacturer { get; private set; }
        [DataMember(Order = 3)]
        public string ManufacturerNm { get; private set; }
        [DataMember(Order = 4)]
        public string MotorSeriesNm { get; private set; }
        [DataMember(Order = 5)]
        public string MotorBaseNm { get; private set; }
        [DataMember(Order = 6)]
        public int MotorBrake { get; private set; }
        [DataMember(Order = 7)]
        public int MotorOilSeal { get; private set; }
        [DataMember(Order = 8)]
        public string GearReducer { get; private set; }
        [DataMember(Order = 9)]
        public string GearAttachment { get; private set; }
        [DataMember(Order = 10)]
        public string ReducationRatio { get; private set; }
        [DataMember(Order = 11)]
        public int TorqueUp { get; private set; }
        [DataMember(Order = 12)]
        public int CoolingMethod { get; private set; }
        [DataMember(Order = 13)]
        public string RatedMotorVolt { get; private set; }
        [DataMember(Order = 14)]
        public string RatedMotorCurrent { get; private set; }
        [DataMember(Order = 15)]
        public string RatedMotorCapacity { get; private set; }
        [DataMember(Order = 16)]
        public string Pole { get; private set; }

        /// <summary>
        /// Emits all seventeen fields in DataMember order, but not every element carries the stored
        /// value. The brake is written as its number, and is written even when it is 0. The oil
        /// seal, gear attachment, torque-up and cooling method elements are written empty whatever
        /// the properties hold.
        /// </summary>
        public void WriteXml(XmlWriter writer) {
            writer.WriteElementString("MotorType", this.MotorType);
            writer.WriteElementString("MotorFormNm", this.MotorFormNm);
            writer.WriteElementString("MotorManufacturer", this.MotorManufacturer);
            writer.WriteElementString("ManufacturerNm", this.ManufacturerNm);
            writer.WriteElementString("MotorSeriesNm", this.MotorSeriesNm);
            writer.WriteElementString("MotorBaseNm", this.MotorBaseNm);
            writer.WriteElementString("MotorBrake", this.MotorBrake.ToString());
            // Written as an empty element; the MotorOilSeal property value does not reach this
            // output.
            writer.WriteElementString("MotorOilSeal", string.Empty);
            writer.WriteElementString("GearReducer", this.GearReducer);
            writer.WriteElementString("GearAttachment", string.Empty);
            writer.WriteElementString("ReducationRatio", this.ReducationRatio);
            // TorqueUp and CoolingMethod are both written as empty elements here, unlike their
            // DataMember values, which carry the stored ints.
            writer.WriteElementString("TorqueUp", string.Empty);
            writer.WriteElementString("CoolingMethod", string.Empty);
            writer.WriteElementString("RatedMotorVolt", this.RatedMotorVolt);
            writer.WriteElementString("RatedMotorCurrent", this.RatedMotorCurrent);
            writer.WriteElementString("RatedMotorCapacity", this.RatedMotorCapacity);
            writer.WriteElementString("Pole", this.Pole);
        }
    }

    /// <summary>
    /// Each option is serialized as an Item element, with no limit on count and no duplicate check
    /// in Add.
    /// </summary>
    [CollectionDataContract(Namespace = "", ItemName = "Item")]
    public class OptionTag : IEnumerable<OptionItem>
    {
        private IList<OptionItem> _items;

        public OptionTag()
        {
            _items = new List<OptionItem>();
        }

        public void Add(OptionItem item)
        {
            _items.Add(item);
        }

        public IEnumerator<OptionItem> GetEnumerator() { return _items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return _items.GetEnumerator(); }

        /// <summary>
        /// Writes one Item element per option in insertion order. The caller provides the
        /// OptionInfo wrapper, which DriveTag writes even when this list is null.
        /// </summary>
        public void WriteXml(XmlWriter writer) {
            foreach (var item in _items) {
                writer.WriteStartElement("Item");
                item.WriteXml(writer);
                writer.WriteEndElement();
            }
        }
    }

    [DataContract(Namespace = "")]
    public class OptionItem
    {
        /// <summary>
        /// The option number is kept as a string, so it is written verbatim. It is not blanked at
        /// zero the way the regenerative counts are.
        /// </summary>
        public OptionItem(string optionNm, string optionNum)
        {
            this.OptionNm = optionNm;
            this.OptionNum = optionNum;
        }

        [DataMember(Order = 0)]
        public string OptionNm { get; private set; }
        [DataMember(Order = 1)]
        public string OptionNum { get; private set; }

        /// <summary>
        /// Writes the two option fields as bare elements inside the Item element opened by
        /// OptionTag.WriteXml.
        /// </summary>
        public void WriteXml(XmlWriter writer) {
            writer.WriteElementString("OptionNm", this.OptionNm);
            writer.WriteElementString("OptionNum", this.OptionNum);
        }
    }
}
