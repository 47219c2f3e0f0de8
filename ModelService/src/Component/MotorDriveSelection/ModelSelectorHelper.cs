/*
 * Copies check states between selector lists matched by SeriesName, and filters selectors down to
 * the usable ones, with checked or visible deciding depending on manual selection.
 */
using System.Collections.Generic;
using System.Linq;

namespace ModelService.Component.MotorDriveSelection
{
    public static class ModelSelectorHelper
    {
        /// <summary>
        /// A lazy iterator, so IsChecked is only copied as the result is enumerated. A null others
        /// yields selectors unchanged. A selector with no matching series keeps its own state. When
        /// several others share a name, the first one wins.
        /// </summary>
        public static IEnumerable<T> UpdateValue<T>(this IEnumerable<T> selectors, IEnumerable<T> others) where T : ModelSelectorAbs
        {
            if (others == null)
            {
                foreach (var selector in selectors)
                {
                    yield return selector;
                }
            }
            else
            {
                foreach (var selector in selectors)
                {
                    var other = others.FirstOrDefault(others_ => selector.SeriesName == others_.SeriesName);
                    if (other != null)
                    {
                        selector.IsChecked = other.IsChecked;
                    }
                    yield return selector;
                }
            }
        }
        /// <summary>
        /// Manual selection keeps enabled and checked selectors. Otherwise enabled and visible
        /// selectors are kept, whatever their check state.
        /// </summary>
        public static IEnumerable<T> GetValidInfo<T>(this IEnumerable<T> selectors, bool isManualSelect) where T : ModelSelectorAbs
        {
            if (isManualSelect)
            {
                return selectors.Where(selector => selector.IsEnable && selector.IsChecked);
            }
            return selectors.Where(selector => selector.IsEnable && selector.IsVisible);
        }
    }
}
