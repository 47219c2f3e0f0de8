/*
 * Draws a bar whose width reflects a number held in a DataBarValue, and supplies a multi-value
 * converter that turns a reference width and that value into a width in device-independent units.
 * The control makes itself the data context of its inner panel, so bindings in its markup resolve
 * against its own properties.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ModelService.Component.Result;

namespace Views.Result.View {
    /// <summary>
    /// DataBar.xaml の相互作用ロジック
    /// </summary>
    public partial class DataBar : UserControl {
        /// <summary>
        /// Registered without metadata, so the default is null, which the converter maps to a
        /// zero-width bar.
        /// </summary>
        public static readonly DependencyProperty DataBarValueProperty = DependencyProperty.Register(
            "DataBarValue", typeof(DataBarValue), typeof(DataBar)
        );


        /// <summary>
        /// 表示幅の基準
        /// </summary>
        public double BaseWidth { get; set; } = 75;


        /// <summary>
        /// Value属性とバインディングされるプロパティ
        /// </summary>
        public DataBarValue DataBarValue {
            get { return (DataBarValue)GetValue(DataBarValueProperty); }
            set { SetValue(DataBarValueProperty, value); }
        }


        /// <summary>
        /// 初期化する
        /// </summary>
        public DataBar() {
            InitializeComponent();
            // Must follow InitializeComponent, because the named element panel only exists once
            // the markup has been loaded.
            panel.DataContext = this;
        }
    }

    /// <summary>
    /// 数の大きさを表現する棒の表示幅に変換するコンバータ
    /// </summary>
    public class ValueToWidthConverter : System.Windows.Data.IMultiValueConverter {
        /// <summary>
        /// 数の大きさを表現する棒の表示幅に変換する
        /// </summary>
        /// <param name="values">コンバータの基準に使われる親要素のBorderのActualWidthと棒の表現する値を格納したDataBarValueクラスのインスタンス</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns>棒の表示幅を表すdouble値</returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            // values[0] must be a boxed double and values[1] a DataBarValue or null; other types
            // make these casts throw.
            double baseWidth = (double)values[0];
            DataBarValue dataBar = (DataBarValue)values[1];

            // A missing DataBarValue, or one without a value, gives an empty bar rather than an
            // error.
            if (dataBar == null || !dataBar.Value.HasValue) { return 0.0; }

            double value = (double)dataBar.Value.Value;
            double maximum = (double)dataBar.Maximum.Value;
            // The value-to-maximum ratio scales the reference width and is capped at twice it:
            // with width 75 and maximum 20, a value of 30 gives 112.5, and a value of 50 (ratio
            // 2.5) gives 150.
            return value / maximum > 2 ? (baseWidth * 2) : baseWidth * (value / maximum);
        }

        /// <summary>
        /// 戻りコンバータ（実装は提供されていない）
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetTypes"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture) {
            // The conversion is one-way only, so a binding that tries to write back gets
            // NotSupportedException.
            throw new NotSupportedException();
        }
    }
}
