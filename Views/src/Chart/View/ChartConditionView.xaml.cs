/*
 * A user control that edits a chart's display conditions. Each time the ChartSetting dependency
 * property receives a different object, it builds a fresh ChartConditionViewModel from that
 * setting. It then binds that view model as the content of the ConditionContent presenter.
 */
namespace Views.Chart.View
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using BrareTraService.Chart;

    /// <summary>
    /// ChartConditionView.xaml の相互作用ロジック
    /// </summary>
    public partial class ChartConditionView : UserControl
    {
        /// <summary>
        /// The default value is null, and ChartSettingChanged runs on each change, so the content
        /// is rebuilt from the new setting.
        /// </summary>
        public static readonly DependencyProperty ChartSettingProperty =
            DependencyProperty.Register("ChartSetting", typeof(ChartSetting), typeof(ChartConditionView), new PropertyMetadata(null, ChartSettingChanged));

        /// <summary>チャートの設定を取得または設定します。</summary>
        public ChartSetting ChartSetting
        {
            get { return this.GetValue(ChartSettingProperty) as ChartSetting; }
            set { this.SetValue(ChartSettingProperty, value); }
        }

        private static void ChartSettingChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var control = obj as ChartConditionView;
            // Reassigning the same instance keeps the current view model, including its expander
            // state.
            if (args.OldValue == args.NewValue)
            {
                return;
            }

            control.Initialize();
        }

        public ChartConditionView()
        {
            this.InitializeComponent();
        }

        private void Initialize()
        {
            // Setting null leaves the earlier binding in place, so the previous conditions stay on
            // screen.
            if (this.ChartSetting != null)
            {
                // The binding has a Source but no Path, so the presenter's content is the view
                // model object itself.
                this.ConditionContent.SetBinding(
                    ContentPresenter.ContentProperty,
                    new Binding
                    {
                        Source = new ChartConditionViewModel(this.ChartSetting)
                    });
            }
        }
    }
}
