/*
 * Wraps an ordered sequence of element kinds and compares two groups by their serialized data. The
 * KnownType attributes let the serializer handle plain elements, collections and add-type elements
 * in that sequence.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using SyneRia;
using SyneRia.Extensions;
using ModelService.Component.InputSupport;

namespace ModelService.Component
{
    /// <summary>
    /// 入力項目のまとまり
    /// </summary>
    [DataContract(Namespace = "")]
    [KnownType(typeof(Element))]
    [KnownType(typeof(ElementCollection))]
    [KnownType(typeof(AddTypeElement))]
    public class ElementGroup : ISerializeDataEquatable
    {
        public ElementGroup(IEnumerable<IElementType> elements)
        {
            Elements = elements;
        }

        [DataMember(Order = 1)]
        public IEnumerable<IElementType> Elements { get; private set; }

        public bool EqualSerializeData(object value)
        {
            var other = value as ElementGroup;
            // Every entry on both sides must implement ISerializeDataEquatable; otherwise Cast
            // throws InvalidCastException while the sequences are enumerated.
            return other != null
                && Elements.Cast<ISerializeDataEquatable>().SequenceEqualSerializeData(other.Elements.Cast<ISerializeDataEquatable>());
        }
    }
}
