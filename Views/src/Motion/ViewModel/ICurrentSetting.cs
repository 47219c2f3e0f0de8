using ModelService.Component.Motion.Import;

namespace Views.Motion.ViewModel
{
    /// <summary>
    /// MotionTableのカレント項目を表すインターフェース
    /// </summary>
    public interface ICurrentSetting
    {
        /// <summary>
        /// カレント取取得するプロパティ
        /// </summary>
        /// <value>カレント</value>
        ImportSettingAbs Setting { get; }

        /// <summary>
        /// カレントのタブを取得するプロパティ
        /// </summary>
        /// <value>カレントタブ</value>
        int SelectedTabItem { get; }
    }
}
