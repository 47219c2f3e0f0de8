// Stand-in for ComponentOne (C1.WPF.DataGrid): a plain stand-in.
namespace C1.WPF.DataGrid
{
    /// <summary>
    /// How a column width is given.
    /// </summary>
    public enum DataGridUnitType
    {
        Auto,
        Pixel,
    }

    /// <summary>
    /// A column width: a number of pixels, or Auto.
    /// </summary>
    public struct DataGridLength
    {
        public DataGridLength(double value)
            : this(value, DataGridUnitType.Pixel)
        {
        }

        public DataGridLength(double value, DataGridUnitType type)
        {
            Value = value;
            UnitType = type;
        }

        public static DataGridLength Auto => new DataGridLength(1.0, DataGridUnitType.Auto);

        public double Value { get; }

        public DataGridUnitType UnitType { get; }

        public bool IsAbsolute => UnitType == DataGridUnitType.Pixel;
    }
}
