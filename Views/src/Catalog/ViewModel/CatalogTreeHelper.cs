using System.Collections.Generic;
using System.Linq;
using ModelService.Component.Catalog;

namespace Views.Catalog.ViewModel
{
    /// <summary>
    /// カタログツリーを操作するヘルパーです。
    /// Every walk is depth first, parents before their children, so the node-state list of a tree
    /// lines up with the same tree built again.
    /// </summary>
    public static class CatalogTreeHelper
    {
        /// <summary>
        /// すべてのノードを取得します。
        /// </summary>
        public static IEnumerable<ICatalogNode> GetAllNodes(IEnumerable<ICatalogNode> tree)
        {
            return tree.SelectMany(node => new[] { node }.Concat(GetAllNodes(node.Children)));
        }

        /// <summary>
        /// 末端（子を持たない）ノードを取得します。
        /// </summary>
        public static IEnumerable<ICatalogNode> GetBottomNodes(IEnumerable<ICatalogNode> tree)
        {
            return GetAllNodes(tree).Where(node => !node.HasChildren);
        }

        /// <summary>
        /// すべてのノードの展開状態を設定します。
        /// </summary>
        public static void ExpandAll(IEnumerable<ICatalogNode> tree, bool isExpanded)
        {
            foreach (var node in GetAllNodes(tree))
            {
                node.IsExpanded = isExpanded;
            }
        }

        /// <summary>
        /// 保存したノード状態の展開状態をツリーに戻します。ノードと状態は順番で対応します。
        /// </summary>
        public static void RestoreExpandState(IEnumerable<ICatalogNode> tree, IEnumerable<NodeState> states)
        {
            foreach (var pair in GetAllNodes(tree).Zip(states, (node, state) => new { node, state }))
            {
                pair.node.IsExpanded = pair.state.IsExpanded;
            }
        }

        /// <summary>
        /// ノードの状態を取得します。
        /// </summary>
        public static NodeState ToNodeState(this ICatalogNode node)
        {
            return new NodeState(node.NodeName, node.IsExpanded);
        }

        /// <summary>
        /// ツリーのすべてのノードの状態を取得します。
        /// </summary>
        public static IEnumerable<NodeState> ToNodeStateList(this IEnumerable<ICatalogNode> tree)
        {
            return GetAllNodes(tree).Select(node => node.ToNodeState()).ToArray();
        }
    }
}
