/*
 * Object helpers built on serialization and reflection: deep copying by a serialize and
 * deserialize round trip, reading the extra context a copy hands to serialization callbacks, and
 * small comparison, casting and path lookup helpers. The params overload of Copy wraps its
 * arguments in a private CopyContext and passes them to NetDataContractSerializer through the
 * StreamingContext. Filter and Exists later unwrap that context, so types being copied can look up
 * those objects during the copy.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using System.Collections.Generic;
using System.Linq;
using System;

namespace SyneRia.Extensions.Object
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// Filter and Exists recognise a StreamingContext from the params Copy overload by this
        /// type; any other context object makes them return an empty result or false.
        /// </summary>
        private class CopyContext
        {
            public CopyContext(object[] additionalContext)
            {
                this.Additional = additionalContext;
            }

            public object[] Additional { get; }
        }

        /// <summary>
        /// 引数を複製後するメソッド.
        /// ジェネリクスを使う場合,ヒープメモリから
        /// 引数を複写しているため,参照型を持ち込めない
        /// 不要な型が渡された場合は,KnownTypeで指定すべき
        /// </summary>
        public static T Copy<T>(this T target)
        {
            // The contract is built from the static type T, so serializing a runtime subtype that
            // the contract does not know fails unless it is declared as a known type.
            var serializer = new DataContractSerializer(typeof(T));

            using (var mstream = new MemoryStream())
            {
                using (var xmlWriter = XmlDictionaryWriter.CreateBinaryWriter(mstream))
                {
                    serializer.WriteObject(xmlWriter, target);//バイナリデータとしてヒープメモリに保持
                }

                // The reader works on a fresh array taken from the written stream, and Max quotas
                // lift the reader's size limits for large graphs.
                using (var xmlWriter = XmlDictionaryReader.CreateBinaryReader(new MemoryStream(mstream.ToArray()),
                                                                              XmlDictionaryReaderQuotas.Max))
                {
                    return (T)serializer.ReadObject(xmlWriter);//保持していたバイナリデータを復元して返す
                }
            }
        }

        /// <summary>
        /// 引数を複製し、<paramref name="additionalContext"/>に含まれる型の参照を複製後のインスタンスに含まれる参照を元のインスタンスに含まれる参照置き換える。
        /// </summary>
        public static T Copy<T>(this T target, params object[] additionalContext)
        {
            // Calling Copy with no extra arguments picks the overload above, not this one; this
            // serializer also writes CLR type information, so the runtime type is restored.
            var serializer = new NetDataContractSerializer(new StreamingContext(StreamingContextStates.All, new CopyContext(additionalContext)));

            return CopyInner(target, serializer);//バイナリデータとしてヒープメモリに保持
        }

        private static T CopyInner<T>(T target, XmlObjectSerializer serializer)
        {
            using (var mstream = new MemoryStream())
            {
                serializer.WriteObject(mstream, target);
                // Rewinding makes ReadObject start at the first written byte; without it, the read
                // starts at the end of the stream.
                mstream.Position = 0;
                return (T)serializer.ReadObject(mstream);
            }
        }

        public static IEnumerable<T> Filter<T>(this StreamingContext context)
        {
            // Only a context built by the params Copy overload carries a CopyContext; with any
            // other context there is nothing to filter.
            if (!(context.Context is CopyContext additional))
            {
                return Array.Empty<T>();
            }

            return additional.Additional.OfType<T>();
        }

        public static bool Exists(this StreamingContext context, object target)
        {
            if (!(context.Context is CopyContext additional))
            {
                return false;
            }

            // Contains compares with each element's Equals, so the result depends on how the
            // target's type defines equality.
            return additional.Additional.Contains(target);
        }

        public static T Cast<T>(this object self) => (T)self;

        /// <summary>
        /// 引数が述語で成り立たなかった場合に別の値に差し替える
        /// </summary>
        public static T IfThen<T>(this T self, Func<T, bool> predicate, Func<T> selector)
        {
            // The predicate decides whether self is kept, and selector runs only when the
            // predicate fails; for example, 0.IfThen(x => x > 0, () => 1) returns 1.
            if (predicate(self))
            { return self; }
            else { return selector(); }
        }

        /// <summary>
        /// 引数を含んでいるかどうか
        /// </summary>
        public static bool Exists<T>(this T self, params T[] targetList)
        => targetList.Contains(self);

        /// <summary>
        /// GetMethod finds only public methods and throws when several overloads share the name;
        /// when no method matches, the null-conditional call skips the invoke.
        /// </summary>
        public static void InvokeByName(this object self, string methodName)
        => self.GetType().GetMethod(methodName)?.Invoke(self, null);

        /// <summary>
        /// Null equals null, a null first with a non-null second gives false, and otherwise
        /// first.Equals decides.
        /// </summary>
        public static bool EqualsAllowNull<T>(this T first, T second)
        => (first == null && second == null) ? true :
           (first == null) ? false :
           first.Equals(second);

        public static object GetPropertyValue(this object self, string memberPath)
        {
            var current = self;

            // Each dot-separated segment is a property name, optionally followed by [key] to index
            // an IDictionary property; for example, "Settings[Mode].Name" reads Settings, looks up
            // "Mode", then reads Name.
            foreach (var s in memberPath.Split(new[] { '.' }))
            {
                var match = System.Text.RegularExpressions.Regex.Match(s, "^(?<propName>.+?)\\[(?<dictKey>.+?)\\]$");
                if (match.Success)
                {
                    current = current.GetType().GetProperty(match.Groups["propName"].Value)?.GetValue(current);
                    // The key is looked up as the captured string and is never converted to the
                    // dictionary's key type.
                    current = ((System.Collections.IDictionary)current)[match.Groups["dictKey"].Value];
                }
                else
                {
                    // An unknown name leaves current null, which comes back as the result only
                    // when this is the last segment.
                    current = current.GetType().GetProperty(s)?.GetValue(current);
                }
            }

            return current;
        }
    }
}
