/*
 * Whenever the attached presenter's data context changes, this finds an ancestor that holds
 * several child presenters named ErrorDisplayName. It then sets the panel z-index on the presenter
 * wrapping each of them, 1 for the sender and 0 for the rest, so the sender's error display draws
 * on top.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using BrareTra.Extensions;

namespace BrareTra.Behavior
{
    /// <summary>
    /// 检验失败时调整显示错误显示界面的平面关系
    /// </summary>
    public class UpdateZIndexBehavior : Behavior<ContentPresenter>
    {
        /// <summary>
        /// 错误提示信息PART名称
        /// </summary>
        public string ErrorDisplayName
        {
            get { return (string)GetValue(ErrorDisplayNameProperty); }
            set { this.SetValue(ErrorDisplayNameProperty, value); }
        }
        /// <summary>
        /// 错误提示信息PART名称属性
        /// </summary>
        public static readonly DependencyProperty ErrorDisplayNameProperty = DependencyProperty.Register("ErrorDisplayName", typeof(string), typeof(UpdateZIndexBehavior));
        /// <summary>
        /// 附加
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();
            // Subscribed here and removed in OnDetaching, so the handler stops running once the
            // behavior is detached.
            this.AssociatedObject.DataContextChanged += OnVisibleChanged;
        }
        /// <summary>
        /// 分离
        /// </summary>
        protected override void OnDetaching()
        {
            base.OnDetaching();
            this.AssociatedObject.DataContextChanged -= OnVisibleChanged;
        }
        /// <summary>
        /// 数据上下文变化时调整层级
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var sele = (ContentPresenter)sender;
            // The ancestor test needs at least two child presenters carrying ErrorDisplayName.
            var targets = sele.GetParentFirst(parent => parent.GetChildren().OfType<ContentPresenter>().Where(child => child.Name == ErrorDisplayName).Count() > 1).GetChildren().OfType<ContentPresenter>().Where(c => c.Name == ErrorDisplayName);
            if (targets != null) foreach (var target in targets)
                {
                    // With three targets, the sender gets ZIndex 1 and the other two get 0. The
                    // value goes on the presenter around each target's panel, not on the target
                    // itself.
                    target.GetParentFirst<Panel>().GetParentFirst<ContentPresenter>().SetValue(Panel.ZIndexProperty, sele == target ? 1 : 0);
                }
        }
    }
}
