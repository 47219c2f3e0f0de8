/*
 * Code-behind for the main window. The constructor may show the welcome window first, then a
 * splash screen. The splash is closed in OnSourceInitialized once the saved dock layout is
 * restored and its tab headers are templated. OnLoaded then sets up alerts, opens the startup
 * project and registers Messenger.Default handlers. These open dialogs, toggle the progress
 * indicator, or build the print and tools views. A close is first offered to the view model. Only
 * an accepted close then closes the child windows, saves user data and stops clipboard
 * notification.
 */
namespace Views.MainFrame.View
{
	using System;
	using System.IO;
	using System.Reflection;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media.Imaging;
	using GalaSoft.MvvmLight.Messaging;
	using System.Drawing;
	using System.Drawing.Imaging;
	using ModelService.Component.InputSupport;
	using ModelService.Component.Motion;
	using GalaSoft.MvvmLight.Ioc;
	using Views.Project;
	using Views.Result.View;
	using Views.MainFrame.ViewModel;
	using ModelService.Component.Tools;
	using BrareTra;
	using BrareTra.Clipboard;
	using BrareTra.Controls;
	using BrareTra.C1Controls;
	using BrareTra.Localization;
	using BrareTra.UIKit;
	using BrareTra.Extensions;
	using Views.Tools.View;
	using Views.Tools.ViewModel;
	using Views.Print.View;
	using Views.Welcome.View;
	using Views.Common;


	using System.Windows.Markup;
	using GalaSoft.MvvmLight.Command;
	using C1.WPF.Docking;


	/// <summary>
	/// MainFrameView.xaml の相互作用ロジック
	/// </summary>
	public partial class MainFrameView : WindowEx
	{
		/// <summary>
		/// Created in OnSourceInitialized; the two selection-changed handlers forward to it, so
		/// they depend on that having run.
		/// </summary>
		private SizingViewFocusManager _focusManager;
		#region Constructor
		public MainFrameView()
		{
			this.Icon = CreateIcon();

			// Skipped when the app started with a project file; ShouldDisplay is then set to false
			// so later checks skip it, and the main window is hidden around the call.
			if (!AppStoreData.IsProjectFileBoot && ModelService.Component.Welcome.WelcomeUtility.WelcomeSetting.ShouldDisplay)
			{
				Visibility = Visibility.Hidden;
				WelcomeView.Show(Icon);
				ModelService.Component.Welcome.WelcomeUtility.WelcomeSetting.ShouldDisplay = false;
				Visibility = Visibility.Visible;
			}
			this.splash.Show(true);
			this.InitializeComponent();
			this.Loaded += OnLoaded;
			this.RegisterLanguageRelation();
		}
		#endregion

		#region Event Handler
		protected override void OnSourceInitialized(EventArgs e)
		{
			base.OnSourceInitialized(e);
			// The layout is restored before InitializeDockControl, so templates reach the restored
			// tab controls; Single throws unless the grid holds exactly one C1DockControl.
			this.GridForDockControl.GetChildren().OfType<C1DockControl>().LoadLayoutSetting(ModelService.UserSettingInfo.LayoutSetting);
			InitializeDockControl(this.GridForDockControl.GetChildren().OfType<C1DockControl>().Single());
			ClipboardNotification.Start(this.GetHandle());
			this.splash.Close(TimeSpan.MinValue);

			_focusManager = new SizingViewFocusManager(this);
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			// The project is offered for saving first; cancelling that prompt keeps the window open.
			if (!this.vmMainFrame.CloseConfirmCommand())
			{
				e.Cancel = true;
			}

			// base.OnClosing runs even after a cancel, and its handlers may also set Cancel, so
			// cleanup waits for this second check.
			base.OnClosing(e);
			if (e.Cancel) return;

			WindowManager.CloseChildren();
			App.SaveUserData(this);
			ClipboardNotification.Stop();
		}

		protected override void OnStateChanged(EventArgs e)
		{
			base.OnStateChanged(e);
			// Passes true only while minimized; every other window state passes false.
			WindowManager.ChangeChildrenVisibility(nameof(MainFrameView), WindowState == WindowState.Minimized);
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			AlertController.Initialize(this);
			this.vmMainFrame.SetInitialProject(AppStoreData.ProjectFile);
			// Registration comes after the startup project is set, so messages sent earlier reach
			// none of these handlers.
			this.RegisterDialogOpenMessage();
		}
		#endregion

		#region Private Method
		private static System.Windows.Media.ImageSource CreateIcon()
		{
			var assembly = Assembly.GetEntryAssembly();
			using (var drawingIcon = new Bitmap(assembly.GetManifestResourceStream(IconFileResourceName)))
			{
				var rect = new Rectangle(0, 0, drawingIcon.Width, drawingIcon.Height);
				var bitmapData = drawingIcon.LockBits(rect, ImageLockMode.ReadWrite, drawingIcon.PixelFormat);
				try
				{
					// The buffer size counts four bytes per Bgr32 pixel, e.g. a 32x32 icon gives
					// 32*32*4 = 4096 bytes.
					return BitmapSource.Create(
						drawingIcon.Width,
						drawingIcon.Height,
						drawingIcon.HorizontalResolution,
						drawingIcon.VerticalResolution,
						System.Windows.Media.PixelFormats.Bgr32,
						null,
						bitmapData.Scan0,
						rect.Width * rect.Height * 4,
						bitmapData.Stride);
				}
				finally
				{
					// The BitmapSource is created before this finally block runs, so the bits are
					// unlocked only after Create has read them.
					drawingIcon.UnlockBits(bitmapData);
				}
			}
		}

		private void RegisterDialogOpenMessage()
		{
			Messenger.Default.Register<ProjectFileManagerCommon.FileLoadState>(
				this,
				OnFileLoadStateChanged);

			Messenger.Default.Register<ProjectManager>(
				this,
				"Catalog",
				Catalog.View.CatalogView.Show);

			// The dialog is built for the current axis's settings and is owned by this window.
			Messenger.Default.Register<InputSupportManager>(
				this,
				im => InputSupport.View.InputSupportView.Show(
					im,
					vmMainFrame.Project.CurrentAxis.AxisSetting,
					this));


			Messenger.Default.Register<MotionPointData>(this, mp => Motion.View.DataConfirmationDialog.Show(mp, this));

			Messenger.Default.Register<PointDataRequestMessage>(
				this,
				pdr => Motion.MotionPointLoadDialogViewer.Show(pdr, vmMainFrame.Project.MotionPatternTotalCount(), vmMainFrame.MechanismViewModel.SelectedLoadMechanism.MechType));

			// Any string sent with the DockingWindowController token re-runs the dock setup; its
			// text is ignored.
			Messenger.Default.Register<string>(this, typeof(DockingWindowController), this.InitializeDockControl);

			Messenger.Default.Register<bool>(
				this,
				"ShowsPrintView",
				this.InitializePrintView);

			Messenger.Default.Register<bool>(
				this,
				"ShowToolsView",
				this.InitializeToolsView);

			Messenger.Default.Register<bool>(
				this,
				"HierarchicalCalculationProcess",
				HierarchicalCalculationProcessView.Show);

			Messenger.Default.Register<bool>(
				this,
				"GroupResultDetailViewModel",
				GroupCalculationProcessView.Show);
		}

		private void InitializeDockControl(string message)
		{
			var dockCtrl = this.GridForDockControl
				.GetChildren().OfType<C1DockControl>().Single();

			InitializeDockControl(dockCtrl);
		}


		private void InitializeDockControl(C1DockControl dockCtrl)
		{
			if (dockCtrl == null) return;

			foreach (C1DockTabControl tabControl in dockCtrl.NestedItems)
			{
				SetHeaderTemplate(tabControl);
			}

			dockCtrl.ItemDockModeChanged += this.OnDockControlItemDockModeChanged;
		}

		private void OnDockControlItemDockModeChanged(object sender, ItemDockModeChangedEventArgs e)
		{
			var tabControl = e.TabControl;

			// Only tab controls that switch into Sliding mode get the header template again.
			if (e.NewValue == DockMode.Sliding)
			{
				SetHeaderTemplate(tabControl);
			}
		}

		private void SetHeaderTemplate(C1DockTabControl tabControl)
		{
			// Follows a fixed template path: the HeaderContainer border, its Grid, that grid's
			// second child Grid, then its first ContentControl; a missing border, inner grid or
			// content control leaves the header unchanged.
			var header = tabControl.FindChild<Border>("HeaderContainer");

			if (header != null)
			{
				var grid1 = (header.Child as Grid);
				var grid2 = (grid1.Children[1] as Grid);

				if (grid2 != null)
				{
					var content = (grid2.Children[0] as ContentControl);

					if (content != null)
					{
						var dataTemplate = this.FindResource("ResultDockTabControlHeader") as System.Windows.DataTemplate;
						content.ContentTemplate = dataTemplate;
					}
				}
			}
		}

		private void InitializePrintView(bool isShow)
		{
			// The print view is built on the first true message only; later true messages and any
			// false message leave the panel as it is.
			if (isShow && this.PrintReport.Children.Count == 0)
			{
				var view = new PrintReportView();
				this.PrintReport.Children.Add(view);
			}
		}

		private void InitializeToolsView(bool isOpen)
		{
			if (isOpen)
			{
				// Each open re-initializes the tools view model with the main view model's project
				// and its ShowToolsViewCommand.
				var mVm = this.Tools.DataContext as MainFrameViewModel;
				var targetView = this.Tools.GetChildFirst<ToolsView>().DataContext as ToolsViewModel;
				targetView.Initialize(mVm.Project, mVm.ShowToolsViewCommand);
			}
		}

		private void SizingModelList_SelectionChanged(object sender, SelectionChangedEventArgs e) => _focusManager.SizingModelList_SelectionChanged(sender, e);

		private void AxisList_SelectionChanged(object sender, SelectionChangedEventArgs e) => _focusManager.AxisList_SelectionChanged(sender, e);

		/// <summary>
		/// A project file dropped on the window is opened; of several files only the first is used.
		/// </summary>
		private void OnDrop(object sender, DragEventArgs e)
		{
			var files = e.Data.GetData(DataFormats.FileDrop) as string[];
			// files is null for non-file data and FirstOrDefault gives null for an empty array, so
			// the command can receive null.
			this.vmMainFrame.DropOpenCommand.Execute(files?.FirstOrDefault());
		}

		private void OnRenameMenuClick(object sender, RoutedEventArgs e)
		{
			this.ProjectTree.StartEditing();
		}

		private void OnFileLoadStateChanged(ProjectFileManagerCommon.FileLoadState state)
		{
			// Loading activates the indicator over this window; any other state deactivates it.
			if (state == ProjectFileManagerCommon.FileLoadState.Loading)
			{
				progressIndicator.Activate(this);
				return;
			}

			progressIndicator.Deactivate();
		}
		#endregion

		/// <summary>
		/// Must equal the embedded resource's manifest name for CreateIcon to find the stream.
		/// </summary>
		private const string IconFileResourceName = "Views.Properties.AppIcon.ico";

		/// <summary>
		/// Field initializers run before the constructor body, so the splash exists when the
		/// constructor calls Show.
		/// </summary>
		private SplashScreen splash = new System.Windows.SplashScreen("../resources/splashscreen.bmp");

		private ProgressIndicator progressIndicator = new ProgressIndicator();
	}
}
