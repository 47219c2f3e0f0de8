using System.Windows.Controls;
using ModelService.Component.Unit;

namespace Views.Mechanism.View
{
    /// <summary>
    /// MechanismView.xaml の相互作用ロジック
    /// </summary>
    public partial class MechanismView : UserControl
    {
        /// <summary>
        /// MechanismViewの新規インスタンス
        /// </summary>
        public MechanismView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The unit chosen in the list becomes the element's unit; the value is converted by the
        /// provider.
        /// </summary>
        private void OnUnitSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var comboBox = (ComboBox)sender;
            var provider = (comboBox.DataContext as ModelService.Component.Element)?.UnitTypeProvider;
            var unit = comboBox.SelectedItem as IUnit;
            if (provider != null && unit != null && provider.SelectedUnit != unit)
            {
                provider.SetSelectedUnit(unit.Text);
            }
        }
    }
}
