/*
 * Keeps floating dock panes at their last docked size, and saves and restores dock layouts as XML.
 * While a tab control is docked, its actual size is stamped onto each of its tab items through a
 * private attached property and updated on every resize until the control unloads. When a dock
 * control reports a pane becoming floating, the first item's stamped size is applied to that pane.
 * Saving tags each C1DockControl's saved root with the control's Name and writes them all
 * together. Loading matches entries back by that name and strips Header attributes before applying
 * them.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.XPath;
using C1.WPF.Docking;
using SyneRia.Extensions;
using BrareTra.Extensions;
using BrareTraService.Docking;

namespace BrareTra.C1Controls
{
	public static class C1DockControlExtensions
	{
		#region DockSize

		/// <summary>
		/// Stored on each C1DockTabItem. The default Size.Empty marks an item never stamped while
		/// docked.
		/// </summary>
		static readonly DependencyProperty DockSizeProperty =
			DependencyProperty.RegisterAttached(
				"DockSize",
				typeof(Size),
				typeof(C1DockControlExtensions),
				new PropertyMetadata(Size.Empty));

		static Size GetDockSize(DependencyObject obj)
		{
			return (Size)obj.GetValue(DockSizeProperty);
		}

		static void SetDockSize(DependencyObject obj, Size value)
		{
			obj.SetValue(DockSizeProperty, value);
		}

		#endregion DockSize

		/// <summary>
		/// DockControlの他のC1DockControlとの間で移動した位置で、フローティング後のサイズ再現を有効化します。
		/// </summary>
		public static void InitializeKeepFloatingSize(this C1DockControl dock)
		{
			// This only arranges restoration; the sizes come from InitializeKeepFloatingSize being
			// called on docked tab controls.
			dock.ItemDockModeChanged += DockKeepSize_ItemDockModeChanged;
		}

		public static void InitializeKeepFloatingSize(this C1DockTabControl dockTab)
		{
			// A tab control that is not docked at call time is not tracked.
			if (dockTab.DockMode == DockMode.Docked)
			{
				StoreDockSize(dockTab);
				dockTab.SizeChanged += DockTabKeepSize_SizeChanged;
				// Unloaded removes both handlers so the static handlers stop referencing this
				// control.
				dockTab.Unloaded += DockTabKeepSize_Unloaded;
			}
		}

		private static void DockKeepSize_ItemDockModeChanged(object sender, ItemDockModeChangedEventArgs e)
		{
			if (e.TabControl.HasItems && e.TabControl.DockMode == DockMode.Floating)
			{
				// Only the first item's stored size is used, so a floating pane holding several
				// items takes the size recorded for its first item.
				var item = e.TabControl.Items[0] as C1DockTabItem;
				var size = GetDockSize(item);
				// An empty size means the item was never stamped, and the floating pane keeps its
				// own size.
				if (!size.IsEmpty)
				{
					e.TabControl.DockWidth = size.Width;
					e.TabControl.DockHeight = size.Height;
				}
			}
		}

		private static void DockTabKeepSize_Unloaded(object sender, RoutedEventArgs e)
		{
			var dockTabControl = sender as C1DockTabControl;
			dockTabControl.SizeChanged -= DockTabKeepSize_SizeChanged;
			dockTabControl.Unloaded -= DockTabKeepSize_Unloaded;
		}

		private static void DockTabKeepSize_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			StoreDockSize(sender as C1DockTabControl);
		}

		private static void StoreDockSize(C1DockTabControl tab)
		{
			// Every item receives the same size: the control's ActualWidth and ActualHeight at
			// this moment.
			tab.Items
				.OfType<C1DockTabItem>()
				.ForEach(item => SetDockSize(item, new Size(tab.ActualWidth, tab.ActualHeight)));
		}

		/// <summary>
		/// 現在のC1DockControlに対し、指定した<paramref name="layoutSetting"/>を設定します。
		/// <paramref name="layoutSetting"/>内のC1.WPF.Docking.C1DockControl.Name属性から、自体のレイアウト設定を取得、設定します。
		/// </summary>
		public static void LoadLayoutSetting(this System.Collections.Generic.IEnumerable<C1DockControl> dockControls, DockControlSettingData layoutSetting)
		{
			dockControls.ForEach(x =>
			{
				var element = layoutSetting.GetLayoutSetting(x.Name);
				if (element != null)
				{
					// The leading "//" selects matching elements anywhere in the document.
					// Removing Header attributes changes the stored element itself, not a copy.
					var es = element.XPathSelectElements("//*[@Header]");
					es.ForEach(e => e.Attribute("Header").Remove());
					x.Load(element, true);
				}
			});
		}

		/// <summary>
		/// 指定したウィンドウ以下のC1DockControlをレイアウトファイルに保存します。
		/// </summary>
		/// <param name="mainWindow">C1DockControlを保持しているウィンドウ</param>
		/// <param name="path">レイアウトファイルのパス</param>
		public static void SaveDockControlLayout(this Window mainWindow, string path)
		{
			var allLayout = new DockControlSettingData(
				mainWindow.GetChildren()
				.OfType<C1DockControl>()
				.Select(dc => dc.ConvertToSaveLayoutSetting()));
			allLayout.Serialize(path);
		}

		private static System.Xml.Linq.XElement GetLayoutSetting(this DockControlSettingData layoutData, string dockControlName)
		{
			// Compares each saved root's first attribute value with the name. Returns null when
			// nothing matches, and LoadLayoutSetting skips that control.
			return layoutData.FirstOrDefault(x => x.FirstAttribute.Value == dockControlName);
		}

		/// <summary>
		/// C1DockControlから、保存するレイアウトファイルの構成を取得します
		/// </summary>
		private static System.Xml.Linq.XElement ConvertToSaveLayoutSetting(this C1DockControl dockControl)
		{
			var settings = dockControl.Save(true);
			var root = settings.Root;
			// The Name attribute stamped here is what GetLayoutSetting matches on when the layout
			// is loaded.
			root.SetAttributeValue("Name", dockControl.Name);
			return root;
		}
	}
}
