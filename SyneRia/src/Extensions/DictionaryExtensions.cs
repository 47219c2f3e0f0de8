using System;
using System.Collections.Generic;
using System.Linq;

using SyneRia.Core;

namespace SyneRia.Extensions
{
    /// <summary>
    /// Dictionary 関連の拡張クラス
    /// </summary>
    public static class DictionaryExtensions
    {
        /// <summary>
        /// 指定したキーに対応する値を取得する
        /// </summary>
        /// <typeparam name="TKey">キーの型</typeparam>
        /// <typeparam name="TVal">値の型</typeparam>
        /// <param name="self">ディクショナリ</param>
        /// <param name="key">値に対応するキー</param>
        /// <param name="getVal">キーに対応する値がディクショナリが登録されていなかった場合、値を作成するための delegate</param>
        /// <returns>キーに対する値。見つからなかった場合、getVal を呼び出した結果 (getVal が null の場合、既定値を返す)</returns>
        public static TVal GetValue<TKey, TVal>(this IDictionary<TKey, TVal> self, TKey key, Func<TVal> getVal = null)
        {
            // When the key is missing and getVal is null, the default value is returned and
            // nothing is stored.
            var val = default(TVal);
            if (!self.TryGetValue(key, out val))
            {
                if (getVal != null)
                {
                    // getVal runs only on a miss, and its result is stored even if it is null or
                    // default, so later calls return it without calling getVal again.
                    val = getVal();
                    self[key] = val;
                }
            }
            return val;
        }

        /// <summary>
        /// 指定したキーに対応する値を取得する
        /// </summary>
        /// <typeparam name="TKey">キーの型</typeparam>
        /// <typeparam name="TVal">値の型</typeparam>
        /// <param name="self">ディクショナリ</param>
        /// <param name="key">値に対応するキー</param>
        /// <returns>キーに対する値がディクショナリが登録されていた場合 Some、登録されていなかった場合 None</returns>
        public static Option<TVal> GetOptionValue<TKey, TVal>(this IDictionary<TKey, TVal> self, TKey key)
        {
            // The lookup is done twice, once by ContainsKey and once by the indexer.
            return Option.AsOption(self.ContainsKey(key), () => self[key]);
        }

        /// <summary>
        /// getVal で作成した値 val が pred を満たす場合、key に対する値が見つからなければ val を登録する。val が pred を満たさない場合は何も登録しない
        /// </summary>
        /// <typeparam name="TKey">キーの型</typeparam>
        /// <typeparam name="TVal">値の型</typeparam>
        /// <param name="self">ディクショナリ</param>
        /// <param name="key">値に対応するキー</param>
        /// <param name="getVal">キーに対応する値がディクショナリが登録されていなかった場合、値を作成するための delegate</param>
        /// <param name="pred">値が条件を満たすか判定する判定式</param>
        /// <returns>キーに対する値。見つからなかった場合、場合分けに従った値</returns>
        public static TVal GetValueIf<TKey, TVal>(this IDictionary<TKey, TVal> self, TKey key, Func<TVal> getVal, Func<TVal, bool> pred)
        {
            // getVal always runs, even when the key already exists; in that case its result is
            // discarded.
            var val = getVal();
            Func<TVal> gV = null;
            // If pred rejects val, gV stays null, so GetValue returns the existing value or
            // default and stores nothing.
            if (pred(val))
            {
                gV = () => val;
            }
            return self.GetValue(key, gV);
        }

        /// <summary>
        /// ２つのディクショナリの内容が等しいか判定する
        /// </summary>
        /// <typeparam name="TKey">キーの型</typeparam>
        /// <typeparam name="TVal">値の型</typeparam>
        /// <param name="self">ディクショナリ</param>
        /// <param name="target">比較対象のディクショナリ</param>
        /// <param name="predicate">値が等しいかを判定する式</param>
        /// <returns>内容が等しければ true</returns>
        public static bool EqualContents<TKey, TVal>(this IDictionary<TKey, TVal> self, IDictionary<TKey, TVal> target, Func<TVal, TVal, bool> predicate = null)
        {
            if (target == null)
            {
                return false;
            }
            // With equal counts, finding every key of self in target is enough, because dictionary
            // keys are unique.
            if (self.Count != target.Count)
            {
                return false;
            }
            var pred = predicate;
            if (pred == null)
            {
                // The default comparison calls Equals on x, so it must only run with a non-null x.
                pred = (x, y) => x.Equals(y);
            }
            // Any stops at the first mismatch; the result is inverted so that true means no
            // mismatch.
            return !self.Any(kvp =>
            {
                var key = kvp.Key;
                var val = kvp.Value;
                var otherVal = default(TVal);
                if (!target.TryGetValue(key, out otherVal))
                {
                    return true;
                }
                else if ((val == null) ^ (otherVal == null))
                {
                    // つまり、片方が null で、もう片方が null でない
                    return true;
                }
                else if (val != null && !pred(val, otherVal))
                {
                    // Both values are non-null here, because null pairs were handled just above.
                    return true;
                }
                return false;
            });
        }
    }
}
