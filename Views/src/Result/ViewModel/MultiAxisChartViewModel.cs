/*
 * Commands for the multi-axis comparison chart, each created on first access and cached. The
 * group-level commands change the MultiAxisChartCondition of every axis in the group passed from
 * the view, and the reset first asks for confirmation. The axis-level command sends a tuple of the
 * axis and a SelectionStep through the project's messenger, so whichever listener handles that
 * tuple type does the navigation. Closing the window sets Project to null, and the messenger is
 * reachable only through Project.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight;
using SyneRia;
using SyneRia.Localization;
using BrareTra.UIKit;
using System;
using Views.Project;
using ModelService.Component.Project;
using Views.Result.View;

namespace Views.Result.ViewModel
{
    /// <summary>
    ///複数軸比較表示ViewModel
    /// </summary>
    public class MultiAxisChartViewModel : ObservableObject
    {
        /// <summary>
        /// MultiAxisChartまたはMultiAxisGroupChartを設定するコンストラクタ。
        /// </summary>
        /// <param name="project">プロジェクト</param>
        public MultiAxisChartViewModel( ProjectManager project)
        { Project = project; }
 
        /// <summary>
        /// プロジェクト
        /// </summary>
        public ProjectManager Project { get; private set; }

        /// <summary>
        /// [View>MultiAxisChart>Reset]コマンド
        /// </summary>
        public RelayCommand<Views.Project.MAxisGroup> ResetCommand
        {
            get
            {
                return _resetCommand ?? (_resetCommand = new RelayCommand<Views.Project.MAxisGroup>
                    (
                    group =>
                        {
                            // Two answer actions are passed to the question alert. The first
                            // resets the chart condition of each axis in the group. The second
                            // does nothing, so that answer leaves the settings as they were.
                            AlertMessenger.Show((int)AlertNumber.Question12544, new Action<string>[] {
                                _ =>
                                {
                                //複数軸比較表示の設定値の初期化
                                    foreach (var axis in group.AxisList)
                                        axis.AxisSetting.MultiAxisChartCondition.Reset();
                                },
                                _ => { } });
                        }));
            }
        }
        private RelayCommand<MAxisGroup> _resetCommand;

        /// <summary>
        /// [View>MultiAxisChart>AllOn]コマンド
        /// </summary>
        public RelayCommand<MAxisGroup> AllOnCommand
        {
            // Makes every axis in the group visible at once, with no confirmation.
            get { return _allOnCommand ?? (_allOnCommand = new RelayCommand<MAxisGroup>(group => { foreach (var axis in group.AxisList) axis.AxisSetting.MultiAxisChartCondition.IsVisible = true;  })); }
        }
        private RelayCommand<MAxisGroup> _allOnCommand;

        /// <summary>
        /// [View>MultiAxisChart>AllOff]コマンド
        /// </summary>
        public RelayCommand<MAxisGroup> AllOffCommand
        {
            // The same loop as AllOn, but hides every axis in the group.
            get { return _allOffCommand ?? (_allOffCommand = new RelayCommand<MAxisGroup>(group => { foreach (var axis in group.AxisList) axis.AxisSetting.MultiAxisChartCondition.IsVisible = false; })); }
        }
        private RelayCommand<MAxisGroup> _allOffCommand;

        /// <summary>
        /// [View>MultiAxisChart>ToMotionPattern]コマンド
        /// </summary>
        public RelayCommand<MAxis> ToMotionPatternCommand
        {
            get
            {
                // The tuple pairs the clicked axis with the MotionPattern step. Sending it on the
                // project messenger lets the project side switch to that axis's motion-pattern
                // step.
                return _toMotionPatternCommand ?? (_toMotionPatternCommand = new RelayCommand<MAxis>(axis => { Project.ProjectMessenger.Send(new Tuple<MAxis, SelectionStep>(axis, SelectionStep.MotionPattern)); }));
            }
        }
        private RelayCommand<MAxis> _toMotionPatternCommand;

        /// <summary>
        /// [View>MultiAxisChart>Closed]コマンド
        /// </summary>
        public RelayCommand ClosedCommand
        {
            // Releases the project when the window closes. The reset and visibility commands do
            // not use Project, but this navigation command does.
            get { return _closedCommand ?? (_closedCommand = new RelayCommand(() => { Project = null; })); }
        }
        private RelayCommand _closedCommand;
    }
}
