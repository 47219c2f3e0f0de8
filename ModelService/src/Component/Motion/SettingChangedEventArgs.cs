using System;

namespace ModelService.Component.Motion
{
    /// <summary>
    /// セクションリストの列表示設定が変更された際のイベント引数
    /// </summary>
    public class SettingChangedEventArgs : EventArgs
    {
        /// <summary>
        /// デフォルト設定に戻す
        /// </summary>
        /// <param name="isReset">デフォルト設定に戻すかどうか</param>
        public SettingChangedEventArgs(bool isReset = false)
        {
            // Defaults to false, so an ordinary change notice does not request a reset.
            IsReset = isReset;
        }

        /// <summary>
        /// デフォルト設定に戻す処理
        /// </summary>
        public bool IsReset { get; }
    }
}
