/*
 * Base view model for the calculation-process windows. It holds the ProjectManager given to the
 * subclass constructor and builds its copy, save and close commands lazily on first access. A
 * subclass supplies only a window token and a file-name title. SaveFile passes both to
 * CalculationProcess.SaveCalculationProcess, so the subclass title getter reads Project at save
 * time. Saving therefore has to happen before ClosedCommand sets Project to null. Copy is static
 * and uses only the rows passed in.
 */
using SyneRia;
using SyneRia.Core;
using SyneRia.IO;
using SyneRia.Localization;
using ModelService.Component.Result;
using ModelService.Exceptions;
using BrareTra.UIKit;
using System.Linq;
using System.Windows;
using Views.Project;
using Views.Result.View;

namespace Views.Result.ViewModel
{
    /// <summary>
    /// 各計算過程表示のViewModelの抽象クラス
    /// </summary>
    public abstract class CalculationProcessViewModelAbs : GalaSoft.MvvmLight.ObservableObject
    {
        /// <summary>
        /// 計算過程のWindowのトークンを返す
        /// </summary>
        protected abstract object Token { get; }

        /// <summary>
        /// 計算過程のファイル名に使用する文字列を取得する
        /// </summary>
        protected abstract string CalculationProcessTitle { get; }

        /// <summary>
        /// ProjectManagerを設定する
        /// </summary>
        /// <param name="project"></param>
        public CalculationProcessViewModelAbs(ProjectManager project)
        { Project = project; }

        /// <summary>
        /// プロジェクト
        /// </summary>
        public ProjectManager Project { get; private set; }

        /// <summary>
        /// [View>CalculationProcess>Copy]コマンド
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand<object[]> CopyCommand
        {
            // Built on first access and then cached, so the view always binds the same instance.
            // The parameter is the array of rows selected in the view.
            get { return _copyCommand ?? (_copyCommand = new GalaSoft.MvvmLight.Command.RelayCommand<object[]>(selectedItems => Copy(selectedItems))); }
        }
        private GalaSoft.MvvmLight.Command.RelayCommand<object[]> _copyCommand;

        /// <summary>
        /// 計算過程書出しコマンド
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand<CalculationProcess> SaveFileCommand
        {
            get
            {
                // The bound parameter is the CalculationProcess to write. The token and title come
                // from the subclass at the moment of the call.
                return _saveFileCommand ?? (_saveFileCommand = new GalaSoft.MvvmLight.Command.RelayCommand<CalculationProcess>(cp => SaveFile(cp)))
;
            }
        }
        private GalaSoft.MvvmLight.Command.RelayCommand<CalculationProcess> _saveFileCommand;

        /// <summary>
        /// [View>CalculationProcess>Closed]コマンド
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand ClosedCommand
        {
            // Closing the window drops the project reference. After this, the subclass title
            // getters have no project to read.
            get { return _closedCommand ?? (_closedCommand = new GalaSoft.MvvmLight.Command.RelayCommand(() => { Project = null; })); }
        }
        private GalaSoft.MvvmLight.Command.RelayCommand _closedCommand;

        /// <summary>
        /// TSV形式で選択されたセルの内容をコピーする
        /// </summary>
        /// <param name="selectedItems">選択されていた行要素</param>
        private static void Copy(object[] selectedItems)
        {
            var builder = new TsvBuilder();
            // The header row uses translated captions in the same four-column order as each data
            // row below.
            builder.AppendLine(new[] { Translater.Translate("Symbol"), Translater.Translate("Content"), Translater.Translate("Data"), Translater.Translate("Unit") });
            // Every selected element is cast to UsedSymbol, and Cast throws on any element of
            // another type. An empty selection still yields a TSV with only the header line.
            foreach (var item in selectedItems.Cast<UsedSymbol>())
                builder.AppendLine(new[] { item.Symbol.ToString(), Translater.Translate(item.Caption), item.Value, item.Unit });
            // Replaces whatever text the clipboard held with the built TSV.
            Clipboard.SetText(builder.ToString());
        }

        private void SaveFile(CalculationProcess cp)
        {
            // The token names the owning window type, and the title is used for the file name. The
            // result is either a set of wrongs or a save result, and Fold handles each side.
            var result = cp.SaveCalculationProcess(Token, CalculationProcessTitle);
            result.Fold(
                wrongs =>
                {
                    // Nothing is shown when no wrong was recorded. Single then requires exactly
                    // one entry in the set.
                    if (wrongs.HasWrong)
                    {
                        var wrong1 = wrongs.Single();
                        // The recorded exception is cast to AlertException so that its alert
                        // number and commands can drive the message box.
                        var e = (AlertException)wrong1.Exception;
                        AlertMessenger.Show((int)e.AlertNo, wrong1.ToString(), e.GetCommands());
                    }
                },
                saveRes =>
                {
                    // 後の処理なし。
                });
        }
    }
}
