/*
 * Extension helpers for WPF objects: an upward search of the visual tree by type, thin wrappers
 * that queue actions on an object's Dispatcher at Input or a chosen priority, and forwarders to
 * BindingOperations. ThrowException queues a Send-priority action, so the exception is raised
 * later on the dispatcher thread instead of at the call. The Dispatcher wrappers return the
 * DispatcherOperation, so callers may wait on or abort the queued work.
 */
namespace BrareTra.Extensions
{
    using System;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Media;
    using System.Windows.Media.Media3D;
    using System.Windows.Threading;

    /// <summary>
    /// <see cref="DependencyObject"/>を操作するための拡張を行うクラスです。
    /// </summary>
    public static class DependencyObjectExtensions
    {
        /// <summary>
        /// ビジュアルツリーの親ノードから指定した型のコントロールを取得します。
        /// </summary>
        /// <typeparam name="T">ビジュアルツリーに含まれるコントロールの型。</typeparam>
        /// <param name="self">ビジュアルツリーに含まれるコントロール。</param>
        /// <returns>ビジュアルツリーの親ノードに含まれるコントロール。</returns>
        public static T GetParent<T>(this DependencyObject self)
            where T : class
        {
            // VisualTreeHelper.GetParent accepts only Visual or Visual3D, so any other
            // DependencyObject ends the search here and is returned only if it is itself a T.
            if (!(self is Visual) && !(self is Visual3D))
            {
                return self as T;
            }
            else
            {
                var parent = VisualTreeHelper.GetParent(self);

                // At a root there is no visual parent; self is tested against T only here and in
                // the non-visual case above.
                if (parent == null)
                {
                    // Reached either when the starting object has no visual parent, or when
                    // recursion arrives at a root already found not to be a T, which then yields
                    // null.
                    return self as T;
                }
                else
                {
                    var type = typeof(T);

                    // The test uses the parent's runtime type, so subclasses of T count. Otherwise
                    // the search recurses from the parent: for a Button in a Grid in a Window,
                    // GetParent<Window> checks the Grid, recurses from it and returns the Window.
                    return type.IsAssignableFrom(parent.GetType()) ? parent as T : parent.GetParent<T>();
                }
            }
        }

        /// <summary>
        /// 指定したアクションを実行する操作をDispatcherキューに追加します。
        /// Priorityは<see cref="DispatcherPriority.Input"/>固定です。
        /// </summary>
        /// <param name="dispatcherObject">メソッドの実行に用いる可視ターゲットです。</param>
        /// <param name="action">実行するアクション。</param>
        /// <returns>操作。</returns>
        public static DispatcherOperation DispatcherBeginInvoke(this DispatcherObject dispatcherObject, Action action)
            => dispatcherObject.Dispatcher.BeginInvoke(DispatcherPriority.Input, action);

        /// <summary>
        /// 指定した優先順位を持つ指定デリゲートを実行する操作をDispatcherキューに追加します。
        /// </summary>
        /// <param name="dispatcherObject">メソッドの実行に用いる可視ターゲットです。</param>
        /// <param name="priority">追加する操作のDispatcher.DispatcherPrioritiesの実行優先順位。</param>
        /// <param name="action">実行するアクション。</param>
        /// <returns>操作。</returns>
        public static DispatcherOperation DispatcherBeginInvoke(this DispatcherObject dispatcherObject, DispatcherPriority priority, Action action)
            => dispatcherObject.Dispatcher.BeginInvoke(priority, action);

        /// <summary>
        /// 指定したアクションを実行する操作をDispatcherキューに非同期で追加します。
        /// Priorityは<see cref="DispatcherPriority.Input"/>固定です。
        /// </summary>
        /// <param name="dispatcherObject">メソッドの実行に用いる可視ターゲットです。</param>
        /// <param name="action">実行するアクション。</param>
        /// <returns>操作。</returns>
        public static DispatcherOperation DispatcherInvokeAsync(this DispatcherObject dispatcherObject, Action action)
            => dispatcherObject.Dispatcher.InvokeAsync(action, DispatcherPriority.Input);

        /// <summary>
        /// 指定した優先順位を持つ指定デリゲートを実行する操作をDispatcherキューに非同期で追加します。
        /// </summary>
        /// <param name="dispatcherObject">メソッドの実行に用いる可視ターゲットです。</param>
        /// <param name="priority">追加する操作のDispatcher.DispatcherPrioritiesの実行優先順位。</param>
        /// <param name="action">実行するアクション。</param>
        /// <returns>操作。</returns>
        public static DispatcherOperation DispatcherInvokeAsync(this DispatcherObject dispatcherObject, DispatcherPriority priority, Action action)
            => dispatcherObject.Dispatcher.InvokeAsync(action, priority);

        /// <summary>
        /// 指定したプロパティに関連付けられているバインディング情報を取得します。
        /// </summary>
        /// <param name="bindingTarget">バインディングが関連付けられている対象のプロパティです。</param>
        /// <param name="bindingProerpty">バインディング情報を取得したいプロパティです。</param>
        /// <returns>バインディング情報。バインドが存在しない場合は null。 </returns>
        public static Binding GetBinding(this DependencyObject bindingTarget, DependencyProperty bindingProerpty)
            => BindingOperations.GetBinding(bindingTarget, bindingProerpty);

        /// <summary>
        /// 指定したプロパティから指定したソースへのバインドを作成します。
        /// </summary>
        /// <param name="bindingTarget">バインディングが関連付けられている対象のプロパティです。</param>
        /// <param name="bindingProerpty">バインディング情報を取得したいプロパティです。</param>
        /// <param name="binding">バインドを記述する Binding または MultiBinding。</param>
        /// <returns>
        /// バインディングが一度も使われていないかバインディングが Empty の場合は null。
        /// バインディングが式として既に使われている場合は BindingExpressionBase。
        /// </returns>
        public static BindingExpressionBase SetBinding(this DependencyObject bindingTarget, DependencyProperty bindingProerpty, BindingBase binding)
            => BindingOperations.SetBinding(bindingTarget, bindingProerpty, binding);

        /// <summary>
        /// 非同期で、指定した例外をスローします。
        /// </summary>
        /// <param name="dispatcherObject">メソッドの実行に用いる可視ターゲットです。</param>
        /// <param name="ex">投げる例外。</param>
        /// <returns>操作。</returns>
        public static DispatcherOperation ThrowException(this DispatcherObject dispatcherObject, Exception ex)
            => DispatcherBeginInvoke(dispatcherObject, DispatcherPriority.Send, () => { throw ex; });
    }
}
