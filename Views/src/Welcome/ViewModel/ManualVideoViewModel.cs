/*
 * View model for the manual-video welcome page. The header is a translated string and the footer
 * is empty. Both static path properties ask ManualViedeoViewHelper for a video under the current
 * UI culture, falling back to the default culture's file name.
 */
using System.Globalization;                             //!< 国／地域別情報
using System.Runtime.Serialization;                     //!< データコントラクト属性・データメンバー属性

using SyneRia.Globalization;                              //!< 国情報
using SyneRia.Localization;                               //!< 多言語対応

using BrareTraService.MMvvmLight;                       //!< SerializableObservableObject

namespace Views.Welcome.ViewModel
{
    /// <summary>
    /// マニュアル動画画面のViewModelです。
    /// </summary>
    [DataContract(Namespace = "")]
    public class ManualVideoViewModel : IWelcome
    {
        /// <summary>
        /// ヘッダーの説明文を取得します。
        /// </summary>
        public string HeaderDescription
        {
            get
            {
                // The text is translated on every read, not cached.
                return Translater.Translate("VideoDescription");
            }
        }

        /// <summary>
        /// フッターの説明文を取得します。
        /// </summary>
        public string FooterDescription { get => string.Empty; }

        /// <summary>
        /// 基本操作動画のパスを取得します。
        /// </summary>
        public static string BasicMoviePath
        {
            get
            {
                // The path is evaluated on each read, so a change to CurrentUICulture takes effect
                // the next time the property is read.
                return ManualViedeoViewHelper.GetBasicOperationMoviePath(CultureInfo.CurrentUICulture,
                                                                  CultureData.DefaultCultureData.CultureInfo);
            }
        }

        /// <summary>
        /// グループ選択動画のパスを取得します。
        /// </summary>
        public static string GroupMoviePath
        {
            get
            {
                return ManualViedeoViewHelper.GetGroupSelectionMoviePath(CultureInfo.CurrentUICulture,
                                                                  CultureData.DefaultCultureData.CultureInfo);
            }
        }


    }
}
