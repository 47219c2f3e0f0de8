/*
 * Reflection helpers over a class instance's properties and fields, each scanning public and
 * non-public instance members. Properties tagged with CollectionTargetPropertyAttribute are
 * collected, and GetChildPropertyValues repeats this on each collected value to flatten a tree of
 * such properties, with parents before their descendants. GetIncompatibleMemberInfos instead
 * checks DataMember fields and properties for missing values. It skips members marked
 * NullableMember and treats value-type defaults as missing only when they are marked
 * UnacceptableDefaultValue.
 */
using SyneRia.CustomAttribute;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using static System.Activator;
using static System.Reflection.BindingFlags;

namespace SyneRia.Extensions
{
    public static class PropertyInfoExtensions
    {
        /// <summary>
        /// 引数のclsInstanceから、プロパティの実体を配列にして返す
        /// </summary>
        public static IEnumerable<T> GetPropertyValues<T>(this object clsInstance) where T : class
        => clsInstance.GetType()
                      .GetProperties(Instance | Public | NonPublic)
                      .Where(pInfo => pInfo.GetCustomAttribute(typeof(CollectionTargetPropertyAttribute)) != null)
                      .Where(pInfo => pInfo.GetValue(clsInstance) is T)
                      .Select(pInfo => (T)pInfo.GetValue(clsInstance)).ToArray();

        /// <summary>
        /// A member is reported when it carries DataMember, lacks NullableMember and HasValue says
        /// it is unset; for example, a null string DataMember is reported, while a zero int is
        /// reported only with UnacceptableDefaultValue.
        /// </summary>
        public static IEnumerable<MemberInfo> GetIncompatibleMemberInfos(this object clsInstance)
          => clsInstance.GetMemberInfosForField()
                        .Concat(clsInstance.GetMemberInfosForProperty())
                        .Where(pInfo => pInfo.GetCustomAttribute(typeof(System.Runtime.Serialization.DataMemberAttribute)) != null)
                        .Where(mInfo => mInfo.GetCustomAttribute(typeof(NullableMemberAttribute)) == null)
                        .Where(mInfo => !HasValue(clsInstance, mInfo));

        private static IEnumerable<MemberInfo> GetMemberInfosForField(this object clsInstance)
        {
            // GetFields does not return private fields declared on base classes, even with
            // NonPublic, so those fields are never checked.
            return clsInstance.GetType().GetFields(Instance | Public | NonPublic);
        }

        private static IEnumerable<MemberInfo> GetMemberInfosForProperty(this object clsInstance)
        => clsInstance.GetType().GetProperties(Instance | Public | NonPublic);

        /// <summary>
        /// 値を保持しているかをチェックする
        /// </summary>
        private static bool HasValue(object clsInstance, MemberInfo memberInfo)
        {
            // Dispatches on the member kind so the value and declared type come from the matching
            // reflection API; the attribute lookup is passed as a delegate, so it runs only for
            // value types.
            switch (memberInfo)
            {
                case PropertyInfo propertyInfo:
                    return HasValueInner(propertyInfo.GetValue(clsInstance), propertyInfo.PropertyType,
                                         () => propertyInfo.GetCustomAttribute(typeof(UnacceptableDefaultValueAttribute)) != null);

                case FieldInfo fieldInfo:
                    return HasValueInner(fieldInfo.GetValue(clsInstance), fieldInfo.FieldType,
                                         () => fieldInfo.GetCustomAttribute(typeof(UnacceptableDefaultValueAttribute)) != null);

                default:
                    // GetIncompatibleMemberInfos passes only fields and properties, so that caller
                    // never reaches this branch.
                    throw new ArgumentException("memberInfoの型がPropertyInfoまたはFieldInfoではない");
            }
        }

        private static bool HasValueInner(object value, Type type, Func<bool> isUnacceptableDefault)
        {
            // Nullable<T> also counts as a value type here, so an empty nullable is reported only
            // when it is marked UnacceptableDefaultValue, through the null check below.
            if (type.IsValueType)//構造体 = ValueProperty?
            {
                if (isUnacceptableDefault())
                {
                    if (value == null) { return false; } //value null = UnacceptableDefaultValue
                    // Boxed values are compared by their string forms; for example, an int of 0
                    // gives "0" on both sides and counts as unset, while 5 gives "5" and passes.
                    return value.ToString() != CreateInstance(type)?.ToString();//デフォルトの値と文字列表現が違うことを調べる
                }
                else
                {
                    // Without the attribute, any value-type value, including its default, counts
                    // as present.
                    return true;
                }
            }
            else //クラス = RefProperty
            {
                // Reference types count as present whenever they are non-null, even if they are
                // empty.
                return value != null;
            }
        }

        /// <summary>
        /// 引数の型を子に伝搬させる
        /// </summary>
        public static IEnumerable<T> GetChildPropertyValues<T>(this object clsInstance) where T : class
        {
            // The always-true predicate means every collected value is descended into.
            return clsInstance.GetChildPropertyValues<T>(_ => true);
        }

        /// <summary>
        /// The predicate filters which values are kept and recursed into at each level, while T
        /// only filters the flattened result.
        /// </summary>
        public static IEnumerable<T> GetChildPropertyValues<T>(this object clsInstance, Func<object, bool> predicate) where T : class
        => clsInstance.GetChildPropertyValues(predicate).Where(pInfo => pInfo is T).Select(pInfo => (T)pInfo).ToArray();

        private static IEnumerable<object> GetChildPropertyValues(this object clsInstance, Func<object, bool> predicate)
        {
            // The generic overload with object keeps only non-null values of CollectionTarget
            // properties, so a null value is never walked.
            var dataContract = clsInstance.GetPropertyValues<object>().Where(predicate);

            if (dataContract.Any())
            {
                // dataContract is a deferred query, so the predicate runs again each time it is
                // enumerated below.
                IEnumerable<object> items = new System.Collections.ObjectModel.Collection<object>();
                foreach (var targetClass in dataContract)
                {
                    // Each child's descendants are appended in turn, so the result lists direct
                    // values first and then each child's subtree in the order dataContract yields
                    // them.
                    items = items.Concat(targetClass.GetChildPropertyValues(predicate));//引数のclsにもプロパティの実体があり(ここに来る時点で実体はクラスなので)
                }
                return dataContract.Concat(items);//引数のclsのプロパティと引数のclsのプロパティが持つプロパティの実体の連結
            }
            else
            {
                return dataContract;//引数のclsが持つプロパティが実体で無ければ中断
            }
        }

        /// <summary>
        /// This overload returns the PropertyInfo objects themselves, typed as object, rather than
        /// their values.
        /// </summary>
        public static object[] GetPropertyValues(this object clsInstance)
        => clsInstance.GetType()
                      .GetProperties(Instance | Public | NonPublic)
                      .Where(pInfo => pInfo.GetCustomAttribute(typeof(CollectionTargetPropertyAttribute)) != null).ToArray();
    }
}
