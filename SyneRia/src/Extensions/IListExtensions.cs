/*
 * Reorders items of an IList<T> in place; Move and Replace return the same list they changed, so
 * calls can be chained.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace SyneRia.Extensions
{
    public static class IListExtensions
    {
        /// <summary>
        /// あるアイテムを別のアイテムの前後に移動させる
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <param name="src"></param>
        /// <param name="dst"></param>
        /// <param name="isAfter"></param>
        /// <returns></returns>
        public static IList<T> Move<T>(this IList<T> list, T src, T dst, bool isAfter)
        {
            // src is removed before dst is looked up so the index reflects the shift: moving a
            // after c in [a, b, c, d] gives [b, c, a, d].
            list.Remove(src);
            var dstIndex = list.IndexOf(dst);
            if (isAfter) dstIndex += 1;

            list.Insert(dstIndex, src);

            return list;
        }

        public static IList<T> Replace<T>(this IList<T> list,T src,T dst)
        {
            // dst's index is read before removal and src is inserted there, so src takes dst's
            // place.
            var index = list.IndexOf(dst);
            list.Remove(dst);

            list.Insert(index, src);

            return list;

        }

        public static void ReplaceItem<T>(this IList<T> target, T newItem)
        {
            // Only the first item whose runtime type equals newItem's exactly is replaced; break
            // ends the loop right after the list changes.
            foreach (var pair in target.Select((item, index) => new { item, index }))
            {
                if (pair.item.GetType() == newItem.GetType())
                {
                    target[pair.index] = newItem;
                    break;
                }
            }
        }
    }
}
