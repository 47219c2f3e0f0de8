using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ModelService.Component
{
    /// <summary>
    /// 種類ごとの波形（点列）の集まりです。
    /// Adding points under a key that is already present appends them to that curve, so the maps
    /// of consecutive sections join into one curve per key. Where the added points begin with the
    /// curve's last point, that point is not added again, so the boundary two sections share
    /// stands once; a jump there (same X, other Y) keeps both points. Keys keep the order they
    /// were first added in.
    /// </summary>
    public class StandardValuePointsMap<T> : IEnumerable<KeyValuePair<T, StandardValuePoints>>
    {
        protected readonly IDictionary<T, StandardValuePoints> _pointsMap = new Dictionary<T, StandardValuePoints>();

        public StandardValuePointsMap()
        {
        }

        /// <summary>
        /// Throws KeyNotFoundException when the key has no curve.
        /// </summary>
        public StandardValuePoints this[T key]
        {
            get { return _pointsMap[key]; }
        }

        public void Add(T key, IEnumerable<StandardValuePoint> points)
        {
            var curve = GetOrAddPoints(key);
            var added = points.ToList();
            if (added.Any() && curve.Points.Any() && added.First() == curve.Points.Last())
            {
                added.RemoveAt(0);
            }
            curve.AddRange(added);
        }

        public void Add(T key, StandardValuePoint point)
        {
            GetOrAddPoints(key).Add(point);
        }

        /// <summary>
        /// Appends every curve of the other map to the curve of the same key.
        /// </summary>
        public void Add(StandardValuePointsMap<T> other)
        {
            foreach (var pair in other._pointsMap)
            {
                Add(pair.Key, pair.Value.Points);
            }
        }

        /// <summary>
        /// Converts every curve, e.g. into display points keyed by name.
        /// </summary>
        public IDictionary<TKey, TValue> Convert<TKey, TValue>(Func<T, TKey> keySelector, Func<T, StandardValuePoints, TValue> valueSelector)
        {
            return _pointsMap.ToDictionary(pair => keySelector(pair.Key), pair => valueSelector(pair.Key, pair.Value));
        }

        public IEnumerator<KeyValuePair<T, StandardValuePoints>> GetEnumerator()
        {
            return _pointsMap.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private StandardValuePoints GetOrAddPoints(T key)
        {
            StandardValuePoints points;
            if (!_pointsMap.TryGetValue(key, out points))
            {
                points = new StandardValuePoints();
                _pointsMap.Add(key, points);
            }
            return points;
        }
    }
}
