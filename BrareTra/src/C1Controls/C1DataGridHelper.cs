/*
 * Colors C1DataGrid cells by a status source through an attached property. Setting
 * CellStatusChange to an ICellStatus on a grid wires two handlers. Each PropertyChanged from the
 * status source refreshes the grid. Each cell presenter load looks up that cell's status by row
 * and column index and paints the matching brush from a table that all grids share.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using C1.WPF.DataGrid;
using BrareTraService.Component;

namespace BrareTra.C1Controls
{
	/// <summary>
	/// C1.WPF.DataGrid用のヘルパー拡張Attribute付けクラスです。
	/// </summary>
	public static class C1DataGridHelper
	{
		/// <summary>
		/// Normal is transparent so the default styling shows through, Excluded and Prohibited
		/// share light gray, and Error copies the channels of the shared error color. A status
		/// missing from this table makes the lookup below throw KeyNotFoundException.
		/// </summary>
		private static readonly IDictionary<CellStatus, Brush> BackgroundColors =
			new Dictionary<CellStatus, Brush>()
				{
					{ CellStatus.Normal, new SolidColorBrush(Colors.Transparent) },
					{ CellStatus.Error,
						new SolidColorBrush(new Color
						{
							A = CustomColorDefinition.ErrorFillColor.A,
							R = CustomColorDefinition.ErrorFillColor.R,
							G = CustomColorDefinition.ErrorFillColor.G,
							B = CustomColorDefinition.ErrorFillColor.B
						})},
					{ CellStatus.Excluded, new SolidColorBrush(Colors.LightGray) },
					{ CellStatus.Prohibited, new SolidColorBrush(Colors.LightGray) }
				};

		#region CellStatusChange
		/// <summary>
		/// Cellのステータスの定義です。
		/// </summary>
		public static readonly DependencyProperty CellStatusChangeProperty =
			DependencyProperty.RegisterAttached(
				"CellStatusChange",
				typeof(ICellStatus),
				typeof(C1DataGridHelper),
				new PropertyMetadata(null, OnCellPropertyChanged));

		/// <summary>
		/// Cellのステータスの定義です。
		/// </summary>
		/// <param name="obj">設定する対象のオブジェクト</param>
		public static ICellStatus GetCellStatusChange(DependencyObject obj)
		{
			return (ICellStatus)obj.GetValue(CellStatusChangeProperty);
		}

		/// <summary>
		/// Cellのステータスの定義です。
		/// </summary>
		/// <param name="obj">設定する対象のオブジェクト</param>
		/// <param name="value">設定する値</param>
		public static void SetCellStatusChange(DependencyObject obj, ICellStatus value)
		{
			obj.SetValue(CellStatusChangeProperty, value);
		}

		/// <summary>
		/// CellのStatusの定義です。DependencyProperty変更後に実行される処理です。
		/// </summary>
		/// <param name="d">変更後のDependencyプロパティを持つオブジェクト</param>
		/// <param name="e">DependencyPropertyの変更情報</param>
		private static void OnCellPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// Setting the property to null attaches no handlers.
			if (e.NewValue != null)
			{
				// The property is meant for C1DataGrid targets, and both handlers below use this
				// cast result.
				var dg = d as C1.WPF.DataGrid.C1DataGrid;
				var cs = e.NewValue as ICellStatus;
				// Any change reported by the status source requests a full refresh, so updated
				// statuses can be repainted through the presenter handler below.
				cs.PropertyChanged += (s, args) => dg.Refresh(false, true, true, true, true);
				// The status is read at the moment each presenter loads, using that cell's current
				// row and column index.
				dg.LoadedCellPresenter += (s, e2) => e2.Cell.Presenter.Background = BackgroundColors[cs.GetStatus(e2.Cell.Row.Index, e2.Cell.Column.Index)];
			}
		}
		#endregion CellStatusChange
	}
}
