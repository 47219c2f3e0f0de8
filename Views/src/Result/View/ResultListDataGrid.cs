/*
 * Hosts a results table that builds its columns at runtime from a column description list and
 * keeps filter, sort, column order, width and visibility in step with a view model reached through
 * a "ResultList" binding proxy resource. Source rows arrive through the Items property. AddItem
 * copies each row that passes the row rules into a private observable collection, and the grid
 * displays a live-sorted view of that collection. Grid filter and sort changes are pushed into
 * two-way bound state properties, and changes to those properties are applied back to the grid.
 * Visible-column sorting is rewritten so that three hidden columns always frame the order the user
 * picks.
 */
#nullable disable

namespace Views.Result.View
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Collections.Specialized;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Data;
	using System.Windows.Input;
	using System.Windows.Threading;
	using C1.WPF;
	using C1.WPF.DataGrid;
	using C1.WPF.DataGrid.Filters;
	using ModelService.Component.Result;
	using BrareTra.Extensions;
	using SyneRia.Collections;
	using Views.Common;
	using Views.Result.ViewModel;
	using DataGridLength = C1.WPF.DataGrid.DataGridLength;
	using DataGridColumnEventArgs = C1.WPF.DataGrid.DataGridColumnEventArgs;
	using DataGridColumnReorderingEventArgs = C1.WPF.DataGrid.DataGridColumnReorderingEventArgs;

	/// <summary>
	/// Grid shell that reads its column set from ResultListInfo and its data and per-column state
	/// from the bound ResultList object.
	/// </summary>
	public class ResultListDataGrid : C1DataGrid
	{
		public ResultListDataGrid() : base()
		{
			// Handlers are attached before the control is loaded; the columns themselves are only
			// built once OnLoaded runs, because the binding proxy resource is looked up there.
			Loaded += OnLoaded;
			FilterChanged += OnFilterChanged;
			SortChanged += OnSortChanged;
			ColumnReordered += OnColumnReordered;
			ColumnReordering += OnColumnReordering;
			ColumnHeaderDragStarted += OnColumnHeaderDragStarted;
			FilterOpened += OnFilterOpened;
			SortChanging += OnSortChanging;

			// The grid never shows Items directly, only a view over filteredItems; requesting live
			// sorting lets rows re-sort when sorted values change without the view being rebuilt.
			var collectionViewSource = new CollectionViewSource
			{
				Source = filteredItems,
				IsLiveSortingRequested = true,
			};
			ItemsSource = collectionViewSource.View;

			// Single-shot timer: AddItem starts it and AdjustWidth stops it on the first tick, so
			// autosizing runs 0.1 s later on the UI thread and not once per added row.
			adjustWidthTimer = new DispatcherTimer
			{
				Interval = TimeSpan.FromSeconds(0.1),
			};
			adjustWidthTimer.Tick += OnTick;
		}

		public ResultListInfo ResultListInfo
		{
			get => (ResultListInfo)GetValue(ResultListInfoProperty);
			set => SetValue(ResultListInfoProperty, value);
		}
		public static readonly DependencyProperty ResultListInfoProperty
			= DependencyProperty.Register("ResultListInfo",
										  typeof(ResultListInfo),
										  typeof(ResultListDataGrid));


		/// <summary>
		/// Set only by the binding made in OnLoaded; the filter, reorder and drag handlers read
		/// Candidates and CanUpdateIndexFromView from it.
		/// </summary>
		private ResultListAbs ResultList
		{
			get => (ResultListAbs)GetValue(ResultListProperty);
			set => SetValue(ResultListProperty, value);
		}
		public static readonly DependencyProperty ResultListProperty
			= DependencyProperty.Register("ResultList",
										  typeof(ResultListAbs),
										  typeof(ResultListDataGrid),
										  new PropertyMetadata(null, OnResultListChanged));
		/// <summary>
		/// Runs when the "Data" binding delivers a list; it applies each stored column position to
		/// the grid in ascending ColumnIndex order, skipping names the grid has no column for.
		/// </summary>
		private static void OnResultListChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var self = d as ResultListDataGrid;
			var resultList = e.NewValue as ResultListAbs;
			// Cleared first so that the DisplayIndex changes made below are not written back into
			// ColumnIndex by OnColumnReordered; only a header drag turns it on again.
			resultList.CanUpdateIndexFromView = false;
			foreach (var column in resultList.Columns.OrderBy(column => column.Value.ColumnIndex))
			{
				if (self.Columns.Contains(column.Key))
				{
					self.Columns[column.Key].DisplayIndex = column.Value.ColumnIndex;
				}
			}
		}

		#region カラム生成
		/// <summary>
		/// WPF can raise Loaded more than once, for example when the control is re-added to the
		/// visual tree, so the loaded flag keeps columns and bindings from being created twice.
		/// </summary>
		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			if (!loaded)
			{
				resultList = TryFindResource("ResultList") as BindingProxy;
                foreach (var item in ResultListInfo.ResultColumnInfos)
				{
					ResultListTemplateColumn column = null;
					// Fix and Select share the select-column layout, and Text and Motor share the
					// text layout; any other column type throws, so a new ColumnType needs a case
					// here before it can appear in ResultColumnInfos.
					switch (item.ColumnType)
					{
						case ColumnType.Fix:
						case ColumnType.Select:
							column = CreateSelectColumn(item.Name, item.IsFixedDuringSelectionAndFixation);
							break;
						case ColumnType.Result:
							column = CreateResultColumn(item.Name, item.IsFixedDuringSelectionAndFixation);
							break;
						case ColumnType.MotorKind:
							column = CreateMotorKindColumn(item.Name, item.IsFixedDuringSelectionAndFixation);
							break;
						case ColumnType.Text:
						case ColumnType.Motor:
							column = CreateTextColumn(item.Name, item.IsFixedDuringSelectionAndFixation);
							break;
						case ColumnType.Numeric:
							column = CreateNumericColumn(item.Name, item.IsFixedDuringSelectionAndFixation);
							break;
						case ColumnType.DataBar:
						case ColumnType.DisplayOnNgDataBar:
							column = CreateDataBarColumn(item.Name, item.IsFixedDuringSelectionAndFixation);
							break;
						default:
							throw new NotSupportedException();
					}

					// Column state is bound by name into the view model's Columns dictionary; only
					// IsExpanded is two-way, so the grid can write back a group's expanded state.
					column.SetBinding(ResultListTemplateColumn.IsVisibleProperty, new Binding($"Data.Columns[{item.Name}].IsVisible") { Source = resultList });
					column.SetBinding(ResultListTemplateColumn.IsGroupHeaderProperty, new Binding($"Data.Columns[{item.Name}].IsGroupHeader") { Source = resultList });
					column.SetBinding(ResultListTemplateColumn.IsExpandedProperty, new Binding($"Data.Columns[{item.Name}].IsExpanded") { Source = resultList, Mode = BindingMode.TwoWay });
					Columns.Add(column);
				}

				// Hidden helper columns come after every described column; OnSortChanging looks
				// them up by these names and sorts with them.
				Columns.Add(CreateHiddenColumn(HiddenSelect));
				Columns.Add(CreateHiddenColumn(HiddenFix));
				Columns.Add(CreateHiddenColumn(HiddenOrder));

				// ResultList is bound only after every column exists, so OnResultListChanged can
				// find each column by name when it applies the stored positions.
				this.SetBinding(ResultListProperty, new Binding("Data") { Source = resultList });
                // The two-way ColumnIndex bindings are attached after the positions above have
                // been applied.
                foreach (var item in ResultListInfo.ResultColumnInfos)
				{
					((ResultListTemplateColumn)Columns[item.Name]).SetBinding(ResultListTemplateColumn.ColumnIndexProperty, new Binding($"Data.Columns[{item.Name}].ColumnIndex") { Source = resultList, Mode = BindingMode.TwoWay });
				}
				this.SetBinding(ItemsProperty, new Binding("Data.Items") { Source = resultList });
				this.SetBinding(FrozenColumnCountProperty, new Binding("Data.FrozenColumnCount") { Source = resultList, Mode = BindingMode.TwoWay });
				this.SetBinding(FrozenTopRowsCountProperty, new Binding("Data.FrozenTopRowsCount") { Source = resultList });

				// Both state properties are two-way, so the view model can restore filter and sort
				// and also sees the changes the user makes in the grid.
				this.SetBinding(FilterStatesProperty, new Binding("Data.FilterStates") { Source = resultList, Mode = BindingMode.TwoWay });
				this.SetBinding(SortStatesProperty, new Binding("Data.SortStates") { Source = resultList, Mode = BindingMode.TwoWay });
				loaded = true;
			}
		}
		private void OnTick(object sender, EventArgs e)
		{
			AdjustWidth();
		}

		/// <summary>
		/// Select-style columns show a blank header and cannot be filtered, sorted or moved, only
		/// resized.
		/// </summary>
		private ResultListTemplateColumn CreateSelectColumn(string name, bool isFixedDuringSelectionAndFixation)
		{
			var column = new ResultListTemplateColumn
			{
				Name = name,
				CanUserFilter = false,
				CanUserSort = false,
				CanUserResize = true,
				CanUserMove = false,
				Header = CreateBlankHeader(name, resultList),
				CellTemplate = CreateTemplate(name, isFixedDuringSelectionAndFixation, HorizontalAlignment.Center),
			};
			// Each column factory binds width two-way, so user resizing is kept in the view
			// model's column entry.
			column.SetBinding(ResultListTemplateColumn.ColumnWidthProperty, new Binding($"Data.Columns[{name}].ColumnWidth") { Source = resultList, Mode = BindingMode.TwoWay });
			return column;
		}
		/// <summary>
		/// Result columns can be filtered through ResultFilter on the cell value but cannot be
		/// sorted or moved.
		/// </summary>
		private ResultListTemplateColumn CreateResultColumn(string name, bool isFixedDuringSelectionAndFixation)
		{
			var column = new ResultListTemplateColumn
			{
				Name = name,
				CanUserFilter = true,
				FilterMemberPath = $"ColumnValues[{name}].Value",
				CanUserSort = false,
				CanUserResize = true,
				CanUserMove = false,
				Header = CreateBlankHeader(name, resultList),
				CellTemplate = CreateTemplate(name, isFixedDuringSelectionAndFixation, HorizontalAlignment.Center),
				Filter = CreateResultFilter(name),
			};
			column.SetBinding(ResultListTemplateColumn.ColumnWidthProperty, new Binding($"Data.Columns[{name}].ColumnWidth") { Source = resultList, Mode = BindingMode.TwoWay });
			return column;
		}
		/// <summary>
		/// Motor-kind columns sort on the cell value and can be moved, but cannot be filtered.
		/// </summary>
		private ResultListTemplateColumn CreateMotorKindColumn(string name, bool isFixedDuringSelectionAndFixation)
		{
			var column = new ResultListTemplateColumn
			{
				Name = name,
				CanUserFilter = false,
				CanUserSort = true,
				SortMemberPath = $"ColumnValues[{name}].Value",
				CanUserResize = true,
				CanUserMove = true,
				Header = CreateBlankHeader(name, resultList),
				CellTemplate = CreateTemplate(name, isFixedDuringSelectionAndFixation, HorizontalAlignment.Center),
			};
			column.SetBinding(ResultListTemplateColumn.ColumnWidthProperty, new Binding($"Data.Columns[{name}].ColumnWidth") { Source = resultList, Mode = BindingMode.TwoWay });
			return column;
		}
		private ResultListTemplateColumn CreateTextColumn(string name, bool isFixedDuringSelectionAndFixation)
		{
			var column = new ResultListTemplateColumn
			{
				Name = name,
				CanUserFilter = false,
				CanUserSort = false,
				CanUserResize = true,
				CanUserMove = true,
				Header = CreateHeader(name, resultList),
				CellTemplate = CreateTemplate(name, isFixedDuringSelectionAndFixation, HorizontalAlignment.Left),
			};
			column.SetBinding(ResultListTemplateColumn.ColumnWidthProperty, new Binding($"Data.Columns[{name}].ColumnWidth") { Source = resultList, Mode = BindingMode.TwoWay });
			return column;
		}
		/// <summary>
		/// Numeric columns can be filtered, sorted and moved, and are right aligned; data-bar
		/// columns below differ only in left alignment.
		/// </summary>
		private ResultListTemplateColumn CreateNumericColumn(string name, bool isFixedDuringSelectionAndFixation)
		{
			var column = new ResultListTemplateColumn
			{
				Name = name,
				CanUserFilter = true,
				FilterMemberPath = $"ColumnValues[{name}].Value",
				CanUserSort = true,
				SortMemberPath = $"ColumnValues[{name}].Value",
				CanUserResize = true,
				CanUserMove = true,
				Header = CreateHeader(name, resultList),
				CellTemplate = CreateTemplate(name, isFixedDuringSelectionAndFixation, HorizontalAlignment.Right),
				Filter = CreateNumericRangeFilter(name),
			};
			column.SetBinding(ResultListTemplateColumn.ColumnWidthProperty, new Binding($"Data.Columns[{name}].ColumnWidth") { Source = resultList, Mode = BindingMode.TwoWay });
			return column;
		}
		private ResultListTemplateColumn CreateDataBarColumn(string name, bool isFixedDuringSelectionAndFixation)
		{
			var column = new ResultListTemplateColumn
			{
				Name = name,
				CanUserFilter = true,
				FilterMemberPath = $"ColumnValues[{name}].Value",
				CanUserSort = true,
				SortMemberPath = $"ColumnValues[{name}].Value",
				CanUserResize = true,
				CanUserMove = true,
				Header = CreateHeader(name, resultList),
				CellTemplate = CreateTemplate(name, isFixedDuringSelectionAndFixation, HorizontalAlignment.Left),
				Filter = CreateNumericRangeFilter(name),
			};
			column.SetBinding(ResultListTemplateColumn.ColumnWidthProperty, new Binding($"Data.Columns[{name}].ColumnWidth") { Source = resultList, Mode = BindingMode.TwoWay });
			return column;
		}
		/// <summary>
		/// SortMemberPath equals the column name, so each row item must expose a property with that
		/// name for the hidden sort to work.
		/// </summary>
		private static ResultListTemplateColumn CreateHiddenColumn(string name)
		{
			var column = new ResultListTemplateColumn
			{
				Name = name,
				Visibility = Visibility.Collapsed,
				SortMemberPath = name,
			};
			return column;
		}
		#endregion 

		#region ヘッダー作成
		/// <summary>
		/// The header shows only blank spaces; the tooltip is bound to the column entry from the
		/// view model.
		/// </summary>
		private static ContentPresenter CreateBlankHeader(string name, BindingProxy proxy)
		{
			var content = new ContentPresenter();
			content.Content = "      ";
			content.SetBinding(ToolTipProperty, new Binding($"Data.Columns[{name}]") { Source = proxy });
			return content;
		}
		/// <summary>
		/// Content and tooltip are both bound to the column entry object, so how the header looks
		/// depends on how that object is rendered.
		/// </summary>
		private static ContentPresenter CreateHeader(string name, BindingProxy proxy)
		{
			var content = new ContentPresenter();
			content.SetBinding(ContentPresenter.ContentProperty, new Binding($"Data.Columns[{name}]") { Source = proxy });
			content.SetBinding(ToolTipProperty, new Binding($"Data.Columns[{name}]") { Source = proxy });
			return content;
		}
		#endregion

		#region セル作成
		/// <summary>
		/// Builds a cell that shows the row's ColumnValues entry for this column; Seal freezes the
		/// template, so later SetValue calls on the factory are not allowed.
		/// </summary>
		private DataTemplate CreateTemplate(string name, bool isFixedDuringSelectionAndFixation, HorizontalAlignment horizontalAlignment)
		{
			var factory = new FrameworkElementFactory(typeof(ContentControl));
			factory.SetBinding(ContentControl.ContentProperty, new Binding($"ColumnValues[{name}]"));
			factory.SetValue(HorizontalAlignmentProperty, horizontalAlignment);
			if (isFixedDuringSelectionAndFixation)
			{
				// FindResource throws if the style key is missing, so the resource must be
				// reachable from this grid when columns are built.
				factory.SetValue(StyleProperty, FindResource("ResultList.Style.FixCell"));
			}
			factory.SetValue(IsTabStopProperty, false);

			var template = new DataTemplate()
			{
				VisualTree = factory,
			};
			template.Seal();
			return template;
		}
		#endregion

		#region フィルター
		/// <summary>
		/// Wraps the custom filter control in the grid's content filter host, with its FilterValue
		/// bound two-way to the view model column.
		/// </summary>
		private DataGridContentFilter CreateResultFilter(string name)
		{
			var filter = new ResultFilter();
			filter.SetBinding(ResultFilter.FilterValueProperty, new Binding($"Data.Columns[{name}].FilterValue") { Source = resultList, Mode = BindingMode.TwoWay });
			var content = new DataGridContentFilter
			{
				Content = filter,
				Focusable = false,
			};
			content.FilterChanged += OnFilterChanged;
			// Marking mouse-down as handled stops clicks inside the filter popup from bubbling up
			// to the grid.
			content.MouseDown += OnMouseDown;
			return content;
		}
		private DataGridContentFilter CreateNumericRangeFilter(string name)
		{
			var filter = new NumericRangeFilter();
			filter.SetBinding(NumericRangeFilter.FilterValueProperty, new Binding($"Data.Columns[{name}].FilterValue") { Source = resultList, Mode = BindingMode.TwoWay });
			filter.SetBinding(NumericRangeFilter.FormatProperty, new Binding($"Data.Columns[{name}].Format") { Source = resultList });
			// The range filter receives the full Items list, not filteredItems, so the candidate
			// values it works with come from all rows.
			filter.SetBinding(NumericRangeFilter.ItemsProperty, new Binding($"Data.Items") { Source = resultList });
			var content = new DataGridContentFilter
			{
				Content = filter,
				Focusable = false,
			};
			content.FilterChanged += OnFilterChanged;
			content.MouseDown += OnMouseDown;
			return content;
		}
		#endregion

		#region 絞込実行
		public ObservableCollection<ResultItemAbs> Items
		{
			get => (ObservableCollection<ResultItemAbs>)GetValue(ItemsProperty);
			set => SetValue(ItemsProperty, value);
		}
		public static readonly DependencyProperty ItemsProperty
			= DependencyProperty.Register("Items",
										  typeof(ObservableCollection<ResultItemAbs>),
										  typeof(ResultListDataGrid),
										  new PropertyMetadata(OnItemsChanged));
		/// <summary>
		/// Moves the CollectionChanged subscription from the old collection to the new one, then
		/// rebuilds filteredItems from the new collection.
		/// </summary>
		private static void OnItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var self = (ResultListDataGrid)d;
			var oldValue = (ObservableCollection<ResultItemAbs>)e.OldValue;
			var newValue = (ObservableCollection<ResultItemAbs>)e.NewValue;
			if (oldValue != null)
			{
				oldValue.CollectionChanged -= self.OnCollectionChanged;
			}
			if (newValue != null)
			{
				newValue.CollectionChanged += self.OnCollectionChanged;
			}
			self.DoFilter();
		}
		/// <summary>
		/// Only Add and Reset are handled: added rows are run through AddItem one at a time and
		/// Reset empties the displayed list; other actions leave filteredItems unchanged.
		/// </summary>
		private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					foreach (var item in e.NewItems)
					{
						if (item is ResultItemAbs resultItem)
						{
							AddItem(resultItem);
						}
					}
					break;
				case NotifyCollectionChangedAction.Reset:
					filteredItems.Clear();
					break;
			}
		}
		/// <summary>
		/// Called by the content filter hosts: it first lets the inner filter react, then rebuilds
		/// the displayed rows.
		/// </summary>
		private void OnFilterChanged(object sender, C1.WPF.PropertyChangedEventArgs<C1.WPF.DataGrid.DataGridFilterState> e)
		{
			(((DataGridContentFilter)sender).Content as IResultListFilter)?.OnFilterChanged(sender, e);
			DoFilter();
		}
		private void OnMouseDown(object sender, MouseButtonEventArgs e)
		{
			e.Handled = true;
		}


		/// <summary>
		/// Full rebuild: clears the displayed list and sends every source row through AddItem
		/// again.
		/// </summary>
		public void DoFilter()
		{
			filteredItems.Clear();
			foreach (var item in Items)
			{
				AddItem(item);
			}
		}
		/// <summary>
		/// Row rules in order: a selected or fixed row is always shown; otherwise a row whose
		/// MotorizeKey matches any candidate key is hidden; otherwise each column value whose
		/// column has a FilterValue is tested.
		/// </summary>
		private void AddItem(ResultItemAbs item)
		{
			bool isAccept = true;

			// This branch is empty on purpose, so isAccept keeps its initial true and the row
			// skips both the candidate check and all column filters.
			if (item.Select.Value || item.Fix.Value)
			{
			}
			else if (ResultList.Candidates.Any(key => key.EqualSerializeData(item.MotorizeKey)))
			{
				isAccept = false;
			}
			else
			{
				// The loop stops at the first failing column; a FilterValue of any other type
				// leaves isAccept unchanged. Example: two filtered columns, the first passes and
				// the second fails, so isAccept ends false and the row is not added.
				foreach (var value in item.ColumnValues.Values.Where(value => value.Column.FilterValue != null))
				{
					var filterValue = value.Column.FilterValue;
					if (filterValue is ResultFilterValue resultFilterValue)
					{
						// The casts assume that a column with a result filter holds ResultValue
						// cells and a column with a range filter holds NumericValue cells.
						isAccept = ((ResultValue)value).IsAcceptFilter(resultFilterValue);
					}
					else if (filterValue is NumericRangeFilterValue numericRangeFilterValue)
					{
						isAccept = ((NumericValue)value).IsAcceptFilter(numericRangeFilterValue);
					}
					if (!isAccept)
					{
						break;
					}
				}
			}

			if (isAccept)
			{
				filteredItems.Add(item);
			}
			// Started after every row, accepted or not, so one autosize pass follows any batch of
			// additions.
			adjustWidthTimer.Start();
		}
		private static bool FilterResultValue(ResultValue value, ResultFilterValue filterValue)
		{
			if (!value.HasValue ||
				value.Value == Result.Ok && !filterValue.Ok ||
				value.Value == Result.Warning && !filterValue.Warning ||
				value.Value == Result.Ng && !filterValue.Ng)
			{
				return false;
			}
			return true;
		}
		private static bool FilterNumericValue(NumericValue value, NumericRangeFilterValue filterValue)
		{
			if (value.HasValue && (double)value.Value >= filterValue.LowerValue &&
								  (double)value.Value <= filterValue.UpperValue)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Stopping first turns the timer into a single-shot call per burst.
		/// </summary>
		private void AdjustWidth()
		{
			adjustWidthTimer.Stop();
			
			// 自動リサイズ 
			// ※一度全ての列幅をリサイズした後に自動リサイズすることでautoの列幅を正しく調整する。
			foreach (var column in Columns)
			{
				// Only non-absolute widths are reset, so widths the user set as absolute values
				// stay as they are.
				if (!column.Width.IsAbsolute)
				{
					column.Width = new DataGridLength(0);
					column.Width = DataGridLength.Auto;
				}
			}

			// 一度ソートを明示的に設定しておかないと、ソート情報が失われてしまう
			SortBy(SortedColumns.Select(column => new DataGridColumnValue<DataGridSortDirection>(column, column.SortState.Direction)).ToArray());
		}
		#endregion


		#region フィルタリング・ソート状態
		public IEnumerable<FilterState> FilterStates
		{
			get => (IEnumerable<FilterState>)GetValue(FilterStatesProperty);
			set => SetValue(FilterStatesProperty, value);
		}
		public static readonly DependencyProperty FilterStatesProperty
			= DependencyProperty.Register("FilterStates",
										  typeof(IEnumerable<FilterState>),
										  typeof(ResultListDataGrid),
										  new PropertyMetadata(OnFilterStatesChanged));
		/// <summary>
		/// Applies filter state coming from the view model. Here the local named oldValue holds the
		/// incoming state and newValue holds the grid's current state; the grid is refiltered only
		/// when they differ.
		/// </summary>
		private static void OnFilterStatesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var self = (ResultListDataGrid)d;
			var oldValue = (IEnumerable<FilterState>)e.NewValue;
			var newValue = self.FilteredColumns.ToFilterStates();
			// The equality check stops a loop with OnFilterChanged below, which writes the grid's
			// state back into this same property.
			if (!(newValue.SequenceEqual(oldValue)))
			{
				try
				{
					self.FilterBy(oldValue.ToDataGridColumnValues(self.Columns));
				}
				catch (DataGridFilterException) { }//なぜか列幅最小の時initialが使用不可となる不具合対策
				catch (DataGridFinalizeEditingException) { }//なぜか列幅最小の時initialが使用不可となる不具合対策
				self.DoFilter();
			}
		}
		/// <summary>
		/// Pushes the grid's current filtered columns into FilterStates, and only when they differ
		/// from the stored sequence.
		/// </summary>
		private void OnFilterChanged(object sender, DataGridFilterChangedEventArgs e)
		{
			var self = (ResultListDataGrid)sender;
			var newValue = self.FilteredColumns.ToFilterStates();
			var oldValue = FilterStates;
			if (!(newValue.SequenceEqual(oldValue)))
			{
				FilterStates = newValue;
			}
		}


		public IEnumerable<SortState> SortStates
		{
			get => (IEnumerable<SortState>)GetValue(SortStatesProperty);
			set => SetValue(SortStatesProperty, value);
		}
		public static readonly DependencyProperty SortStatesProperty
			= DependencyProperty.Register("SortStates",
										  typeof(IEnumerable<SortState>),
										  typeof(ResultListDataGrid),
										  new PropertyMetadata(OnSortStatesChanged));
		/// <summary>
		/// Same pattern for sorting: the incoming state (held in the local oldValue) is applied
		/// with SortBy only when it differs from the grid's current sort.
		/// </summary>
		private static void OnSortStatesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var self = (ResultListDataGrid)d;
			var oldValue = (IEnumerable<SortState>)e.NewValue;
			var newValue = self.SortedColumns.ToSortStates();
			if (!(newValue.SequenceEqual(oldValue)))
			{
				self.SortBy(oldValue.ToDataGridColumnValues(self.Columns));
			}
		}
		/// <summary>
		/// Writes the grid's sort back to SortStates; the SequenceEqual check keeps
		/// OnSortStatesChanged from re-applying the same sort.
		/// </summary>
		private void OnSortChanged(object sender, DataGridSortChangedEventArgs e)
		{
			var self = (ResultListDataGrid)sender;
			var newValue = self.SortedColumns.ToSortStates();
			var oldValue = SortStates;
			if (!(newValue.SequenceEqual(oldValue)))
			{
				SortStates = newValue;
			}
		}

		#endregion


		#region ドラッグ・ドロップ関係
		/// <summary>
		/// Finds the column dictionary through whichever of the two view model types is the
		/// DataContext; with any other DataContext the dictionary stays null and no move is
		/// blocked.
		/// </summary>
		private void OnColumnReordering(object sender, DataGridColumnReorderingEventArgs e)
		{
			var self = sender as ResultListDataGrid;
			IDictionary<string, ResultColumn> dictionary = null;
			if (self.DataContext is ResultListViewModelAbs<ResultList> resultListViewModel)
			{
				dictionary = resultListViewModel?.ResultList.Columns;
			}
			if (self.DataContext is ResultListViewModelAbs<GroupResultList> groupResultListViewModel)
			{
				dictionary = groupResultListViewModel?.ResultList.Columns;
			}
			// A group header column counts when it is visible or its IsDisplay is false.
			var groupHeaderColumns = dictionary?.Where(x => x.Value.IsGroupHeader && (x.Value.IsVisible || !x.Value.IsDisplay));
			// A move is cancelled while any of those group headers is collapsed; dropping a column
			// back at its own index is still allowed.
			if (groupHeaderColumns?.Any(x => !x.Value.IsExpanded) == true &&
				e.Column.Index != e.TargetColumnIndex)
			{
				e.Cancel = true;
			}
		}
		/// <summary>
		/// Copies every template column's DisplayIndex into its two-way bound ColumnIndex, but only
		/// after a header drag has set CanUpdateIndexFromView.
		/// </summary>
		private void OnColumnReordered(object sender, DataGridColumnEventArgs e)
		{
			if (ResultList.CanUpdateIndexFromView)
			{
				var self = (ResultListDataGrid)sender;
				foreach (var column in self.Columns.OfType<ResultListTemplateColumn>())
				{
					column.ColumnIndex = column.DisplayIndex;
				}
			}
		}
		/// <summary>
		/// The only place that turns the flag on, so only user drags, not positions set from the
		/// model, update ColumnIndex.
		/// </summary>
		private void OnColumnHeaderDragStarted(object sender, C1DragStartedEventArgs e)
		{
			ResultList.CanUpdateIndexFromView = true;
		}
		#endregion


		/// <summary>
		/// Passes the opening event on to the custom filter inside the content filter host, if
		/// there is one.
		/// </summary>
		private void OnFilterOpened(object sender, DataGridColumnValueEventArgs<IDataGridFilter> e)
		{
			if (e.Value is DataGridContentFilter filter && filter.Content is IResultListFilter resultListFilter)
			{
				resultListFilter.OnFilterOpened(sender, e);
			}
		}

		/// <summary>
		/// Any user sort on a visible column is cancelled and replaced by a composite sort:
		/// selected rows first, then fixed rows, then the chosen column, then the hidden order
		/// column as the final key.
		/// </summary>
		private void OnSortChanging(object sender, DataGridSortChangingEventArgs e)
		{
			var self = (ResultListDataGrid)sender;
			if (e.ChangingColumns.Length == 0)
			{
				return;
			}
			var lastChangingColumn = e.ChangingColumns[e.ChangingColumns.Length - 1];
			// The SortBy calls below end with HiddenOrder, so when they raise this event again
			// they pass through this empty branch and are not cancelled in turn.
			if (lastChangingColumn.Column.Name == HiddenOrder)
			{
			}
			else
			{
				e.Cancel = true;
				var sortState = lastChangingColumn.Column.SortState.Direction;
				var changingState = lastChangingColumn.Value;
				// A change from descending to ascending drops the user column. Example: clicking a
				// numeric header first gives ascending (Select, Fix, column, Order), the next
				// click gives descending, and the third click restores the order of Select, Fix
				// and Order only.
				if (sortState ==  DataGridSortDirection.Descending &&
					changingState == DataGridSortDirection.Ascending)
				{
					self.SortBy
					(
						new DataGridColumnValue<DataGridSortDirection>(self.Columns[HiddenSelect], DataGridSortDirection.Descending),
						new DataGridColumnValue<DataGridSortDirection>(self.Columns[HiddenFix], DataGridSortDirection.Descending),
						new DataGridColumnValue<DataGridSortDirection>(self.Columns[HiddenOrder], DataGridSortDirection.Ascending)
					);
				}
				else
				{
					self.SortBy
					(
						new DataGridColumnValue<DataGridSortDirection>(self.Columns[HiddenSelect], DataGridSortDirection.Descending),
						new DataGridColumnValue<DataGridSortDirection>(self.Columns[HiddenFix], DataGridSortDirection.Descending),
						lastChangingColumn,
						new DataGridColumnValue<DataGridSortDirection>(self.Columns[HiddenOrder], DataGridSortDirection.Ascending)
					);
				}
			}
		}



		/// <summary>
		/// These names serve both as hidden column names and as the row property paths sorted on.
		/// </summary>
		private const string HiddenSelect = "HiddenSelect";
		private const string HiddenFix = "HiddenFix";
		private const string HiddenOrder = "HiddenOrder";

		/// <summary>
		/// Binding proxy taken from the "ResultList" resource in OnLoaded; every view model binding
		/// in this class goes through its Data path, so it must be set before any column is
		/// created.
		/// </summary>
		private BindingProxy resultList;
		private DispatcherTimer adjustWidthTimer;
		/// <summary>
		/// Rows currently displayed, and the source of the CollectionViewSource built in the
		/// constructor; only AddItem, DoFilter and the Reset case change it.
		/// </summary>
		private SyncObservableCollection<ResultItemAbs> filteredItems = new SyncObservableCollection<ResultItemAbs>();
		private bool loaded = false;
	}
}
