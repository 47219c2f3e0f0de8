/*
 * Marks properties whose values PropertyInfoExtensions collects when it walks an object's child
 * property values.
 */
using System;

namespace SyneRia.CustomAttribute
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class CollectionTargetPropertyAttribute : Attribute
    {
        public CollectionTargetPropertyAttribute()
        {
        }
    }
}
