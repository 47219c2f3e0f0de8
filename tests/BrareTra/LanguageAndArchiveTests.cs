namespace Tests.BrareTra
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using System.Text;
    using System.Threading;

    using global::BrareTra.Resource;
    using global::BrareTraService.Extensions;
    using global::BrareTraService.Localization;

    using Xunit;

    [Collection("ModelService")]
    public class LanguageAndArchiveTests
    {
        [Fact]
        public void CompressedFilesOpenAgainInTheirOrder()
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            var log = Path.Combine(dir, "b.log");
            var dump = Path.Combine(dir, "a.dmp");
            File.WriteAllText(log, "log text");
            File.WriteAllText(dump, "dump");
            var zipPath = Path.Combine(dir, "Error.zip");

            zipPath.Compression(log, dump);

            using (var zip = ZipFile.OpenRead(zipPath))
            {
                Assert.Equal(new[] { "b.log", "a.dmp" }, zip.Entries.Select(e => e.Name));
                using (var reader = new StreamReader(zip.Entries[0].Open()))
                {
                    Assert.Equal("log text", reader.ReadToEnd());
                }
            }
        }

        [Fact]
        public void KeysAreTranslatedInTheChosenCultureWithEnglishBehind()
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            var english = Path.Combine(dir, "English_en-US.csv");
            var japanese = Path.Combine(dir, "Japanese_ja-JP.csv");
            File.WriteAllText(english, "Caption_Save,Save\r\nMSG_Error,Error\r\nCaption_Item,{0} of {1}\r\n", new UTF8Encoding(false));
            File.WriteAllText(japanese, "Caption_Save,保存\r\n", new UTF8Encoding(false));
            var errors = 0;
            MultiLanguageManager.Init(new[] { english, japanese }, (m, e) => errors++);
            Func<string, bool, string> translate = (k, s) => MultiLanguageManager.GetString(k, s);
            var previous = Thread.CurrentThread.CurrentUICulture;
            try
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("ja-JP");
                Assert.Equal("保存", TranslateKeyFormter.TranslateArgumentFormat("Caption_Save", false, translate));
                var key = TranslateKeyFormter.ConvertArgumentFormat("Caption_Item".ToTransOption(), "MSG_Error".ToTransOption(), "3");
                Assert.Equal("Error of 3", TranslateKeyFormter.TranslateArgumentFormat(key, false, translate));

                Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
                Assert.Equal("Save", TranslateKeyFormter.TranslateArgumentFormat("Caption_Save", false, translate));
                Assert.Equal(0, errors);
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = previous;
            }
        }
    }
}
