/*
 * Reads a whole text file into a string and wraps the outcome in an Either, so expected file
 * failures become a Left carrying a Wrong instead of an exception. CreateElementFromFile chains a
 * dialog result, GetFileContent and a caller-supplied creator through SelectMany. Every read opens
 * through ReadOnlyStream.
 */
using System;
using System.IO;
using SyneRia.Core;

namespace SyneRia.IO
{
    public static class FileExtensions
    {
        /// <summary>
        /// Chains reading and building: a Left from the dialog, the read or the creator stops the
        /// chain and is returned.
        /// </summary>
        public static Either<Wrong, TR> CreateElementFromFile<TR>(Either<Wrong, string> fileOpenDialog, System.Text.Encoding encode,
            Func<string, Either<Wrong, TR>> creator)
        {
            // The file is read only when the dialog result is a Right, and the creator receives
            // the file's content, not its path.
            return fileOpenDialog
                .SelectMany(
                    filename => GetFileContent(filename, encode),
                    (filename, fileContent) => new { filename, fileContent })
                .SelectMany(a => creator(a.fileContent), (a, element) => element);
        }
        /// <summary>
        /// ファイルを読み込み文字列で返します。
        /// 正常に動作した場合はRightを、例外的な軸に当たってしまった場合にはLeftを返します
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="encode"></param>
        /// <returns></returns>
        public static Either<Wrong, string> GetFileContent(this string fileName, System.Text.Encoding encode)
        {
            try
            {
                // FileMode.Open makes a missing file throw FileNotFoundException, which the catch
                // below turns into a Left.
                using (var fs = fileName.ReadOnlyStream())
                using (var sr = new StreamReader(fs, encode))
                {
                    // ReadToEnd loads the entire file, so a very large file can raise
                    // OutOfMemoryException, which is also returned as a Left.
                    return Either<Wrong>.Right(sr.ReadToEnd());
                }
            }
            catch (Exception e)
            {
                //FileNotFoundException…指定されたテキスト ファイルが見つからない場合にスローされる例外
                //DirectoryNotFoundException…ファイルやディレクトリの一部が見つからない場合にスローされる例外
                //NotSupportedException…呼び出し先のメソッドはサポートされていません
                //OutOfMemoryException…メモリが不足しているためにメソッドを実行できない場合にスローされる例外
                if (e is FileNotFoundException
                    || e is DirectoryNotFoundException
                    || e is NotSupportedException
                    || e is OutOfMemoryException
                    || e is IOException)
                {
                    return Either<string>.Left(new Wrong(e, MessageCode.WARN));

                }

                // Rethrowing with a bare throw keeps the original stack trace; other exceptions,
                // such as UnauthorizedAccessException, reach the caller.
                throw;
            }
        }

        /// <summary>
        /// パスを指定してFileStreamオブジェクトを読み取り専用として取得する
        /// Readerに渡せば読み取り専用のままで扱いやすい
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static FileStream ReadOnlyStream(this string path)
        {
            // FileShare.ReadWrite lets the open succeed while another process holds the file for
            // writing.
            return new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        }
    }
}
