/*
 * Collects the points of one curve in the order they are added, with no sorting or duplicate
 * checks.
 */
using System.Collections.Generic;

namespace ModelService.Component
{
    /// <summary>
    /// 1本の波形を表す点列です。点は追加した順に保持します。
    /// </summary>
    public class StandardValuePoints
    {
        private readonly List<StandardValuePoint> _points = new List<StandardValuePoint>();

        public IEnumerable<StandardValuePoint> Points
        {
            // Returns the backing list itself, so adding points while it is being enumerated makes
            // that enumeration throw.
            get { return _points; }
        }

        public void Add(StandardValuePoint point)
        {
            _points.Add(point);
        }

        public void AddRange(IEnumerable<StandardValuePoint> points)
        {
            _points.AddRange(points);
        }
    }
}
