/*
 * Drives the welcome wizard. PageList holds the page view models for selection conditions, units
 * and, when any video file exists, manual videos. The Prev and Next commands move the current
 * position in that list. EnableCanNext is true when at least one of the servo, sensorless or
 * inverter drive types is enabled. The constructor subscribes to the drive type object's
 * PropertyChanged, so each change there re-raises EnableCanNext for the view.
 */
using System;                           //!< アクション
using System.Collections.Generic;       //!< 汎用コレクション
using System.ComponentModel;            //!< プロパティ変更通知
using System.Windows;                   //!< ウインドウ
using GalaSoft.MvvmLight;               //!< 通知基底クラス
using GalaSoft.MvvmLight.Command;       //!< リレーコマンド
using SyneRia.Collections;                //!< 移動可能リスト
using SyneRia.Win32;              //!< アプリケーション終了
using BrareTraService.MMvvmLight;       //!< SerializableObservableObject

namespace Views.Welcome.ViewModel
{
    /// <summary>
    /// ウエルカムビュー(初期設定・引き継ぎ画面)のViewModelです。
    /// </summary>
    public class WelcomeViewModel : ViewModelBase
    {
        /// <summary>
        /// 戻るボタン押下時のコマンド
        /// </summary>
        private RelayCommand _prevCommand;

        /// <summary>
        /// 次へボタン押下時のコマンド
        /// </summary>
        private RelayCommand _nextCommand;

        /// <summary>
        /// WelcomeViewModelの新規インスタンス
        /// </summary>
        public WelcomeViewModel()
        {
            // The pages are fixed when this view model is built. A video file that appears later
            // does not add the video page.
            this.PageList = new MoveBackAndNextList<IWelcome>(GetPages());

            ((SerializableObservableObject)SelectConditionViewModel.TargetDriveType).PropertyChanged += this.OnPropertyChanged;
        }

        /// <summary>
        /// 各画面の ViewModel を枚挙する移動可能なリスト
        /// </summary>
        public MoveBackAndNextList<IWelcome> PageList { get; }

        /// <summary>
        /// 戻るボタン押下時のコマンド
        /// </summary>
        public RelayCommand PrevCommand
        {
            get
            {
                // The command is created on first read and then reused. It has no CanExecute
                // predicate, so the command itself always reports that it can run.
                return
                    this._prevCommand
                    ?? (this._prevCommand
                         = new RelayCommand(() => this.PageList.MoveBack()));
            }
        }

        /// <summary>
        /// 次へボタン押下時のコマンド
        /// </summary>
        public RelayCommand NextCommand
        {
            get
            {
                // Next likewise has no predicate. EnableCanNext is the separate flag that reports
                // whether moving on is allowed.
                return
                    this._nextCommand
                    ?? (this._nextCommand
                         = new RelayCommand(() => this.PageList.MoveNext()));
            }
        }

        /// <summary>
        /// NextCommandを実行可能か
        /// </summary>
        public bool EnableCanNext
        {
            //ドライブのチェックボックスがすべて外されていたら実行不可
            get => SelectConditionViewModel.TargetDriveType.EnableServo
                   || SelectConditionViewModel.TargetDriveType.EnableSensorless
                   || SelectConditionViewModel.TargetDriveType.EnableInverter;
        }

        /// <summary>
        /// 移動可能なリストにViewModelを入れ移動可能なリストのオブジェクトを返す。
        /// </summary>
        /// <returns>移動可能なリスト</returns>
        private static IWelcome[] GetPages()
        {
            // Without any video file there are two pages; with one there are three. For example,
            // if only the default culture's GroupSelection video is present, the video page is
            // still added.
            return !ManualViedeoViewHelper.ExistsMovieFiles
                ? new IWelcome[]
                    {
                        new SelectConditionViewModel(),
                        new UnitSetting.ViewModel.UnitSettingViewModel()
                    }
                : new IWelcome[]
                    {
                        new SelectConditionViewModel(),
                        new UnitSetting.ViewModel.UnitSettingViewModel(),
                        new ManualVideoViewModel()
                    };
        }

        /// <summary>
        /// プロパティ値が変更された場合に通知されるメソッドです。
        /// </summary>
        /// <param name="sender">対象のオブジェクト</param>
        /// <param name="e">プロパティ変更データ</param>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property change on the drive type object re-raises EnableCanNext, whichever
            // property changed, because all three flags it combines live on that object.
            RaisePropertyChanged("EnableCanNext");
        }
    }
}
