/*
 * A node of the motor catalogue tree: the constructor copies its children to an array, makes
 * itself their parent, and keeps a copy of the motor series list, which is null for branch nodes.
 * The catalogue is built from that list on the first read of Catalog and then kept. IsExpanded
 * goes through Set, which raises PropertyChanged, so a bound tree follows it.
 */
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;
using ModelService.Component.Catalog;
using ModelService.Component.MModel;

namespace Views.Catalog.ViewModel
{
    /// <summary>
    /// モーターカタログツリーのノードです。
    /// Branch nodes carry children; leaf nodes carry the motor series whose catalogue tables are
    /// shown when the leaf is selected.
    /// </summary>
    public class CatalogNode : ObservableObject, ICatalogNode
    {
        /// <summary>
        /// ツリーが空の時に選択される空のノード
        /// </summary>
        public static readonly ICatalogNode Empty = new CatalogNode(string.Empty, Enumerable.Empty<ICatalogNode>(), null);

        private readonly IEnumerable<IMotorSeriesInfo> _motorSeriesInfoList;
        private ICatalog _catalog;
        private bool _isExpanded;

        /// <summary>
        /// ノードを作成します。子ノードの親はこのノードになります。
        /// </summary>
        /// <param name="nodeName">ノード名（翻訳キーの書式）</param>
        /// <param name="children">子ノード</param>
        /// <param name="motorSeriesInfoList">カタログを表示するモーター系列（分岐ノードは null）</param>
        public CatalogNode(string nodeName, IEnumerable<ICatalogNode> children, IEnumerable<IMotorSeriesInfo> motorSeriesInfoList)
        {
            NodeName = nodeName;
            // Copying to an array enumerates the children once, so the parents set below belong to
            // the same node objects that Children returns later.
            Children = children.ToArray();
            _motorSeriesInfoList = motorSeriesInfoList?.ToArray();

            foreach (var child in Children)
            {
                // A child has no parent until its parent node is built; top-level nodes keep null.
                child.Parent = this;
            }
        }

        public string NodeName { get; }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set { Set(ref _isExpanded, value); }
        }

        public IEnumerable<ICatalogNode> Children { get; }

        public bool HasChildren => Children.Any();

        public ICatalogNode Parent { get; set; }

        public bool HasParent => Parent != null;

        /// <summary>
        /// カタログ（初めて読まれた時に作成します）
        /// </summary>
        public ICatalog Catalog => HasCatalog ? (_catalog ?? (_catalog = new MotorCatalog(_motorSeriesInfoList))) : null;

        /// <summary>
        /// An empty list counts as no catalogue, so Catalog returns null and no MotorCatalog is
        /// built.
        /// </summary>
        public bool HasCatalog => _motorSeriesInfoList != null && _motorSeriesInfoList.Any();
    }
}
