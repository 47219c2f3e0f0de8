namespace Tests.Jobs.Output
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Security.Cryptography;

    using global::BrareTra.Resource;
    using global::ModelService;
    using global::ModelService.Component;
    using global::ModelService.Component.MModel;
    using global::ModelService.Component.Motion;
    using global::ModelService.Component.Tools.SelectionTool;
    using global::SyneRia.Extensions;
    using global::SyneRia.IO;
    using global::Tests.Jobs.Project;
    using global::Tests.Jobs.Selection;
    using global::Views.Tools.ViewModel;

    using Xunit;

    /// <summary>
    /// The tools page (J31, J32): the selection-tool file and the partner gear box add-ons.
    /// </summary>
    [Collection("ModelService")]
    public class ToolsTests
    {
        public ToolsTests()
        {
            ProgramStart.Run();
            Languages.Initialize();
        }

        [Fact]
        public void SelectionToolFileOfACalculatedAxisIsWrittenAndReadBack_AxesNeedWpf()
        {
            // A ball screw axis calculated on the sample catalogues (as in the selection jobs),
            // its passing result chosen in the result list.
            var axis = new SelectionAxis().WithBallScrewMotion();
            Assert.IsType<TrapezoidSection>(axis.Motion.MotionPattern.SectionManager.Sections.Last());
            axis.Calculate();
            axis.Item("XM-K2").Select.Value = true;
            var result = axis.Detail.SelectedItem;

            // SelectionToolFileExportViewModel.ExecuteInner for a group without a common bus, in
            // its steps: its tree holds the project's axes (MAxis), whose step view models need
            // WPF. The checked axis gets its converter and drive with its motor; a servo drive
            // makes the file the data contract of the root.
            var root = SelectionToolHelper.CreateRoot("Line1", "First draft", new[] { new GroupComposition("Group1", new[] { new GroupComposition("Axis1", new GroupComposition[0]) }) });
            var converter = SelectionToolHelper.CreateCommonConverterTag(result);
            var drive = SelectionToolHelper.CreateDriveTag(result);
            drive.AddMotor(SelectionToolHelper.CreateMotorItem(result));
            converter.CommonBusInfo.Add(drive);
            root.SelectionInfo.Add(converter);
            var file = Path.Combine(Path.GetTempPath(), "Line1.mzs");
            try
            {
                Assert.Equal("SV", root.SelectionInfo.First().CommonBusInfo.First().Item.DriveType);
                root.Serialize(file);

                var read = file.Deserialize<SaveDataRoot>();
                Assert.Equal("Line1", read.CommonInfo.PrjName);
                Assert.Equal("First draft", read.CommonInfo.Notes);
                Assert.Equal("Axis1", read.AxisInfo.Single().Children.Single().Name);
                // XD-20_ with its model symbol A in place of the "_"; the series is the part of
                // the series name XD-A that the drive name holds (XD-) with the symbol; the base
                // name is the part before the "_"; the XD drives are 200 V ones.
                var readDrive = read.SelectionInfo.Single().CommonBusInfo.Single();
                Assert.Equal(new[] { "XD-20A", "XD-A", "XD-20", "200" }, new[] { readDrive.Item.DriveFormNm, readDrive.Item.DriveSeriesNm, readDrive.Item.DriveBaseNm, readDrive.Item.PowerSupply });
                var motor = readDrive.MotorInfo.Single();
                Assert.Equal(new[] { "XM-K2", "XM-K" }, new[] { motor.MotorFormNm, motor.MotorSeriesNm });
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void FirstGearBoxImportMakesTheFolderAndTheAddOnIsSeenByTheProgram()
        {
            // An add-on as a partner ships it: the series encrypted like the catalogues, chosen
            // by a Windows path (the import takes the name after the last backslash).
            var vendor = new VendorInfo(901, "TestGearVendor", "Test Gear Co.", "テストギア", "测试齿轮");
            var addOn = Path.Combine(Path.GetTempPath(), "TestGear.mdt");
            WriteEncrypted(new PartnerGearBoxSeries(new PartnerProductInfo(vendor, "TG", "1.0"), ReducerType.PartnerGearBox, new PartnerGearBox[0]), addOn);

            // A machine without the import folder: the part of its path that is missing goes
            // again after the test.
            var folder = Path.GetFullPath(ApplicationInfo.PartnerGearBoxImportPath.Replace('\\', Path.DirectorySeparatorChar)).TrimEnd(Path.DirectorySeparatorChar);
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder);
            }
            var made = folder;
            while (!Directory.Exists(Path.GetDirectoryName(made)))
            {
                made = Path.GetDirectoryName(made);
            }
            try
            {
                var tool = new GearBoxImportToolViewModel();
                Assert.Empty(tool.ImportContents);

                tool.ImportFileMain(addOn.Replace(Path.DirectorySeparatorChar, '\\'));

                Assert.Equal("TestGear.mdt", Assert.Single(tool.ImportContents).FileName);
                Assert.True(File.Exists(Path.Combine(folder, "TestGear.mdt")));
                Assert.Equal("TG", Assert.Single(ApplicationInfo.PartnerGearBoxSeries.Values).PartnerProductInfo.SeriesName);
                Assert.Equal("Test Gear Co.", MultiLanguageManager.GetString("TestGearVendor"));
            }
            finally
            {
                if (Directory.Exists(made))
                {
                    Directory.Delete(made, true);
                }
                ApplicationInfo.RefreshPartnerGearBoxSeries();
                File.Delete(addOn);
            }
        }

        /// <summary>
        /// Writes data as DeserializeWithDecrypt reads it: its DataContract XML, encrypted with the
        /// key library's key in the reader's mode.
        /// </summary>
        private static void WriteEncrypted<T>(T data, string path)
        {
            using (var aes = Aes.Create())
            {
                aes.Mode = CipherMode.CFB;
                aes.Key = CryptHelper.AesKey;
                aes.IV = CryptHelper.AesIV;
                using (var file = File.Create(path))
                using (var crypto = new CryptoStream(file, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    new DataContractSerializer(typeof(T)).WriteObject(crypto, data);
                }
            }
        }
    }
}
