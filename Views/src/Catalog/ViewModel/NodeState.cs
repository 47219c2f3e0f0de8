using System.Runtime.Serialization;

namespace Views.Catalog.ViewModel
{
    /// <summary>
    /// カタログツリーのノードの状態（名前と展開状態）です。画面の状態として保存されます。
    /// Two states are equal when their node names are equal, so a saved tree compares equal to a
    /// freshly built tree with the same nodes whatever was expanded.
    /// </summary>
    [DataContract(Namespace = "")]
    public sealed class NodeState
    {
        /// <summary>
        /// 空のノード状態を作成します。
        /// </summary>
        public NodeState()
            : this(string.Empty, false)
        {
        }

        /// <summary>
        /// ノード状態を作成します。
        /// </summary>
        /// <param name="nodeName">ノード名</param>
        /// <param name="isExpanded">展開されているか</param>
        public NodeState(string nodeName, bool isExpanded)
        {
            NodeName = nodeName;
            IsExpanded = isExpanded;
        }

        /// <summary>
        /// ノード名
        /// </summary>
        [DataMember(Order = 1)]
        public string NodeName { get; private set; }

        /// <summary>
        /// 展開されているか
        /// </summary>
        [DataMember(Order = 2)]
        public bool IsExpanded { get; private set; }

        public override bool Equals(object obj) => obj is NodeState other && other.NodeName == NodeName;

        public override int GetHashCode() => NodeName?.GetHashCode() ?? 0;
    }
}
