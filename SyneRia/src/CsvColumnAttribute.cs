namespace SyneRia
{
    using System;

    /// <summary>
    /// Names the CSV column that a property of an MRow is read from.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class CsvColumnAttribute : Attribute
    {
        public string Name { get; set; }
    }
}
