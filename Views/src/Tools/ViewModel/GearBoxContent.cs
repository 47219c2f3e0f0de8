using System.IO;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using BrareTra.UIKit;
using ModelService;

namespace Views.Tools.ViewModel
{
    /// <summary>
    /// インポート済みのギアボックスアドオンファイル 1 件です。
    /// Deleting it removes the file from the import folder and sends its file name with this type
    /// as token, so the list holding it drops it.
    /// </summary>
    public class GearBoxContent
    {
        private RelayCommand _deleteCommand;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="fileName">インポートフォルダ内のファイル名</param>
        public GearBoxContent(string fileName)
        {
            FileName = fileName;
        }

        /// <summary>
        /// ファイル名
        /// </summary>
        public string FileName { get; }

        /// <summary>
        /// アドオンファイルを削除するコマンド
        /// The alert then asks the user to restart the program.
        /// </summary>
        public RelayCommand DeleteCommand => _deleteCommand ?? (_deleteCommand = new RelayCommand(() =>
            ImportOperation.OperationBase(() =>
            {
                File.Delete(ApplicationInfo.PartnerGearBoxImportPath + FileName);
                Messenger.Default.Send(FileName, typeof(GearBoxContent));
                AlertMessenger.Show((int)AlertNo.DeleteAddonFile, _ => { });
            })));
    }
}
