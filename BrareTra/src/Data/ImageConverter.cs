namespace BrareTra.Data
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Globalization;
    using System.IO;
    using System.Windows.Data;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// 画像ファイル名をBitmapSourceに変換するコンバータです。
    /// </summary>
    public sealed class ImageConverter : IValueConverter
    {
        /// <summary>
        /// 画像が見つからない場合に返却する画像を動的に生成するデリゲートを取得または設定します。
        /// </summary>
        public static Func<Bitmap> NotFoundImage { get; set; } = () => new Bitmap(1, 1);

        /// <summary>
        /// Image converter.
        /// </summary>
        /// <param name="value">source data being passed to the target</param>
        /// <param name="targetType">the type of the target property, as a type reference (System.Type for Microsoft .NET, Type in Visual Basic)</param>
        /// <param name="parameter">converter parameter to use</param>
        /// <param name="culture">culture information to use in the converter</param>
        /// <returns>converted mgTable value</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any other parameter is cast to string and taken as the fallback local path. A null
            // parameter means there is no fallback path, and a non-string parameter throws.
            var param = parameter as ImageConverterParameter ?? new ImageConverterParameter
            {
                PathType = ImageConverterParameter.ImagePathType.LocalPath,
                NotFoundPath = (string)parameter,
            };
            // The value must be a non-null string path. It is combined into a path or parsed as a
            // URI below.
            var source = (string)value;

            return LoadBitmap(source, param);
        }

        /// <summary>
        /// converts a value
        /// </summary>
        /// <param name="value">source data being passed to the target</param>
        /// <param name="targetType">the type of the target property, as a type reference (System.Type for Microsoft .NET, Type in Visual Basic)</param>
        /// <param name="parameter">converter parameter to use</param>
        /// <param name="culture">culture information to use in the converter</param>
        /// <returns>converted mgTable value</returns>
        /// <exception cref="NotImplementedException"></exception>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The fallback order is the source, then NotFoundPath, then the generated NotFoundImage.
        /// The default NotFoundImage is a 1x1 bitmap.
        /// </summary>
        private static BitmapSource LoadBitmap(string source, ImageConverterParameter param)
        {
            // 指定された場所にファイルが無い、ディレクトリが無い場合
            if (!TryCreateBitmap(MakeUri(source, param), out BitmapFrame dec))
            {
                // NotFoundPath is resolved with the same PathType as the source.
                if (string.IsNullOrEmpty(param.NotFoundPath) || !TryCreateBitmap(MakeUri(param.NotFoundPath, param), out dec))
                {
                    // OnLoad decodes the whole stream before Create returns, which lets the stream
                    // be disposed at the end of this block.
                    using (var ms = new MemoryStream())
                    {
                        NotFoundImage().Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                        dec = BitmapFrame.Create(ms, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                    }
                }
            }

            // Resizing runs after the fallback steps, so fallback images get the requested size
            // too.
            if (param.HasSize)
            {
                dec = ResizeImage(dec, param);
            }

            // Every returned frame, including fallbacks and resized ones, is frozen. This makes it
            // immutable and usable from other threads.
            dec.Freeze();
            return dec;
        }

        private static bool TryCreateBitmap(Uri uri, out BitmapFrame dec)
        {
            try
            {
                // OnLoad reads the file fully, so the file is not held open afterwards.
                dec = BitmapFrame.Create(uri, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            }
            catch (Exception ex) when (ex is FileNotFoundException || ex is DirectoryNotFoundException)
            {
                dec = null;
                return false;
            }

            return true;
        }

        /// <summary>
        /// A missing dimension keeps the source pixel size, and the aspect ratio is not kept. For
        /// example, a 200x100 image with Width=50 becomes 50x100.
        /// </summary>
        private static BitmapFrame ResizeImage(BitmapFrame img, ImageConverterParameter param)
        {
            // Bitmapクラスのインスタンスを作成
            using (var bmp = new Bitmap(param.Width ?? img.PixelWidth, param.Height ?? img.PixelHeight))
            using (var g = Graphics.FromImage(bmp))
            using (var ms = new MemoryStream())
            {
                // 一度、PNG形式でMemoryStreamに保存
                BitmapEncoder encoder = new PngBitmapEncoder();

                // Going through PNG turns the WPF frame into a System.Drawing image that Graphics
                // can draw.
                encoder.Frames.Add(img);
                encoder.Save(ms);
                ms.Seek(0, SeekOrigin.Begin);

                // 画像を読み込む
                using (Image image = Image.FromStream(ms))
                {
                    // 変形後の画像を描画
                    g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    g.DrawImage(image, 0, 0, bmp.Width, bmp.Height);
                }

                ms.Position = 0;

                // 描画された画像を保存
                bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                ms.Seek(0, SeekOrigin.Begin);

                // OnLoad completes the decode before the using block disposes the stream.
                return BitmapFrame.Create(ms, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            }
        }

        /// <summary>
        /// パスタイプに従ってUriを作成します。
        /// </summary>
        /// <param name="source">パス文字列。</param>
        /// <param name="param">コンバータパラメータ。</param>
        /// <returns>作成したUri。</returns>
        private static Uri MakeUri(string source, ImageConverterParameter param)
        {
            // A PackUri source must be an absolute URI string, because a relative string makes new
            // Uri throw.
            if (param.PathType == ImageConverterParameter.ImagePathType.PackUri)
            {
                return new Uri(source);
            }
            else
            {
                // A relative path resolves against the application base directory. A rooted path
                // is kept as given by Path.Combine.
                var cur = AppDomain.CurrentDomain.BaseDirectory;
                return new Uri(Path.Combine(cur, source));
            }
        }
    }
}
