/*
 * Holds the tools shown in the tools window and tracks which one is selected. The first Initialize
 * creates the selection export tool and then the gearbox import tool, and selects the export tool.
 * Later calls keep both tools and only reinitialize the export tool for the given project, relying
 * on it staying at index 0.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using BrareTra.Controls;
using System.Collections.ObjectModel;
using System.Linq;
using Views.Project;

namespace Views.Tools.ViewModel
{
    public class ToolsViewModel : ViewModelBase
    {
        #region member
        private RelayCommand _returnCommand;
        private ObservableCollection<IToolContent> _contentList;
        private IToolContent _selectedContent;
        #endregion

        #region public methods
        public ToolsViewModel()
        {
            _contentList = new ObservableCollection<IToolContent>();
        }
        #endregion

        #region public properties
        /// <summary>
        /// 編集画面に戻るためのコマンド
        /// </summary>
        public RelayCommand ReturnCommand
        {
            get { return _returnCommand; }
            private set { Set(ref _returnCommand, value); }
        }
        public ObservableCollection<IToolContent> ContentList { get { return _contentList; } }
        public IToolContent SelectedContent
        {
            get { return _selectedContent; }
            set
            {
                Set(ref _selectedContent, value);
                // The scroll bar flag depends on the selection, so it is announced again with
                // every change.
                RaisePropertyChanged(nameof(IsVisibleVerticalScrollBar));
            }
        }

        public bool IsVisibleVerticalScrollBar
        {
            get
            {
                // Only the export tool gets a vertical scroll bar.
                return SelectedContent is SelectionToolFileExportViewModel;
            }
        }
        #endregion

        public void Initialize(ProjectManager project, RelayCommand returnCommand)
        {
            ReturnCommand = returnCommand;
            // ReturnCommand is replaced on each call, and the tool setup then runs under the
            // standby indicator.
            IndicatorController.ShowStandby(() => InitializeInner(project));
        }

        private void InitializeInner(ProjectManager project)
        {
            if (ContentList.Count == 0)
            {
                var selectOutputFile = new SelectionToolFileExportViewModel();
                selectOutputFile.Initialize(project);
                ContentList.Add(selectOutputFile);

                var gearBoxImport = new GearBoxImportToolViewModel();
                ContentList.Add(gearBoxImport);

                SelectedContent = ContentList.First();
            }
            else
            {
                var selectOutputFile = ContentList[0] as SelectionToolFileExportViewModel;
                selectOutputFile.Initialize(project);
            }
        }
    }
}
