using System;
using System.Windows.Markup;

namespace BrareTra.Data
{
    /// <summary>
    /// 画像コンバータに渡すパラメータです。
    /// </summary>
    public class ImageConverterParameter : MarkupExtension
    {
        /// <summary>
        /// 列挙型 <see cref="ImagePathType"/> は、画像のパスのタイプを決めます。
        /// </summary>
        public enum ImagePathType
        {
            /// <summary>
            /// ローカルパスであることを示します。
            /// </summary>
            LocalPath,

            /// <summary>
            /// パックURIであることを示します。
            /// </summary>
            PackUri,
        }

        /// <summary>
        /// 画像を表示する際の幅を取得または設定します。
        /// </summary>
        public int? Width { get; set; }

        /// <summary>
        /// 画像を表示する際の高さを取得または設定します。
        /// </summary>
        public int? Height { get; set; }

        /// <summary>
        /// 画像のパスのタイプを取得または設定します。
        /// </summary>
        public ImagePathType PathType { get; set; } = ImagePathType.LocalPath;

        /// <summary>
        /// 見つからなかった場合のパスを格納するオブジェクトを取得または設定します。
        /// </summary>
        public string NotFoundPath { get; set; }

        /// <summary>
        /// サイズの指定があるかを取得します。指定がある場合はtrue。
        /// </summary>
        public bool HasSize => this.Width.HasValue || this.Height.HasValue;

        /// <summary>
        /// ターゲットの値を返します。
        /// </summary>
        /// <param name="serviceProvider">serviceProvider</param>
        /// <returns>オブジェクト</returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Returning itself lets {local:ImageConverterParameter Width=32} in XAML supply this
            // object as the ConverterParameter.
            return this;
        }
    }
}
