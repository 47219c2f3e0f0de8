/*
 * User control whose condition expander binds to the control itself. It exposes a bindable
 * SectionListDisplaySettings and a reset command that calls Reset on those settings.
 */
using System.Windows;
using System.Windows.Controls;
using C1.WPF.Extended;
using GalaSoft.MvvmLight.CommandWpf;
using ModelService.Component.Motion;

namespace Views.Motion.View
{
    /// <summary>
    /// MotionConditionView.xaml の相互作用ロジック
    /// </summary>
    public partial class MotionConditionView : UserControl
    {
        public static readonly DependencyProperty SectionListDisplaySettingsProperty = DependencyProperty.Register(nameof(SectionListDisplaySettings), typeof(SectionListDisplaySettings), typeof(MotionConditionView));

        public SectionListDisplaySettings SectionListDisplaySettings
        {
            get { return GetValue(SectionListDisplaySettingsProperty) as SectionListDisplaySettings; }
            set { SetValue(SectionListDisplaySettingsProperty, value); }
        }

        private RelayCommand _resetCommand;
        /// <summary>
        /// The command is created on first access and then reused. It reads
        /// SectionListDisplaySettings only when it executes, so the property must be set by then.
        /// </summary>
        public RelayCommand ResetCommand => _resetCommand ?? (_resetCommand = new RelayCommand(() => SectionListDisplaySettings.Reset()));

        public MotionConditionView()
        {
            InitializeComponent();
            // Only the expander gets this control as its DataContext. Elements outside the
            // expander keep the inherited DataContext.
            ConditionExpander.DataContext = this;
        }
    }
}
