using System.ComponentModel;
using System.Xml.Serialization;
using GalaSoft.MvvmLight;

namespace ModelService.Component.Motion.Import
{
    /// <summary>
    /// モーションパターンインポート機能のユーザ設定
    /// </summary>
    public interface IImportUserSetting
    {
        /// <summary>
        /// 前回選択していたタブのインデックス番号
        /// </summary>
        int SelectedTabItem { get; set; }

        /// <summary>
        /// ユーザー設定の保存
        /// </summary>
        /// <param name="setting"></param>
        /// <param name="tabIndex"></param>
        void Save(ImportSettingAbs setting, int tabIndex);

        /// <summary>
        /// 現在のファイル読み取り方式種別
        /// </summary>
        /// <returns></returns>
        ImportedFileType CurrentType();
    }
}
