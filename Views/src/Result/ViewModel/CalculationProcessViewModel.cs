using Views.Result.View;
using Views.Project;

namespace Views.Result.ViewModel
{
    /// <summary>
    /// 計算過程表示のViewModel
    /// </summary>
    public class CalculationProcessViewModel : CalculationProcessViewModelAbs
    {
        /// <summary>
        /// ProjectManagerを設定する
        /// </summary>
        public CalculationProcessViewModel(ProjectManager project) : base(project) { }

        /// <summary>
        /// 計算過程のWindowのトークン
        /// </summary>
        protected override object Token { get { return typeof(CalculationProcessView); } }

        /// <summary>
        /// 計算過程のファイル名に使用する文字列を取得する
        /// </summary>
        protected override string CalculationProcessTitle { get { return Project.CurrentAxis.CalculationProcessTitle; } }
    }
}
