/*
 * A modeless window that shows the hierarchical calculation process of the main window's current
 * project. Its view model is built once, from the MainFrameViewModel's Project. The window closes
 * itself when that view model reports a Project or SizingModelList change, so it never keeps a
 * view model built for an older project.
 */
using BrareTra;
using System.ComponentModel;
using System.Windows;
using Views.MainFrame.ViewModel;
using Views.Project;
using Views.Result.ViewModel;
using World = BrareTra.WindowManager;

namespace Views.Result.View;

/// <summary>
///    HierarchicalCalculationProcessView.xaml の相互作用ロジック
/// </summary>
public partial class HierarchicalCalculationProcessView : WindowEx, IModelessWindow
{
   public HierarchicalCalculationProcessView()
   {
      InitializeComponent();

      // This relies on the main window's DataContext being a MainFrameViewModel, because the next
      // two lines use it right away.
      MainFrameViewModel = Application.Current.MainWindow.DataContext as MainFrameViewModel;
      DataContext = new HierarchicalCalculationProcessViewModel(Project);
      MainFrameViewModel.PropertyChanged += OnPropertyChanged;
   }

   private MainFrameViewModel MainFrameViewModel { get; }
   private ProjectManager Project => MainFrameViewModel.Project;

   public static void Show(bool a)
   {
      // ShowOrActivate receives a factory, so a new window is built only when the manager decides
      // to create one.
      World.ShowOrActivate(() => new HierarchicalCalculationProcessView());
   }

   #region Event Handlers

   // プロジェクトが変更された時や新規作成の時はViewModelも変更されるため、
   // ViewModelを作り直さないように画面を閉じておく
   private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
   {
      if (e.PropertyName is nameof(Project) or "SizingModelList")
      {
         // Detaching first keeps the main view model from holding this closed window through its
         // event list.
         MainFrameViewModel.PropertyChanged -= OnPropertyChanged;
         Close();
      }
   }

   #endregion
}
