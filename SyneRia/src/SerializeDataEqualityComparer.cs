/*
 * Equality over ISerializeDataEquatable values. A helper extension and a shared comparer add null
 * handling around EqualSerializeData. A generic comparer takes its equality from a delegate and,
 * by default, its hashing from the shared comparer.
 */
using System;
using System.Collections.Generic;

namespace SyneRia
{
    public static class SerializeDataEquatableHelper
    {
        /// <summary>
        /// With allowBothNull, two nulls are equal and a null x is unequal. Without it, no null
        /// check is made and the call goes straight to x, as it also does for a non-null x with a
        /// null y.
        /// </summary>
        public static bool EqualSerializeData(this ISerializeDataEquatable x,
                                              ISerializeDataEquatable y,
                                              bool allowBothNull)
        {
            // 両方ともnullかを許可
            if (allowBothNull)
            {
                if (x == null && y == null) return true;

                if (x == null) return false;
            }

            return x.EqualSerializeData(y);
        }
    }

    public class SerializeDataEqualityComparer
        : IEqualityComparer<ISerializeDataEquatable>
    {
        /// <summary>The default global instance.</summary>
        public static SerializeDataEqualityComparer Defualt { get; } = new SerializeDataEqualityComparer();


        /// <summary>
        /// The constructor is protected, so outside code uses Defualt or a subclass.
        /// </summary>
        protected SerializeDataEqualityComparer()
        {
            // NOP
        }


        public bool Equals(ISerializeDataEquatable x, ISerializeDataEquatable y)
        {
            // 無条件に参照的に等しい場合trueを返す。
            // 参考 : https://github.com/dotnet/roslyn/issues/2231#issuecomment-85097542
            if (x == null && y == null) return true;

            // どちらかがnullだったら
            if (x == null || y == null) return false;

            // シリアライズデータが等しいか
            return x.EqualSerializeData(y);
        }

        /// <summary>
        /// Null hashes to 0; any other object uses its own GetHashCode rather than its serialized
        /// data.
        /// </summary>
        public int GetHashCode(ISerializeDataEquatable obj)
        {
            if (obj == null)
                return 0;

            return obj.GetHashCode();
        }
    }


    public class SerializeDataEqualityComparer<T>
        : IEqualityComparer<T>
        where T : ISerializeDataEquatable
    {
        private Func<T, T, bool> _equals;
        private Func<T, int> _getHashCode;

        /// <summary>
        /// Without a hash delegate, hashing falls back to Defualt, which gives 0 for null.
        /// </summary>
        public SerializeDataEqualityComparer(Func<T, T, bool> equals)
            : this(equals, t => SerializeDataEqualityComparer.Defualt.GetHashCode(t)) { }

        public SerializeDataEqualityComparer(Func<T, T, bool> equals, Func<T, int> getHashCode)
        {
            this._equals = equals;
            this._getHashCode = getHashCode;
        }

        public bool Equals(T x, T y) => this._equals(x, y);

        public int GetHashCode(T obj) => this._getHashCode(obj);
    }
}
