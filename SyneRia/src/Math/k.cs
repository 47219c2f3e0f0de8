namespace SyneRia.Math
{
    /// <summary>
    /// A pair of points: the start and the end of one segment.
    /// </summary>
    internal class k<T1, T2>
    {
        public k(T1 point1, T2 point2)
        {
            this.point1 = point1;
            this.point2 = point2;
        }

        public T1 point1 { get; }

        public T2 point2 { get; }
    }
}
