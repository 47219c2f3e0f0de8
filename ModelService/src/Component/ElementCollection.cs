/*
 * Holds a set of alternative input elements together with a behavior that decides which one is
 * chosen, and flattens lists of element kinds into plain elements. Both the constructor and the
 * deserialization hook hand the collection to its behavior through Initialize, so the behavior can
 * resolve its selection against these elements; Initialize has to run after Elements is set.
 * UpdateValue copies another collection's choice by matching symbols. EqualSerializeData compares
 * the behavior and then the elements. Flatten yields plain elements directly and passes
 * collections to a caller-supplied selector.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using SyneRia;
using SyneRia.Extensions;

namespace ModelService.Component
{
    /// <summary>
    /// 選択式の入力項目の集まり
    /// Only the alternative its behavior has selected is used in calculations.
    /// </summary>
    [DataContract(Namespace = "")]
    [KnownType(typeof(ElementGroupSelector))]
    public class ElementCollection : IElementType, IEnumerable<Element>, ISerializeDataEquatable
    {
        public ElementCollection(IEnumerable<Element> elements, IElementCollectionBehavior behavior)
        {
            Elements = elements;
            Behavior = behavior;
            // Runs only after Elements is assigned, because a behavior such as
            // ElementGroupSelector reads the elements here to turn its saved index into an
            // element.
            Behavior.Initialize(this);
        }

        [DataMember(Order = 1)]
        public IEnumerable<Element> Elements { get; private set; }

        [DataMember(Order = 2)]
        public IElementCollectionBehavior Behavior { get; private set; }

        /// <summary>
        /// Selects the alternative with the symbol the other collection has selected.
        /// </summary>
        public void UpdateValue(ElementCollection other)
        {
            var otherSelected = other.Behavior.Selected;
            // The match is by Symbol, not by reference, so the other collection may hold distinct
            // Element instances. The result is null when the other has nothing selected or when no
            // element here has that symbol.
            var selected = otherSelected == null ? null : Elements.FirstOrDefault(e => e.Symbol == otherSelected.Symbol);
            // A null match leaves the current selection unchanged rather than clearing it.
            if (selected != null)
            {
                Behavior.Selected = selected;
            }
        }

        public void UnregisterEvent()
        {
            foreach (var element in Elements)
            {
                element.UnregisterEvent();
            }
        }

        public bool EqualSerializeData(object value)
        {
            var other = value as ElementCollection;
            // Gives false for null or for a value that is not an ElementCollection; otherwise the
            // behaviors and then the element sequences must agree.
            return other != null
                && Behavior.EqualSerializeData(other.Behavior)
                && Elements.SequenceEqualSerializeData(other.Elements);
        }

        public IEnumerator<Element> GetEnumerator()
        {
            return Elements.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Data-contract deserialization does not run the constructor, so the behavior is connected
        /// to its parent here, after Elements and Behavior have been read.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            Behavior.Initialize(this);
        }
    }

    public static class ElementTypeHelper
    {
        /// <summary>
        /// Elements as they are, and for each collection the elements the selector picks from it
        /// (e.g. only its selected alternative). Other kinds (AddTypeElement) are left out.
        /// </summary>
        public static IEnumerable<Element> Flatten(this IEnumerable<IElementType> source, Func<ElementCollection, IEnumerable<Element>> selector)
        {
            foreach (var elementType in source)
            {
                // A plain Element is yielded as it is, and the loop moves on without trying the
                // collection cast.
                var element = elementType as Element;
                if (element != null)
                {
                    yield return element;
                    continue;
                }
                var collection = elementType as ElementCollection;
                // Any other IElementType fails both casts and contributes nothing to the result.
                if (collection != null)
                {
                    foreach (var item in selector(collection))
                    {
                        yield return item;
                    }
                }
            }
        }
    }
}
