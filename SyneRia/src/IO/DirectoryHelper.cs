/*
 * File-system helpers for creating, emptying, deleting and listing directories and for finding an
 * unused directory name. DeleteDirectory uses GetSubDirectories to reach every nested folder
 * before its recursive delete. ClearDirectory and GetFilesOrEmpty do nothing or return an empty
 * result when the path is missing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SyneRia.Extensions;

namespace SyneRia.IO
{
    public static class DirectoryHelper
    {
        public static DirectoryInfo CreateDirectory(string path)
        {
            // Both branches return a DirectoryInfo for path, so callers need not check whether it
            // exists first.
            if (!Directory.Exists(path))
            {
                return Directory.CreateDirectory(path);
            }
            return new DirectoryInfo(path);
        }

        /// <summary>
        /// ディレクトリ内のファイル・フォルダを削除します。
        /// ※ディレクトリ自体は削除しません
        /// </summary>
        /// <param name="path"></param>
        public static void ClearDirectory(string path)
        {
            if (!Directory.Exists(path))
            {
                return;
            }
            // Subdirectories are deleted first, each together with its contents. A read-only entry
            // makes the delete throw, which is what DeleteDirectory with allowReadOnly avoids.
            Directory.GetDirectories(path).ForEach(a => Directory.Delete(a, true));
            Directory.GetFiles(path).ForEach(a => File.Delete(a));
        }

        public static void DeleteDirectory(string path, bool allowReadOnly)
        {
            if (allowReadOnly)
            {
                // Visits every nested directory and then path itself, so the recursive
                // Directory.Delete below meets no read-only entry.
                foreach (var dir in GetSubDirectories(path).Concat(new[] { path }))
                {
                    //フォルダ内のファイルの属性変更
                    Directory.GetFiles(dir).ForEach(
                        file =>
                        {
                            var f = new FileInfo(file);
                            if (f.Attributes.HasFlag(FileAttributes.ReadOnly))
                            {
                                // XOR runs only when the flag is set, so here it clears ReadOnly
                                // and keeps every other attribute.
                                f.Attributes = f.Attributes ^ FileAttributes.ReadOnly;
                            }
                        });
                    //フォルダの属性変更
                    var d = new DirectoryInfo(dir);
                    if (d.Attributes.HasFlag(FileAttributes.ReadOnly))
                    {
                        d.Attributes = d.Attributes ^ FileAttributes.ReadOnly;
                    }
                }
            }
            Directory.Delete(path, true);
        }

        public static IEnumerable<string> GetFiles(string path, string serchPattern)
        {
            // Searches only the immediate subdirectories of path, so files directly in path or in
            // deeper folders are not returned.
            return new DirectoryInfo(path)
                .GetDirectories()
                .SelectMany(dir => Directory.GetFiles(dir.FullName, serchPattern), (dir, fname) => fname);
        }

        /// <summary>
        /// 指定ディレクトリ以下のディレクトリをすべて返します
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static IEnumerable<string> GetSubDirectories(string path)
        {
            // The top level is read at call time and deeper levels are read lazily while
            // enumerating. Children come before their descendants: a folder holding b and c, with
            // b holding d, gives b, c, d.
            string[] rootDirectories = Directory.GetDirectories(path);
            return rootDirectories
                .Concat(rootDirectories.SelectMany(dir => GetSubDirectories(dir)));
        }

        /// <summary>
        /// 存在しないフォルダ名を取得します。
        /// </summary>
        /// <param name="targetDir"></param>
        /// <returns></returns>
        public static string GetRandomDirectoryName(string targetDir)
        {
            for (var i = 0; i < 100; i++)
            {
                // GetRandomFileName returns an 8.3-style name, and dropping the dot leaves 11
                // characters. The directory is only named here, not created.
                string tempFoldPathName = Path.Combine(targetDir, Path.GetRandomFileName().Replace(".", string.Empty));
                if (!Directory.Exists(tempFoldPathName))
                {
                    return tempFoldPathName;
                }
            }
            throw new IOException("ランダムなフォルダ名を取得できませんでした");
        }

        /// <summary>
        /// 指定したパスに指定した検索パターンに一致するファイルがない場合、空のシーケンスを返します
        /// </summary>
        /// <param name="path">検索を行うディレクトリへのパス</param>
        /// <param name="searchPattern">「 * 」 や 「 ? 」などを含むパターン</param>
        /// <param name="searchOption"></param>
        /// <returns></returns>
        public static IEnumerable<string> GetFilesOrEmpty(string path, string searchPattern, SearchOption searchOption = SearchOption.TopDirectoryOnly)
        {
            if (!Directory.Exists(path))
            {
                return Enumerable.Empty<string>();
            }
            // A missing directory becomes an empty result, and searchOption passes straight to
            // Directory.GetFiles.
            return Directory.GetFiles(path, searchPattern, searchOption);
        }
    }
}
