/*
 * Builds one MultiBinding from a '-'-separated list of paths and returns the bound values
 * flattened into a list. A segment for which GetMatchValue("()") yields a match is split at its
 * last '.' into a type name, resolved through the service provider, and a property name, found by
 * reflection and used as path parameter (0). Other segments become ordinary path bindings. The
 * MultiBinding is built on first use and reused for later targets.
 */
namespace BrareTra.Markup
{
    using SyneRia.Extensions;
    using BrareTra.Extensions;
    using System;
    using System.Collections;
    using System.Linq;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Markup;

    [MarkupExtensionReturnType(typeof(IEnumerable))]
    public class MultiBindingReduceExtension : MarkupExtension, IMultiValueConverter
    {
        private MultiBinding mbinding;

        private string path;

        public MultiBindingReduceExtension(string path)
        {
            this.path = path;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (null == this.mbinding)
            {
                var binding = new MultiBinding
                {
                    Converter = this,
                };

                // For "A-B.C", two bindings with paths "A" and "B.C" are added in that order.
                var paths = this.path.Split('-');
                foreach (var p in paths)
                {
                    var ss = p
                        .GetMatchValue("()")
                        .Match(() => new Binding(p), r =>
                        {
                            var rss = r.SplitLast('.');
                            var t = serviceProvider.GetType(rss[0]);
                            var inner = new Binding();
                            inner.Path = new PropertyPath("(0)", t.GetProperty(rss[1]));
                            return inner;
                        });
                    binding.Bindings.Add(ss);
                }

                this.mbinding = binding;
            }

            return this.mbinding.ProvideValue(serviceProvider);
        }

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            => values.Recursion().ToList();

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
