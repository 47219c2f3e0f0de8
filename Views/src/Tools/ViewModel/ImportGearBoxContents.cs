using System.Collections.ObjectModel;
using System.Linq;
using ModelService;

namespace Views.Tools.ViewModel
{
    /// <summary>
    /// インポート済みのギアボックスアドオンファイルの一覧です。
    /// </summary>
    public class ImportGearBoxContents : ObservableCollection<GearBoxContent>
    {
        /// <summary>
        /// インポートフォルダにあるアドオンファイルで一覧を作成します。
        /// </summary>
        public ImportGearBoxContents()
        {
            foreach (var fileName in ApplicationInfo.PartnerGearBoxSeries.Keys)
            {
                Add(new GearBoxContent(fileName));
            }
        }

        /// <summary>
        /// インポートしたファイルを一覧に追加します。
        /// The cached gear box series are read again, so the imported file is seen at once.
        /// </summary>
        /// <param name="fileName">ファイル名</param>
        public void AddContent(string fileName)
        {
            ApplicationInfo.RefreshPartnerGearBoxSeries();
            Add(new GearBoxContent(fileName));
        }

        /// <summary>
        /// 削除したファイルを一覧から外します。
        /// </summary>
        /// <param name="fileName">ファイル名</param>
        public void DeleteContent(string fileName)
        {
            ApplicationInfo.RefreshPartnerGearBoxSeries();
            foreach (var content in this.Where(c => c.FileName == fileName).ToArray())
            {
                Remove(content);
            }
        }
    }
}
