/*
 * Lets a C1FlexGrid render cells through a DataTemplate keyed by the column's data type. It falls
 * back to the default cell content when the column type is object or when no such template is
 * found.
 */
using C1.WPF.FlexGrid;
using BrareTra.Extensions;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace BrareTra.C1Controls
{
    public class DataTemplateCellFactory : CellFactory
    {
        public override void CreateCellContent(C1FlexGrid grid, Border bdr, CellRange rng)
        {
            var col = grid.Columns[rng.Column];
            var ty = col.DataType;

            // Columns typed as object always get the default content.
            if (ty == typeof(object))
            {
                base.CreateCellContent(grid, bdr, rng);
            }
            else
            {
                // Looks up a DataTemplate keyed by the column type, as an implicit template would
                // be keyed.
                var dt = grid.TryFindResource(new DataTemplateKey(ty)) as DataTemplate;

                if (dt != null)
                {
                    // A border that already holds content is left as it is, so a reused cell keeps
                    // its presenter.
                    if (bdr.Child != null)
                    {
                        return;
                    }

                    // The presenter binds one way to the property named by the column's
                    // PropertyInfo on this row's data item.
                    var row = grid.Rows[rng.Row];
                    var pi = col.PropertyInfo;
                    // Write Binding Code
                    var contentBinding = new Binding(pi.Name)
                    {
                        Source = row.DataItem,
                        Mode = BindingMode.OneWay
                    };

                    var cp = new ContentPresenter()
                    {
                        ContentTemplate = dt
                    };

                    cp.SetBinding(ContentPresenter.ContentProperty, contentBinding);

                    bdr.Child = cp;

                    // After loading, the row height becomes the sum of the ActualHeight values of
                    // the FrameworkElements that GetChildren returns; for example, elements 20 and
                    // 16 high give a row 36 high.
                    cp.Loaded += (s, e) =>
                    {
                        var tbs = cp.GetChildren().OfType<FrameworkElement>();
                        var actualHeight = tbs.Select(f => f.ActualHeight).Sum();

                        row.Height = actualHeight;
                    };
                }
                else
                {
                    base.CreateCellContent(grid, bdr, rng);
                }
            }
        }
    }
}
