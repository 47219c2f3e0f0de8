/*
 * Serializable window state for the catalogue: placement, tree expansion, selected index, the last
 * tree and selected node, and two column widths. The width properties carry no DataMember; their
 * values are copied into private SerializableGridLength members just before serialization and
 * copied back just after deserialization. Reset restores Auto and star widths, expansion on and
 * index 0, and collapsing IsExpanded also restores the two widths.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Windows;
using BrareTra;
using Views.Common;
using ModelService.Component.Catalog;
using Views.Catalog.ViewModel;

namespace Views.Catalog.View
{
    [DataContract(Namespace = "")]
    public sealed class CatalogViewState : ViewStateAbs
    {
        private GridLength _treeWidth;
        private GridLength _specListWidth;

        /*
         * 상태저장을 담당하는 Class
         */

        public CatalogViewState()
        {
            this.Placement = new WindowPlacement();
            // Before the catalogue is first closed there is no selected node; an empty one
            // selects the first leaf.
            this.PreviousSelectedNode = new NodeState();
            // Reset runs after placement and node are set, giving the same defaults as a later
            // Reset call.
            Reset();
        }

        [DataMember(Order = 1)]
        public WindowPlacement Placement { get; set; }

        // Tree View의 Grid Column의 Width
        public GridLength TreeWidth
        {
            get
            {
                return _treeWidth;
            }
            set
            {
                Set(ref _treeWidth, value);
            }
        }

        // Spec List의 Grid Column의 Width
        public GridLength SpecListWidth
        {
            get
            {
                return _specListWidth;
            }
            set
            {
                Set(ref _specListWidth, value);
            }
        }

        private bool isExpanded;

        // 각 항목 트리에 대해서 펼쳐진 상황을 유지하고 있는지?
        // 기본값은 true
        [DataMember(Order = 2)]
        public bool IsExpanded
        {
            get
            {
                return isExpanded;
            }
            set
            {

                // Widths are reset only when Set reports a change and the new value is false;
                // setting false again while already collapsed does nothing.
                if (Set(ref isExpanded, value))
                {
                    if (!IsExpanded)
                    {
                        InitialzeWidth();
                    }
                }
            }
        }

        private int selectedIndex;

        // 기본값은 0
        [DataMember(Order = 3)]
        public int SelectedIndex
        {
            get
            {
                return selectedIndex;
            }
            set
            {
                Set(ref selectedIndex, value);
            }
        }

        // 지난번 Tree의 Node 상태
        [DataMember(Order = 4)]
        public IEnumerable<NodeState> PreviousTree { get; set; }

        // 지난번 선택된 Node
        [DataMember(Order = 5)]
        public NodeState PreviousSelectedNode { get; set; }

        /// <summary>
        /// Private, but serialized under the public names TreeWidth and SpecListWidth.
        /// </summary>
        [DataMember(Order = 6, Name = "TreeWidth")]
        private SerializableGridLength TreeWidthValue { get; set; }

        [DataMember(Order = 7, Name = "SpecListWidth")]
        private SerializableGridLength SpecListWidthValue { get; set; }

        /// <summary>
        /// Auto for the tree and one star for the spec list, so the list takes the remaining width.
        /// </summary>
        private static GridLength TreeInitialWidth => GridLength.Auto;
        private static GridLength SpecListInitialWidth => new GridLength(1, GridUnitType.Star);

        public override void Reset()
        {
            TreeWidth = TreeInitialWidth;
            SpecListWidth = SpecListInitialWidth;
            IsExpanded = true;
            SelectedIndex = 0;
        }

        // Column width의 Minimize용
        private void InitialzeWidth()
        {
            TreeWidth = GridLength.Auto;
            SpecListWidth = SpecListInitialWidth;
        }

        [OnSerializing]
        private void OnSerializing(StreamingContext context)
        {
            // Snapshots the current widths right before they are written.
            TreeWidthValue = new SerializableGridLength(TreeWidth);
            SpecListWidthValue = new SerializableGridLength(SpecListWidth);
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // Runs after all members are read, and goes through the property setters so the
            // restored widths raise change notifications.
            TreeWidth = TreeWidthValue.ToGridLength();
            SpecListWidth = SpecListWidthValue.ToGridLength();
        }
    }
}
