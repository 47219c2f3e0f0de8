using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace SyneRia.Extensions
{
    /// <summary>
    /// Enum 必要拡張メソッド
    /// </summary>
    public static class EnumExtensions
    {
        /// <summary>
        /// Keyed by the boxed enum value. Entries are never removed, so at most one list is stored
        /// per value.
        /// </summary>
        private static ConcurrentDictionary<Enum, List<Attribute>> cacheEnumAttribute = new ConcurrentDictionary<Enum, List<Attribute>>();

        /// <summary>
        /// enum 型から enum の名前を取得する
        /// </summary>
        /// <typeparam name="T">enum 型</typeparam>
        /// <param name="e">enum オブジェクト</param>
        /// <returns>enum の名前</returns>
        public static string GetEnumName<T>(this T e) where T : struct, IComparable, IFormattable, IConvertible
        {
            // Returns null when e matches no named member.
            return Enum.GetName(typeof(T), e);
        }

        /// <summary>
        /// enum 型から "[EnumName]_[IDName]" の形のハッシュキーを取得する
        /// </summary>
        /// <typeparam name="T">enum 型</typeparam>
        /// <param name="e">enum オブジェクト</param>
        /// <returns>"[EnumName]_[IDName]" の形のハッシュキー</returns>
        public static string GetEnumLongName<T>(this T e) where T : struct, IComparable, IFormattable, IConvertible
        {
            // For a struct T, e.GetType() is typeof(T). With an unnamed value the result ends in a
            // bare "_".
            return e.GetType().Name + "_" + Enum.GetName(typeof(T), e);
        }

        /// <summary>
        /// Enumの指定した型のアトリビュートを取得する
        /// </summary>
        /// <typeparam name="T">Enumの型</typeparam>
        /// <param name="e">enum オブジェクト</param>
        /// <returns>見つかったアトリビュート</returns>
        public static T GetAttribute<T>(this Enum e) where T : Attribute
        {
            // GetField needs ToString to give a single member name. Flag combinations or unnamed
            // values give a name with no field, so this call fails. Under contention the factory
            // may run more than once, but only one list is kept.
            var list = cacheEnumAttribute.GetOrAdd(e, (key) => new List<Attribute>(key.GetType().GetField(key.ToString()).GetCustomAttributes()));
            // The first matching attribute wins when the member has several of type T.
            var res = list.OfType<T>();
            if (res.Any())
            {
                return res.First();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// string から Enum の型指定して解析する
        /// </summary>
        /// <typeparam name="T">解析する Enum の型</typeparam>
        /// <param name="self">解析する文字列</param>
        /// <returns>解析した Enum</returns>
        public static T Parse<T>(this string self)
        {
            // T is unconstrained, so a non-enum T throws. Matching is case-sensitive, and numeric
            // text is accepted even if no member has that value.
            return (T)Enum.Parse(typeof(T), self);
        }

        /// <summary>
        /// 指定した文字列を Enum 型として解析を試みる
        /// </summary>
        /// <param name="value">解析対象の文字列</param>
        /// <param name="res">解析した Enum を格納する変数</param>
        /// <param name="enumType">解析対象の Enum の型</param>
        /// <param name="ignoreCase">大文字小文字を区別するか否か</param>
        /// <returns>value が enumType として解析できなかった場合 false、そうでなければ true</returns>
        public static bool TryParseEnum(this string value, out object res, Type enumType, bool ignoreCase = false)
        {
            try
            {
                // Numeric text parses even when it names no member.
                res = Enum.Parse(enumType, value, ignoreCase);
                return true;
            }
            catch (ArgumentNullException)
            {
                // A null value ends up here.
                res = null;
                return false;
            }
            catch (ArgumentException)
            {
                // Unknown names, empty text, and an enumType that is not an enum all end up here.
                res = null;
                return false;
            }
            catch (OverflowException)
            {
                // This catches numeric text outside the range of the enum's underlying type.
                res = null;
                return false;
            }
        }
    }
}
