using Microsoft.Win32;
using SyneRia.Core;
using SyneRia.Localization;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;

namespace BrareTra.Win32
{
    /// <summary>
    /// Asks the user for a file path with the common file dialogs. A filter is given as the
    /// translation key of its caption and its extension pattern, e.g. "ProjectFileFilter" and
    /// "*.mz" give "Project file (*.mz)|*.mz".
    /// </summary>
    public static class FileDialogHelper
    {
        /// <summary>
        /// Shows a save dialog when isSave is true, else an open dialog for an existing file. The
        /// owner is the open window whose type is the token (a Type), else the main window.
        /// Cancelling gives Left with the wrongs onCancel makes.
        /// </summary>
        public static Either<WrongCollection, string> SelectFilePath(bool isSave, string filterKey, string extension, string initialPath, object token, Func<WrongCollection> onCancel)
            => SelectFilePath(isSave, new[] { filterKey }, new[] { extension }, initialPath, token, onCancel);

        /// <summary>
        /// The same with several filters; filterKeys and extensions pair up by position.
        /// </summary>
        public static Either<WrongCollection, string> SelectFilePath(bool isSave, IEnumerable<string> filterKeys, IEnumerable<string> extensions, string initialPath, object token, Func<WrongCollection> onCancel)
        {
            FileDialog dialog;
            if (isSave)
            {
                dialog = new SaveFileDialog { OverwritePrompt = true };
            }
            else
            {
                dialog = new OpenFileDialog { CheckFileExists = true };
            }

            return ShowDialog(dialog, filterKeys, extensions, initialPath, token, onCancel);
        }

        /// <summary>
        /// With isOverwrite true and an initial path, that path is returned without asking;
        /// otherwise a save dialog asks, starting from the initial path.
        /// </summary>
        public static Either<WrongCollection, string> GetSavePath(bool isOverwrite, string filterKey, string extension, string initialPath, object token, Func<WrongCollection> onCancel)
        {
            if (isOverwrite && !string.IsNullOrEmpty(initialPath))
            {
                return Either.Right<WrongCollection, string>(initialPath);
            }

            return ShowDialog(new SaveFileDialog { OverwritePrompt = true }, new[] { filterKey }, new[] { extension }, initialPath, token, onCancel);
        }

        private static Either<WrongCollection, string> ShowDialog(FileDialog dialog, IEnumerable<string> filterKeys, IEnumerable<string> extensions, string initialPath, object token, Func<WrongCollection> onCancel)
        {
            dialog.Filter = string.Join("|", filterKeys.Zip(extensions, (key, ext) => $"{Translater.Translate(key) ?? key} ({ext})|{ext}"));

            if (!string.IsNullOrEmpty(initialPath))
            {
                dialog.FileName = Path.GetFileName(initialPath);
                var directory = Path.GetDirectoryName(initialPath);
                if (!string.IsNullOrEmpty(directory))
                {
                    dialog.InitialDirectory = directory;
                }
            }

            var result = dialog.ShowDialog(GetOwner(token));

            return Either.AsEither(result != true, onCancel, () => dialog.FileName);
        }

        private static Window GetOwner(object token)
        {
            var windows = Application.Current.Windows.OfType<Window>();
            return windows.FirstOrDefault(w => w.GetType() == token as Type) ?? Application.Current.MainWindow;
        }
    }
}
