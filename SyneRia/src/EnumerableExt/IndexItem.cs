using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace SyneRia.EnumerableExt
{
    public static class IndexItemHelper
    {
        /// <summary>
        /// Index is zero-based position in enumeration order.
        /// </summary>
        public static IndexItem<T> IndexItem<T>(int index, T item)
            => new IndexItem<T>(index, item);

        /// <summary>
        /// System.Linq.dll に Indexed メソッドが存在しないのでそれを補う拡張メソッドです
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="self"></param>
        /// <returns></returns>
        public static IEnumerable<IndexItem<T>> Indexed<T>(this IEnumerable<T> self)
            => self.Select((x, i) => IndexItem(i, x));
    }

    /// <summary>
    /// System.Linq.dll に Indexed メソッドが存在しないので代わりに使うクラスです
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public struct IndexItem<T>
    {
        public IndexItem(int index, T item)
        {
            this.Index = index;
            this.Item = item;
        }

        public int Index { get; }

        public T Item { get; }
    }
}
