/*
 * Supplies the calculation-process window with the expressions and symbols of the item currently
 * selected in the result detail view model of Project.CurrentAxis. The constructor subscribes to
 * change events of the current axis and of that view model, and the handlers re-raise
 * notifications for the derived properties. ClosedCommand removes both subscriptions; until it
 * runs, both handlers stay attached. ErrorMessage is the central check: HasErrorMessage derives
 * from it and gates Expressions, Symbols and IsCalculating. Copy puts selected symbols on the
 * clipboard as tab-separated text, and SaveFile writes the process to a file and reports a failure
 * through an alert.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using SyneRia.IO;
using SyneRia.Localization;
using SyneRia.Core;
using BrareTra.UIKit;
using ModelService.Component.Result;
using ModelService.Exceptions;
using Views.Project;
using Views.Result.View;

namespace Views.Result.ViewModel {
    /// <summary>
    /// 計算過程を扱うビューモデル
    /// </summary>
    public class HierarchicalCalculationProcessViewModel : ObservableObject {
        /// <summary>
        /// コピーコマンド
        /// </summary>
        RelayCommand<object[]> _copyCommand;


        /// <summary>
        /// ファイル保存コマンド
        /// </summary>
        RelayCommand _saveFileCommand;


        /// <summary>
        /// 閉じられた時のコマンド
        /// </summary>
        RelayCommand _closedCommand;


        /// <summary>
        /// 選択中の見出し
        /// </summary>
        ModelService.Component.Result.HierarchicalCalculationItem _selectedHeadline;


        /// <summary>
        /// 計算過程を扱うビューモデルオブジェクトを初期化する
        /// </summary>
        /// <param name="project">プロジェクト</param>
        public HierarchicalCalculationProcessViewModel(ProjectManager project) {
            // Project must be set before RegisterEvent, which reaches the axis through it.
            this.Project = project;
            RegisterEvent();
        }

        /// <summary>
        /// プロジェクト
        /// </summary>
        private ProjectManager Project { get; }


        /// <summary>
        /// タイトル
        /// </summary>
        public string Title {
            // Read from CurrentAxis on every access rather than cached.
            get => Project.CurrentAxis.CalculationProcessTitle;
        }

        /// <summary>
        /// 注記
        /// </summary>
        public static string Notes {
            // This literal is passed unchanged to SaveCalculationProcess as its notes argument.
            get => "CalculationNotes";
        }

        /// <summary>
        /// 結果詳細で選択中の項目
        /// </summary>
        private ResultItem SelectedItem {
            // Re-read on every access; nothing here caches the selection.
            get => Project.CurrentAxis.SizingModel.ResultDetailViewModel.SelectedItem;
        }

        /// <summary>
        /// エラーメッセージ
        /// </summary>
        public string ErrorMessage {
            get {
                // The null check comes first, so HierarchicalCalculationProcess is only read when
                // a selection exists.
                if (SelectedItem == null) {
                    return "MSG_NotSelectCandidate";
                } else if (!SelectedItem.HierarchicalCalculationProcess.CanShowCalculationProcess ||
                           SelectedItem.HierarchicalCalculationProcess.HasBeenOutOfMemory) {
                    // The same message is used whether the process cannot be shown or ran out of
                    // memory.
                    return "MSG_SaveFileSuggestion";
                } else {
                    // An empty string means no error; HasErrorMessage relies on this.
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// エラーメッセージがあるか
        /// </summary>
        public bool HasErrorMessage {
            get => !string.IsNullOrEmpty(ErrorMessage);
        }

        /// <summary>
        /// ファイル保存が有効か
        /// </summary>
        public bool IsEnabledSaveFile {
            // Saving stays enabled whenever something is selected, including the
            // MSG_SaveFileSuggestion case where nothing is displayed.
            get => SelectedItem != null;
        }

        /// <summary>
        /// 計算中か
        /// </summary>
        public bool IsCalculating {
            // A running calculation is reported only while there is no error message; with one,
            // IsCalculating is false.
            get => Project.CurrentAxis.IsCalculating && !HasErrorMessage;
        }

        /// <summary>
        /// 式
        /// </summary>
        public IEnumerable<ModelService.Component.Result.HierarchicalCalculationItem> Expressions {
            get {
                // No error message implies a selection, so SelectedItem is not null here.
                if (!HasErrorMessage) {
                    return SelectedItem.HierarchicalCalculationProcess.Expressions;
                } else {
                    return Enumerable.Empty<ModelService.Component.Result.HierarchicalCalculationItem>();
                }
            }
        }

        /// <summary>
        /// 使用した記号
        /// </summary>
        public IEnumerable<UsedSymbol> Symbols {
            get {
                if (!HasErrorMessage) {
                    return SelectedItem.HierarchicalCalculationProcess.Symbols;
                } else {
                    return Enumerable.Empty<UsedSymbol>();
                }
            }
        }


        /// <summary>
        /// 選択中の見出し
        /// </summary>
        public ModelService.Component.Result.HierarchicalCalculationItem SelectedHeadline {
            get { return _selectedHeadline; }
            set {
                // The ObservableObject Set stores the value and raises PropertyChanged only when
                // it differs.
                Set(ref _selectedHeadline, value);
            }
        }

        /// <summary>
        /// メッセージのトークン
        /// </summary>
        private static object Token {
            // The view's Type object serves as the token, and the same instance is returned on
            // every read.
            get => typeof(HierarchicalCalculationProcessView);
        }


        /// <summary>
        /// コピーコマンド
        /// </summary>
        public RelayCommand<object[]> CopyCommand {
            get {
                if (_copyCommand == null) {
                    // Created on first read; later reads return the same command instance.
                    _copyCommand = new RelayCommand<object[]>(selectedItems => Copy(selectedItems));
                }
                return _copyCommand;
            }
        }

        /// <summary>
        /// ファイル保存コマンド
        /// </summary>
        public RelayCommand SaveFileCommand {
            get {
                if (_saveFileCommand == null) {
                    _saveFileCommand = new RelayCommand(() => SaveFile());
                }
                return _saveFileCommand;
            }
        }

        /// <summary>
        /// 閉じられた時のコマンド
        /// </summary>
        public RelayCommand ClosedCommand {
            get {
                if (_closedCommand == null) {
                    _closedCommand = new RelayCommand(() => {
                        // Detaches both handlers, so the axis objects stop calling into this view
                        // model.
                        UnregsiterEvent();
                    });
                }
                return _closedCommand;
            }
        }


        /// <summary>
        /// イベントを登録する
        /// </summary>
        public void RegisterEvent() {
            Project.CurrentAxis.PropertyChanged += OnCurrentAxisPropertyChanged;
            // Paired with UnregsiterEvent, which removes the same two handlers in reverse order.
            Project.CurrentAxis.SizingModel.ResultDetailViewModel.PropertyChanged += OnResultDetailPropertyChanged;
        }

        /// <summary>
        /// イベントの登録を解除する
        /// </summary>
        public void UnregsiterEvent() {
            Project.CurrentAxis.SizingModel.ResultDetailViewModel.PropertyChanged -= OnResultDetailPropertyChanged;
            Project.CurrentAxis.PropertyChanged -= OnCurrentAxisPropertyChanged;
        }


        /// <summary>
        /// 選択された記号をクリップボードにコピーする
        /// </summary>
        /// <param name="selectedItems">選択された項目</param>
        private static void Copy(object[] selectedItems) {
            // The first row is a translated header of symbol, content, data and unit.
            var builder = new TsvBuilder();
            builder.AppendLine(new string[] {
                Translater.Translate("Symbol", false),
                Translater.Translate("Content", false),
                Translater.Translate("Data", false),
                Translater.Translate("Unit", false)
            });

            // Every selected item must be a UsedSymbol, because Cast throws InvalidCastException
            // for anything else; rows follow the order of selectedItems.
            foreach (UsedSymbol symbol in selectedItems.Cast<UsedSymbol>()) {
                builder.AppendLine(new string[] {
                    symbol.Symbol.ToString(),
                    Translater.Translate(symbol.Caption, false),
                    symbol.Value,
                    symbol.Unit
                });
            }

            // The whole table, header included, replaces the clipboard text.
            Clipboard.SetText(builder.ToString());
        }

        /// <summary>
        /// 計算過程をファイルに保存する
        /// </summary>
        private void SaveFile() {
            // SelectedItem is dereferenced directly, so a selection is required; IsEnabledSaveFile
            // reports that same condition.
            var result = SelectedItem.HierarchicalCalculationProcess.SaveCalculationProcess(Token, Title, Notes);
            // Of the two callbacks given to Fold, only the first does anything; the success
            // callback is empty.
            result.Fold(
                wrongs => {
                    if (wrongs.HasWrong) {
                        // Single expects exactly one Wrong and throws otherwise.
                        Wrong wrong = ((IEnumerable<Wrong>)wrongs).Single();
                        // The exception must be an AlertException; its alert number and commands,
                        // together with the Wrong's text, make up the alert.
                        var exception = (AlertException)wrong.Exception;
                        AlertMessenger.Show((int)exception.AlertNo, wrong.ToString(), exception.GetCommands());
                    }
                },
                saveResult => { });
        }

        /// <summary>
        /// 結果詳細のプロパティが変化した時
        /// </summary>
        /// <param name="sender">イベントを発行したオブジェクト</param>
        /// <param name="e">イベントの引数</param>
        private void OnResultDetailPropertyChanged(object sender, PropertyChangedEventArgs e) {
            // Other property names are ignored.
            if (e.PropertyName == "SelectedItem") {
                RaisePropertyChanged("ErrorMessage");
                RaisePropertyChanged("HasErrorMessage");
                // These three derive from SelectedItem and are refreshed together.
                RaisePropertyChanged("IsEnabledSaveFile");

                // When the selection is cleared, Expressions and Symbols are not re-announced.
                if (SelectedItem != null) {
                    RaisePropertyChanged("Expressions");
                    RaisePropertyChanged("Symbols");
                }
            }
        }

        /// <summary>
        /// 現在の軸のプロパティが変化した時
        /// </summary>
        /// <param name="sender">イベントを発行したオブジェクト</param>
        /// <param name="e">イベントの引数</param>
        private void OnCurrentAxisPropertyChanged(object sender, PropertyChangedEventArgs e) {
            // Only IsCalculating is forwarded. The local property also depends on HasErrorMessage,
            // which the other handler refreshes.
            if (e.PropertyName == "IsCalculating") {
                RaisePropertyChanged("IsCalculating");
            }
        }
    }
}
