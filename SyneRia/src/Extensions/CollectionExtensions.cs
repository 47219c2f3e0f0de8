/*
 * Hands the one item a collection change added to an action as a T. Single throws unless exactly
 * one item was added.
 */
namespace SyneRia.Extensions
{
    using System;
    using System.Collections.Specialized;
    using System.Linq;

    public static class CollectionExtensions
    {
        public static void ActionNewItem<T>(this NotifyCollectionChangedEventArgs arg, Action<T> action)
            => action(arg.NewItems.Cast<T>().Single());
    }
}
