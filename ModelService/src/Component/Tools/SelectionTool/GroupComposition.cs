/*
 * Builds one tree node from a name and its children. The children sequence is copied once with
 * ToList, so a lazy query passed in runs only here.
 */
using System.Collections.Generic;
using System.Linq;

namespace ModelService.Component.Tools.SelectionTool
{
    /// <summary>
    /// 出力対象のグループ・軸の構成（木構造）
    /// </summary>
    public class GroupComposition
    {
        public GroupComposition(string name, IEnumerable<GroupComposition> children)
        {
            Name = name;
            Children = children.ToList();
        }

        public string Name { get; }

        public IEnumerable<GroupComposition> Children { get; }
    }
}
