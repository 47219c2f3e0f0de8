/*
 * Models the selection tool's save data as a tree of tags: project info, an Axis tree copied from
 * GroupComposition nodes, and a list of converters, each with the drives on its common bus. Each
 * tag can be written by a DataContractSerializer through its attributes or by hand through its
 * WriteXml method. In the hand-written path, each parent opens the wrapper element, asks the child
 * tag to write only its inner content, and closes the element again. The root, CommonInfo,
 * AxisInfo, SelectionInfo, Item and ConverterInfo names used by hand match the member and item
 * names of the contract.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;

namespace ModelService.Component.Tools.SelectionTool
{
    /// <summary>
    /// 選定資料保存ツールの保存データのルート
    /// (Common, Axis and Selection tags, written either through the data contract or through WriteXml)
    /// </summary>
    [DataContract(Namespace = "")]
    public class SaveDataRoot
    {
        public SaveDataRoot(CommonTag commonInfo, AxisTag axisInfo, SelectionTag selectionInfo)
        {
            this.CommonInfo = commonInfo;
            this.AxisInfo = axisInfo;
            this.SelectionInfo = selectionInfo;
        }

        [DataMember(Order = 0)]
        public CommonTag CommonInfo { get; private set; }
        [DataMember(Order = 1)]
        public AxisTag AxisInfo { get; private set; }
        [DataMember(Order = 2)]
        public SelectionTag SelectionInfo { get; private set; }

        /// <summary>
        /// Writes the same elements as the data contract, but each drive through DriveTag.WriteXml.
        /// </summary>
        /// <param name="path">保存先</param>
        public void WriteXml(string path)
        {
            // UTF8Encoding(false) writes no byte order mark, and Indent puts each element on its
            // own line.
            var settings = new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) };
            // XmlWriter.Create replaces any existing file at path. The using block closes the file
            // even if a tag throws, which then leaves a partly written file.
            using (var writer = XmlWriter.Create(path, settings))
            {
                writer.WriteStartDocument();
                // The root is written without a namespace, in line with Namespace = "" on the
                // contracts.
                writer.WriteStartElement("SaveDataRoot");

                writer.WriteStartElement("CommonInfo");
                // The tag writes only its children, so the Start, WriteXml and End calls must stay
                // in this order. A null CommonInfo throws NullReferenceException here.
                this.CommonInfo.WriteXml(writer);
                writer.WriteEndElement();

                writer.WriteStartElement("AxisInfo");
                this.AxisInfo.WriteXml(writer);
                writer.WriteEndElement();

                writer.WriteStartElement("SelectionInfo");
                this.SelectionInfo.WriteXml(writer);
                writer.WriteEndElement();

                // Closes SaveDataRoot; WriteEndDocument would also close any element left open.
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
        }
    }

    /// <summary>
    /// 仕様書に記載のない、eLearningで使用するCommonタグ
    /// </summary>
    [DataContract(Namespace = "")]
    public class CommonTag
    {
        public CommonTag(string prjName, string notes)
        {
            this.PrjName = prjName;
            this.Notes = notes;
        }

        [DataMember(Order = 0)]
        public string PrjName { get; private set; }
        [DataMember(Order = 1)]
        public string Notes { get; private set; }

        public void WriteXml(XmlWriter writer)
        {
            // WriteElementString writes an empty element for a null value, so PrjName and Notes
            // always appear in the file.
            writer.WriteElementString("PrjName", this.PrjName);
            writer.WriteElementString("Notes", this.Notes);
        }
    }

    /// <summary>
    /// Axisタグ（出力対象のグループ・軸の構成）
    /// </summary>
    [CollectionDataContract(Namespace = "", ItemName = "Item")]
    public class AxisTag : IEnumerable<AxisItem>
    {
        /// <summary>
        /// Items keep insertion order, which is also the order in which both serialization paths
        /// write them.
        /// </summary>
        private IList<AxisItem> _items = new List<AxisItem>();

        public void Add(AxisItem item)
        {
            _items.Add(item);
        }

        /// <summary>
        /// Wraps each top-level group. AxisItem's constructor recurses into the children, so one
        /// call copies the whole tree.
        /// </summary>
        public void AddRange(IEnumerable<GroupComposition> groups)
        {
            foreach (var group in groups)
            {
                this.Add(new AxisItem(group));
            }
        }

        public IEnumerator<AxisItem> GetEnumerator() { return _items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return _items.GetEnumerator(); }

        /// <summary>
        /// An empty tag writes nothing, which leaves its parent element empty.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            foreach (var item in _items)
            {
                writer.WriteStartElement("Item");
                item.WriteXml(writer);
                writer.WriteEndElement();
            }
        }
    }

    /// <summary>
    /// Axisタグの一項目（グループまたは軸の名前と、その子）
    /// </summary>
    [DataContract(Namespace = "")]
    public class AxisItem
    {
        /// <summary>
        /// Recursion through AxisTag.AddRange builds nested tags. A group with two axes becomes one
        /// AxisItem whose Children holds two AxisItems with empty Children, and the recursion ends
        /// at those leaves.
        /// </summary>
        public AxisItem(GroupComposition group)
        {
            this.Name = group.Name;
            this.Children = new AxisTag();
            this.Children.AddRange(group.Children);
        }

        [DataMember(Order = 0)]
        public string Name { get; private set; }
        [DataMember(Order = 1)]
        public AxisTag Children { get; private set; }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteElementString("Name", this.Name);
            // Children is written even for a leaf, where it becomes an empty element.
            writer.WriteStartElement("Children");
            this.Children.WriteXml(writer);
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Selectionタグ（コンバータごとの選定結果）
    /// </summary>
    [CollectionDataContract(Namespace = "", ItemName = "ConverterInfo")]
    public class SelectionTag : IEnumerable<CommonConverterTag>
    {
        /// <summary>
        /// Converters are kept and written in the order they are added.
        /// </summary>
        private IList<CommonConverterTag> _items = new List<CommonConverterTag>();

        public void Add(CommonConverterTag item)
        {
            _items.Add(item);
        }

        public IEnumerator<CommonConverterTag> GetEnumerator() { return _items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return _items.GetEnumerator(); }

        public void WriteXml(XmlWriter writer)
        {
            foreach (var item in _items)
            {
                writer.WriteStartElement("ConverterInfo");
                item.WriteXml(writer);
                writer.WriteEndElement();
            }
        }
    }

    /// <summary>
    /// DriveタグのConverter（コンバータと、その共通母線につながるドライブ）
    /// </summary>
    [DataContract(Namespace = "")]
    public class CommonConverterTag
    {
        /// <summary>
        /// Every public constructor passes through the private one, so each tag starts with a new
        /// CommonBusTag.
        /// </summary>
        public CommonConverterTag()
            : this(new CommonConverterItem()) { }

        public CommonConverterTag(string converterFormNm, string converterSeriesNm)
            : this(new CommonConverterItem(converterFormNm, converterSeriesNm)) { }

        public CommonConverterTag(string converterFormNm, string converterSeriesNm, string capacity, string connectionMode, string temperature, string dedicatedReactor)
            : this(new CommonConverterItem(converterFormNm, converterSeriesNm, capacity, connectionMode, temperature, dedicatedReactor)) { }

        private CommonConverterTag(CommonConverterItem item)
        {
            this.Item = item;
            this.CommonBusInfo = new CommonBusTag();
        }

        [DataMember(Order = 0)]
        public CommonConverterItem Item { get; private set; }
        [DataMember(Order = 1)]
        public CommonBusTag CommonBusInfo { get; private set; }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("Item");
            this.Item.WriteXml(writer);
            writer.WriteEndElement();

            writer.WriteStartElement("CommonBusInfo");
            // Drives are written here rather than through a WriteXml on CommonBusTag. Each drive
            // is wrapped in a DriveInfo element and writes its own content.
            foreach (var drive in this.CommonBusInfo)
            {
                writer.WriteStartElement("DriveInfo");
                drive.WriteXml(writer);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    }
}
