/*
 * Marks a value-type property or field whose default value counts as missing when HasValueInner
 * checks members.
 */
using System;

namespace SyneRia.CustomAttribute
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class UnacceptableDefaultValueAttribute : Attribute
    {
        public UnacceptableDefaultValueAttribute()
        {
        }
    }
}
