/*
 * Drives the gearbox add-on import tool. The execute command runs through
 * ImportOperation.OperationBase, asks for an .mdt file, decrypts it to a PartnerGearBoxSeries and
 * copies it into the import folder. A file for a product that is already registered replaces the
 * old file after the user confirms. A new product is refused once five series are registered.
 * ImportContents is updated with each copy or delete, and a string message sent with the
 * GearBoxContent token removes an entry by file name.
 */
using BrareTra.Controls;
using BrareTra.Localization;
using BrareTra.Resource;
using System;
using System.CodeDom;
using System.IO;
using System.Linq;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using ModelService;
using ModelService.Component.MModel;
using ModelService.Component.Project;
using ModelService.Component.Result;
using ModelService.Component.Tools;
using ModelService.Component.Tools.SelectionTool;
using ModelService.Exceptions;
using SyneRia.Extensions;
using BrareTra.UIKit;
using BrareTra.Win32;
using SyneRia.Core;
using SyneRia.IO;
using Views.Project;

namespace Views.Tools.ViewModel
{
    public class GearBoxImportToolViewModel : ViewModelBase, IToolContent
    {
        public GearBoxImportToolViewModel()
        {
            // The lambda is passed rather than its value, so App.IsMultipleMotorizerRunning is
            // read each time ImportOperation invokes it.
            ImportOperation.Initialize(
                () => App.IsMultipleMotorizerRunning);
            ImportContents = new ImportGearBoxContents();
            Messenger.Default.Register<string>(
                this, typeof(GearBoxContent), OnReceiveMessage);
        }

        public ToolType Type => ToolType.ImportTool;
        public string Caption => "GearBoxImportTool";
        public IToolSummary Summary => GearBoxImportToolSummary.Create();
        public string CommandCaption => "Import";
        public RelayCommand ExecuteCommand => new RelayCommand(ImportFile);
        public ImportGearBoxContents ImportContents { get; }

        public bool IsEnabledCommand => true;
        public IAdditionalObject FreeSpace => new EmptyObject();

        private void ImportFile()
        {
            ImportOperation.OperationBase(ImportFileMain);
        }

        private void ImportFileMain()
        {
            var importPathRes = SelectFilePath();
            // A cancelled or failed selection is ignored; only a chosen path goes on to the
            // import.
            importPathRes.Fold(
                fail => { },
                ImportFileMain);
        }

        /// <summary>
        /// Imports the add-on file the user chose into the import folder, which the first import
        /// on a machine creates.
        /// </summary>
        internal void ImportFileMain(string path)
        {
            // Only backslashes split the path, so C:\addons\gear.mdt gives gear.mdt. That name is
            // used for both the copy and the content entry.
            var fileName = path.Split('\\').Last();
            var importData = path.DeserializeWithDecrypt<PartnerGearBoxSeries>();
            DirectoryHelper.CreateDirectory(ApplicationInfo.PartnerGearBoxImportPath);
            // When no registered series is the same product, SingleOrDefault returns a default
            // pair whose Value is null, and the next test relies on that. It throws if more than
            // one series matches.
            var oldfile = ApplicationInfo.PartnerGearBoxSeries.SingleOrDefault(d => d.Value.PartnerProductInfo.IsSameProduct(importData.PartnerProductInfo));
            if (oldfile.Value != null)
            {
                var shouldOverWrite = false;
                // shouldOverWrite is read right after Show returns, so the overwrite happens only
                // if the confirm callback has run by then.
                AlertMessenger.Show(AlertNo.GearBoxFileOverWrite, string.Empty,
                    $"`{importData.PartnerProductInfo.Vendor.Name}`{importData.PartnerProductInfo.SeriesName}`{importData.PartnerProductInfo.DataVersion}`{oldfile.Value.PartnerProductInfo.Vendor.Name}`{oldfile.Value.PartnerProductInfo.SeriesName}`{oldfile.Value.PartnerProductInfo.DataVersion}",
                    _ => { shouldOverWrite = true; }, NoneAction);

                if (shouldOverWrite)
                {
                    // The old file is deleted under its registered key, and the new one is copied
                    // under the chosen file's name, because the two names can differ.
                    File.Delete(ApplicationInfo.PartnerGearBoxImportPath + oldfile.Key);
                    ImportContents.DeleteContent(oldfile.Key);

                    File.Copy(path, ApplicationInfo.PartnerGearBoxImportPath + fileName, true);
                    ImportContents.AddContent(fileName);
                }
            }
            else
            {
                // The limit applies only to new products; replacing an existing product is allowed
                // even when five or more are registered.
                if (ApplicationInfo.PartnerGearBoxSeries.Count >= 5)
                {
                    AlertMessenger.Show(AlertNo.GearBoxAddonLimit, NoneAction);
                }
                else
                {
                    MultiLanguageManager.AddResource(importData.PartnerProductInfo.Vendor.CreateLanguageResource());

                    File.Copy(path, ApplicationInfo.PartnerGearBoxImportPath + fileName, true);
                    ImportContents.AddContent(fileName);
                }
            }
        }

        private static Either<Wrong, string> SelectFilePath()
        {
            var filePath = FileDialogHelper.SelectFilePath(false, "GearBoxAddonFile", "*.mdt",
                                                           String.Empty, typeof(Views.MainFrame.View.MainFrameView),
                                                           () => new WrongCollection(new Wrong(new AlertException(default(AlertNo)))));

            // A cancelled dialog yields a WrongCollection, which is reduced to its first Wrong, or
            // to an empty Wrong when it holds none.
            return filePath.BindTrans(wrongs => wrongs.HasWrong ? wrongs.ElementAt(0) : new Wrong());
        }

        private static void NoneAction(string _)
        {
        }

        private void OnReceiveMessage( string fileName )
        {
            ImportContents.DeleteContent(fileName);
        }
    }
}
