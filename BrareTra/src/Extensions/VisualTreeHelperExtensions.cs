/*
 * Searches the WPF visual tree in both directions. Downward, GetChildren lazily yields every
 * descendant in depth-first preorder and feeds GetChildFirst and GetFirstFocusableControl, while
 * FindChild recurses on its own to match a type and a name. Upward, the GetParentFirst methods
 * climb VisualTreeHelper.GetParent from the starting object inclusive, then throw or return null
 * when nothing matches. GetBrother indexes the visual children of an element's logical parent.
 */
namespace BrareTra.Extensions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    /// <see cref="VisualTreeHelper"/>に対して拡張を行うクラスです。
    /// </summary>
    public static class VisualTreeHelperExtensions
    {
        /// <summary>
        /// 破壊的関数を使わずビジュアルツリーの子要素を取得します。
        /// </summary>
        /// <param name="dpo">親要素。</param>
        /// <param name="pred">名前を返す関数。</param>
        /// <returns>コンテキスト情報に一致するコントロールの名前を格納したコレクション。</returns>
        private static IEnumerable<DependencyObject> GetChildren(
            this DependencyObject dpo,
            Func<DependencyObject, bool> pred)
        {
            // The child count is re-read on each pass and nothing is cached, so the walk follows
            // the tree as it is while the caller iterates.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(dpo); i++)
            {
                var ch = VisualTreeHelper.GetChild(dpo, i);
                // pred comes from the public overload as a leaf test: a child with no children is
                // yielded without descending.
                if (pred(ch))
                {
                    yield return ch;
                }
                else
                {
                    yield return ch;

                    // Other children are yielded before their descendants, which come through the
                    // public overload with the same leaf test; for a Grid holding a Border that
                    // holds a TextBlock, the order is Border, then TextBlock.
                    foreach (var gs in ch.GetChildren())
                    {
                        yield return gs;
                    }
                }
            }
        }

        /// <summary>
        /// 破壊的関数を使わずビジュアルツリーの子要素を取得します。
        /// </summary>
        /// <param name="dpo">親要素。</param>
        /// <returns>コンテキスト情報に一致するコントロールの名前を格納したコレクション。</returns>
        public static IEnumerable<DependencyObject> GetChildren(this DependencyObject dpo) => dpo.GetChildren(d => VisualTreeHelper.GetChildrenCount(d) == 0);

        /// <summary>
        /// クエリに一致する子ビジュアルを取得します。
        /// </summary>
        /// <typeparam name="T">子ビジュアルの型。</typeparam>
        /// <param name="self">ビジュアルツリーに含まれるコントロール。</param>
        /// <returns>クエリに一致する子ビジュアル。 見つからない場合は null。</returns>
        public static T GetChildFirst<T>(this DependencyObject self)
            where T : DependencyObject
            => self.GetChildren().OfType<T>().FirstOrDefault();

        /// <summary>
        /// コントロールの兄弟を取得します。
        /// </summary>
        /// <param name="self">兄弟を取得したいコントロールの引数。</param>
        /// <param name="index">コントロールの兄弟のインデックス。</param>
        /// <returns>兄弟コントロール。</returns>
        public static FrameworkElement GetBrother(this FrameworkElement self, int index)
        {
            // Parent is the logical parent, but the index is taken among its visual children; a
            // null self gives a null parent.
            var parent = self?.Parent;
            // The result is null when that child is not a FrameworkElement; index must lie within
            // the parent's visual child count.
            return VisualTreeHelper.GetChild(parent, index) as FrameworkElement;
        }

        /// <summary>
        /// ビジュアルツリーに含まれるコントロールを検索し、最初に見つかった指定された型のコントロールを取得します。
        /// </summary>
        /// <typeparam name="T">親のコントロールの型。</typeparam>
        /// <param name="dpo"><see cref="DependencyObject"/>。</param>
        /// <returns>見つかった親コントロール。</returns>
        public static T GetParentFirst<T>(this DependencyObject dpo)
            where T : DependencyObject
        {
            var p = dpo;
            // The walk starts at dpo itself, so dpo is returned when it already is a T.
            for (; p != null; p = VisualTreeHelper.GetParent(p))
            {
                if (typeof(T).IsInstanceOfType(p))
                {
                    break;
                }
            }

            // p is null only when the loop ran past the root, and that case throws; for a TextBox
            // in a StackPanel in a Window, GetParentFirst<StackPanel> returns the StackPanel while
            // GetParentFirst<ListBox> throws.
            if (p is T parent)
            {
                return parent;
            }
            else
            {
                throw new InvalidOperationException("取得対象のコントロールが存在しない");
            }
        }

        /// <summary>
        /// 条件に一致するビジュアルツリーのオブジェクトを取得します。
        /// </summary>
        /// <param name="dpo">描画オブジェクト。</param>
        /// <param name="predicate">条件。</param>
        /// <returns></returns>
        public static DependencyObject GetParentFirst(this DependencyObject dpo, Func<DependencyObject, bool> predicate)
        {
            var p = dpo;

            // As in the generic form, the predicate sees dpo first, then each visual ancestor up
            // to the root.
            for (; p != null; p = VisualTreeHelper.GetParent(p))
            {
                if (predicate(p))
                {
                    break;
                }
            }

            // Every non-null p is a DependencyObject, so this test only separates a match from a
            // null p.
            if (p is DependencyObject parent)
            {
                return parent;
            }
            else
            {
                throw new InvalidOperationException("取得対象のコントロールが存在しない");
            }
        }

        /// <summary>
        /// ビジュアルツリーに含まれるコントロールを検索し、最初に見つかった指定された型のコントロールを取得します。
        /// </summary>
        /// <typeparam name="T">親のコントロールの型。</typeparam>
        /// <param name="dpo"><see cref="DependencyObject"/>。</param>
        /// <returns>見つかった親コントロール。</returns>
        public static T GetParentFirstOrDefault<T>(this DependencyObject dpo)
            where T : DependencyObject
        {
            var p = dpo;
            for (; p != null; p = VisualTreeHelper.GetParent(p))
            {
                if (typeof(T).IsInstanceOfType(p))
                {
                    break;
                }
            }

            // Unlike GetParentFirst<T>, a missing ancestor yields null instead of an exception.
            return p as T;
        }

        /// <summary>
        /// 従属オブジェクトから、最初にフォーカスを取得可能のコントロールを取得します。
        /// </summary>
        /// <param name="target">コントロールを取得するターゲット。</param>
        /// <returns>子孫のコントロール。</returns>
        public static System.Windows.Controls.Control GetFirstFocusableControl(this UIElement target)
        {
            // Candidates are all descendants of target in the tree walk, direct children included.
            // The excluded types are compared by exact type, so subclasses such as ListBox pass.
            // The result is null when nothing qualifies.
            var ctrl = target.GetChildren().OfType<System.Windows.Controls.Control>()
                .Where(x => x.Focusable && x.IsEnabled &&
                x.GetType() != typeof(System.Windows.Controls.Label) && x.GetType() != typeof(System.Windows.Controls.ScrollViewer) &&
                x.GetType() != typeof(System.Windows.Controls.Primitives.ScrollBar) && x.GetType() != typeof(System.Windows.Controls.Expander) &&
                x.GetType() != typeof(System.Windows.Controls.ItemsControl) && x.GetType() != typeof(System.Windows.Controls.Primitives.Thumb))
                .FirstOrDefault();

            // FirstOrDefault stops the lazy tree walk at the first control passing the filter, so
            // the rest of the tree is not visited.
            return ctrl;
        }

        /// <summary>
        /// 指定したコントロール名を保持する子ビジュアルを取得します。
        /// </summary>
        /// <typeparam name="T">子ビジュアルの型。</typeparam>
        /// <param name="parent">検索の対象となるコントロール。</param>
        /// <param name="childName">子ビジュアルの名前。</param>
        /// <returns>指定する名前とクエリに一致する子ビジュアル。見つからない場合は null。</returns>
        public static T FindChild<T>(this DependencyObject parent, string childName) where T : DependencyObject
        {
            // 親が無い場合への対処をしておきます
            if (parent == null)
            {
                return null;
            }

            // T is constrained to DependencyObject, a class, so this starts as null and stays null
            // when no child matches.
            T child = default(T);

            // 子どもの数を取得
            int index = VisualTreeHelper.GetChildrenCount(parent);
            // Children are visited in index order and each is searched fully before the next, so
            // the first hit in depth-first order wins.
            for (int i = 0; i < index; i++)
            {
                // 子どもを取得します
                var obj = VisualTreeHelper.GetChild(parent, i);

                // 指定した型でない場合は、さらに子どもを検索する
                var child2 = obj as T;
                // Non-T children, and T children whose name differs, are searched deeper.
                if (child2 == null)
                {
                    // 子どもから子どもを検索
                    child = FindChild<T>(obj, childName);
                    if (child != null)
                    {
                        break;
                    }
                }
                else if (!string.IsNullOrEmpty(childName))
                {
                    // 子どもがFrameworkElementであって、なおかつ名前が一致するか確認
                    var frameworkElement = obj as FrameworkElement;
                    // The name comparison is exact and case-sensitive; a T that is not a
                    // FrameworkElement has no Name and never matches a non-empty childName.
                    if (frameworkElement != null && frameworkElement.Name == childName)
                    {
                        child = (T)obj;
                        break;
                    }

                    child = FindChild<T>(obj, childName);
                    if (child != null)
                    {
                        break;
                    }
                }
                else
                {
                    // With a null or empty childName the first T met is returned, but non-T
                    // siblings before it are searched first, so a deeper T under an earlier
                    // sibling wins over a later direct child.
                    child = (T)obj;
                    break;
                }
            }

            return child;
        }
    }
}
