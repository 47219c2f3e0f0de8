// Stand-in for ComponentOne (C1.WPF.Docking): a plain stand-in deriving from ItemsControl.
// Its panes stay where the XAML puts them: nothing floats, slides or is dragged.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Xml.Linq;

namespace C1.WPF.Docking
{
    /// <summary>
    /// The host of dockable tab controls and groups of them.
    /// </summary>
    public class C1DockControl : ItemsControl
    {
        /// <summary>
        /// Raised when a tab control's dock mode changes.
        /// </summary>
        public event EventHandler<ItemDockModeChangedEventArgs> ItemDockModeChanged;

        /// <summary>
        /// Raised before the docking guides are shown for a drop target.
        /// </summary>
        public event EventHandler<PickerLoadingEventArgs> PickerLoading;

        /// <summary>
        /// Every tab control inside this control, groups included.
        /// </summary>
        public IEnumerable<C1DockTabControl> NestedItems => GetTabControls(this);

        /// <summary>
        /// The layout as XML; the stand-in's layout is fixed, so it is an empty root element.
        /// </summary>
        public XDocument Save(bool saveFloatingSize)
        {
            return new XDocument(new XElement("C1DockControl"));
        }

        /// <summary>
        /// Applies a saved layout; the stand-in's layout is fixed, so nothing changes.
        /// </summary>
        public void Load(XElement layout, bool loadFloatingSize)
        {
        }

        private static IEnumerable<C1DockTabControl> GetTabControls(ItemsControl parent)
        {
            foreach (var item in parent.Items)
            {
                if (item is C1DockTabControl tabControl)
                {
                    yield return tabControl;
                }
                else if (item is C1DockGroup group)
                {
                    foreach (var nested in GetTabControls(group))
                    {
                        yield return nested;
                    }
                }
            }
        }
    }

    /// <summary>
    /// A group of dockable tab controls.
    /// </summary>
    public class C1DockGroup : ItemsControl
    {
    }
}
