namespace SyneRia.Core
{
    using System;

    /// <summary>
    /// Marks the enum member that stands for a value not known to this version.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class EnumDefaultAttribute : Attribute
    {
    }
}
