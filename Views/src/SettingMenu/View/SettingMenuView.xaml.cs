/*
 * Settings-menu code-behind. Its OnLoaded handler returns the view model to the top-level settings
 * page and gives it a new SecretFunctionManagerViewModel each time the view loads.
 */
using System.Windows;
using System.Windows.Controls;
using Views.SettingMenu.ViewModel;

namespace Views.SettingMenu.View
{
	/// <summary>
	/// SettingMenuView.xaml の相互作用ロジック
	/// </summary>
	public partial class SettingMenuView : UserControl
	{
		public SettingMenuView()
		{
			InitializeComponent();
		}

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            var viewModel = (SettingMenuViewModel)DataContext;
            viewModel.CurrentContent = SettingMenuContent.SettingMenu;
            viewModel.SecretFunctionManagerViewModel = new SecretFunctionManagerViewModel();
        }
    }
}
