namespace BrareTra.Extensions
{
    using System;
    using System.Windows;

    /// <summary>
    /// <see cref="FrameworkElement"/>に拡張を行うクラスです。
    /// </summary>
    public static class FrameworkElementExtensions
    {
        /// <summary>
        /// 関数と一致するビジュアルツリーの先祖を取得します。
        /// </summary>
        /// <param name="self">ビジュアルツリーに含まれるコントロール。</param>
        /// <param name="pred">一致する先祖であるかを返す関数。</param>
        /// <returns>関数と一致するビジュアルツリーの親。</returns>
        public static FrameworkElement GetAncestor(this FrameworkElement self, Func<FrameworkElement, bool> pred)
        {
            // This walks the logical Parent chain, not the visual tree. It stops at the first
            // match or at an element with no FrameworkElement logical parent, so a non-null self
            // always returns something, even when nothing matched. A logical parent that is not a
            // FrameworkElement ends the walk at the current element.
            return self.Parent is FrameworkElement parent && !pred(self) ? parent.GetAncestor(pred) : self;
        }

        /// <summary>
        /// 指定した型と一致するビジュアルツリーの先祖を取得します。
        /// </summary>
        /// <typeparam name="T">ビジュアルツリーの先祖。</typeparam>
        /// <param name="self">ビジュアルツリーに含まれるコントロール。</param>
        /// <returns>関数と一致するビジュアルツリーの親。</returns>
        public static T GetAncestor<T>(this FrameworkElement self)
            where T : FrameworkElement
            => self.GetAncestor(f => f is T) as T;
    }
}
