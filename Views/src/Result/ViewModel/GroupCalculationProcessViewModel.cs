using ModelService.Component.Result;
using Views.Project;
using Views.Result.View;

namespace Views.Result.ViewModel
{
    /// <summary>
    /// グループ計算過程表示のViewModel
    /// </summary>
    public class GroupCalculationProcessViewModel : CalculationProcessViewModelAbs
    {
        /// <summary>
        /// ProjectManagerを設定する
        /// </summary>
        public GroupCalculationProcessViewModel(ProjectManager project) : base(project) { }

        /// <summary>
        /// 計算過程のWindowのトークン
        /// </summary>
        protected override object Token { get { return typeof(GroupCalculationProcessView); } }

        /// <summary>
        /// 計算過程のファイル名に使用する文字列を取得する
        /// </summary>
        protected override string CalculationProcessTitle { get { return Project.CurrentGroup.CalculationProcessTitle; } }
    }
}
