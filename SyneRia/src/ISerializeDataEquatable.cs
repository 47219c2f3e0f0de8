namespace SyneRia
{
    /// <summary>
    /// An object that can tell whether another object would serialize to the same data.
    /// </summary>
    public interface ISerializeDataEquatable
    {
        bool EqualSerializeData(object other);
    }
}
