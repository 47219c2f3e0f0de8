/*
 * Code-behind for the input-support dialog. Show builds a view model with its own Messenger, wraps
 * this window in an InputSupportViewer and shows it modally. The view model asks for closing by
 * sending a string on that messenger. Every close passes OnClosing, which lets the view model veto
 * it. After the window has closed, the support manager's events are unregistered.
 */
namespace Views.InputSupport.View
{
	using ModelService.Component.InputSupport;
	using ModelService.Component.Project;
	using GalaSoft.MvvmLight.Messaging;
	using System;
	using System.ComponentModel;
	using System.Windows;

	using Views.InputSupport.ViewModel;

	/// <summary>
	/// InputSupportView.xaml の相互作用ロジック
	/// </summary>
	public partial class InputSupportView : Window
	{
		public InputSupportView(InputSupportViewModel content)
		{
			this.InitializeComponent();
			this.DataContext = content;

			// The token must equal the typeof(InputSupportViewModel) token that the view model's
			// Close sends with, or OnClose never runs; the message text is ignored.
			content.Messenger.Register<string>(this, typeof(InputSupportViewModel), this.OnClose);
		}

		public static void Show(InputSupportManager inputSupport, MAxisSetting axisSetting, Window owner)
		{
			var vm = new InputSupportViewModel(inputSupport, axisSetting, new Messenger());
			var viewer = new InputSupportViewer(owner, vm);
			viewer.ShowDialog();
		}

		#region Event Handler
		/// <summary>
		/// Every way of closing asks the view model; closing without applying restores the shapes
		/// the dialog started with.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			var data = this.DataContext as InputSupportViewModel;
			e.Cancel = !data.CloseConfirmCommand();
			base.OnClosing(e);
		}

		protected override void OnClosed(EventArgs e)
		{
			this.UnregisterEvent();
			base.OnClosed(e);
		}
		#endregion

		private void UnregisterEvent()
		{
			var data = this.DataContext as InputSupportViewModel;
			// This runs in OnClosed, so it happens only for closes that OnClosing did not cancel.
			data.SupportContent.UnregisterEvent();
		}

		private void OnClose(string value)
		{
			this.Close();
		}

		private void OnCancelClick(object sender, RoutedEventArgs e)
		{
			this.Close();
		}
	}
}
