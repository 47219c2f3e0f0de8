/*
 * Marks a property or field that may stay unset, so GetIncompatibleMemberInfos skips it; the
 * constructor stores a required justification string.
 */
using System;

namespace SyneRia.CustomAttribute
{
    /// <summary>
    /// Nullableを明示するための属性
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class NullableMemberAttribute : Attribute
    {
        public NullableMemberAttribute(string justification)//Attribute引数
        {
            Justification = justification;
        }

        public string Justification { get; }
    }
}
