/*
 * Loads the program's product catalogs and settings from files under the application folder,
 * builds them into in-memory collections on first access, and keeps them in static fields for
 * later calls. Built-in encrypted .mdt data sheets are merged with user data sheets found under
 * the CustomDataSheet folder. User files are capped in count and size, and any that duplicate a
 * built-in product are dropped, with alerts queued on the UI dispatcher. Inverter motor and drive
 * collections are not read as such but assembled by joining several master tables, and the
 * per-mechanism query methods then filter these merged collections and sort them by priority.
 * Initialize must supply the two condition-group delegates before either initial condition-group
 * getter is called.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using SyneRia.IO;
using SyneRia.Extensions;
using SyneRia.Globalization;
using ModelService.Component.InputSupport;
using ModelService.Component.MModel;
using ModelService.Component.MotorDriveSelection;
using ModelService.Component.Mechanism;
using ModelService.Component.Menu;
using ModelService.Component.Motion;
using ModelService.Component.Project;
using ModelService.Component.Result;
using ModelService.Component.SecretFunction;
using ModelService.Component.Transmission;
using BrareTra.UIKit;
using BrareTraService.Chart;

namespace ModelService
{
    public static class ApplicationInfo
    {
        /// <summary>
        /// Built-in load mechanism definitions, one folder per mechanism. LoadMechanismNames
        /// derives names from these paths in this order, so each file name without .xml is a
        /// mechanism name, e.g. BallScrew.
        /// </summary>
        private static readonly string[] LoadMechanismFileList =
        {
            ProfilePath + "LoadMechanism\\BallScrew\\BallScrew.xml",
            ProfilePath + "LoadMechanism\\Cart\\Cart.xml",
            ProfilePath + "LoadMechanism\\Conveyor\\Conveyor.xml",
            ProfilePath + "LoadMechanism\\Crank\\Crank.xml",
            ProfilePath + "LoadMechanism\\ElevatorHoist\\ElevatorHoist.xml",
            ProfilePath + "LoadMechanism\\Fan\\Fan.xml",
            ProfilePath + "LoadMechanism\\GenericLinear\\GenericLinear.xml",
            ProfilePath + "LoadMechanism\\GenericRotary\\GenericRotary.xml",
            ProfilePath + "LoadMechanism\\LinearServo\\LinearServo.xml",
            ProfilePath + "LoadMechanism\\Pump\\Pump.xml",
            ProfilePath + "LoadMechanism\\RackAndPinion\\RackAndPinion.xml",
            ProfilePath + "LoadMechanism\\RollFeed\\RollFeed.xml",
            ProfilePath + "LoadMechanism\\RotaryTable\\RotaryTable.xml",
            ProfilePath + "LoadMechanism\\WinderUnwinder\\WinderUnwinder.xml"
        };

        /// <summary>
        /// Built-in transmission definitions. GetTransmisssionData finds an entry by a substring of
        /// its file name with Single, so each name passed must match exactly one of these five;
        /// TransmissionNamesWithoutMotorData drops the one whose name contains "Motor".
        /// </summary>
        private static readonly string[] TransminssionFileList =
        {
            ProfilePath + "TransmissionMechanism\\Coupling\\Coupling.xml",
            ProfilePath + "TransmissionMechanism\\GearBox\\GearBox.xml",
            ProfilePath + "TransmissionMechanism\\Motor\\Motor.xml",
            ProfilePath + "TransmissionMechanism\\Pulley\\Pulley.xml",
            ProfilePath + "TransmissionMechanism\\Sprocket\\Sprocket.xml"
        };

        /// <summary>
        /// Built-in inertia shapes. Order matters for GetInertiaData, which takes the first file
        /// whose name contains the requested type; Inertias re-sorts by each shape's OrderNumber
        /// instead.
        /// </summary>
        private static readonly string[] InputSupportFileList =
        {
            ProfilePath + "InputSupport\\Disk\\Disk.xml",
            ProfilePath + "InputSupport\\Generic\\Generic.xml",
            ProfilePath + "InputSupport\\HollowCylinder\\HollowCylinder.xml",
            ProfilePath + "InputSupport\\Rectangular\\Rectangular.xml",
            ProfilePath + "InputSupport\\SolidCylinder\\SolidCylinder.xml",
            ProfilePath + "InputSupport\\Sphere\\Sphere.xml",
            ProfilePath + "InputSupport\\TruncatedCone\\TruncatedCone.xml"
        };

        /// <summary>
        /// Built-in servo motor data sheets. SvMotorCollection deserializes each file into exactly
        /// one MotorSeriesCollection, so every path here yields one entry before custom sheets are
        /// added.
        /// </summary>
        private static readonly string[] SvMotorCollectionFileList =
        {
            ProfilePath + "ModelInfomation\\Sv\\Motor\\HFKN.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Motor\\HGAK.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Motor\\HGJR.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Motor\\HGKNJ.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Motor\\HGKNSJ.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Motor\\HGKR.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Motor\\HGMR.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Motor\\HGRR.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Motor\\HGSNJ.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Motor\\HGSNSJ.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Motor\\HGSR.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Motor\\HGUR.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Motor\\HJFS.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Motor\\HJKS.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Motor\\HKFN.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Motor\\HKJT.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Motor\\HKKN.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Motor\\HKKT.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Motor\\HKMT.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Motor\\HKST.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Motor\\HKRT.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Motor\\HKSN.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Motor\\LSM1-KG.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Motor\\LSM1-SG.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Motor\\LMF.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Motor\\LMH4M.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Motor\\LMH3.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Motor\\LMAJ.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Motor\\LMAU.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Motor\\LMK2.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Motor\\LMU2.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Motor\\TMRFM.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Motor\\TMRG2M.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Motor\\TMRU2M.mdt"
        };

        /// <summary>
        /// Built-in servo amplifier data sheets. AmpCollection reads each file as one AmpProduct,
        /// one entry per file, like the motor list.
        /// </summary>
        private static readonly string[] AmpCollectionFileList =
        {
            ProfilePath + "ModelInfomation\\Sv\\Drv\\MRJ4A.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Drv\\MRJ4B.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Drv\\MRJ4DUA.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Drv\\MRJ4DUB.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Drv\\MRJ4GF.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Drv\\MRJ4TM.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Drv\\MRJ4W2B.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Drv\\MRJ4W3B.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Drv\\MRJ5A.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Drv\\MRJ5B.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Drv\\MRJ5G.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Drv\\MRJ5GN1.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Drv\\MRJ5W2B.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Drv\\MRJ5W2G.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Drv\\MRJ5W2GN1.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Drv\\MRJ5W3B.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Drv\\MRJ5W3G.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Drv\\MRJ5W3GN1.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Drv\\MRJ5D1G.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Drv\\MRJ5D1GN1.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Drv\\MRJ5D2G.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Drv\\MRJ5D2GN1.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Drv\\MRJ5D3G.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Drv\\MRJ5D3GN1.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Drv\\MRJEA.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Drv\\MRJEAS.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Drv\\MRJEB.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Drv\\MRJEBF.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Drv\\MRJEC.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Drv\\MRJETG.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Drv\\MRJETGN1.mdt",
            ProfilePath + "ModelInfomation\\Sv\\Drv\\MRJNA.mdt"
        };

        /// <summary>
        /// Built-in regenerative option sheets. Unlike the motor and amplifier lists, each file
        /// holds an array of series, and RegenerativeOptionSeries flattens them into one sequence.
        /// </summary>
        private static readonly string[] RegenerativeOptionSeriesFileList =
        {
            ProfilePath + "ModelInfomation\\Sv\\RegenerativeOption\\InternalBrake.mdt",
            ProfilePath + "ModelInfomation\\Sv\\RegenerativeOption\\MRRB.mdt",
            ProfilePath + "ModelInfomation\\Sv\\RegenerativeOption\\FRBU2_FRBR.mdt",
            ProfilePath + "ModelInfomation\\Sv\\RegenerativeOption\\FRBU2_MTBR5.mdt"
        };

        /// <summary>
        /// Single built-in common converter sheet, read as an array of series and flattened by
        /// CommonConverterCollection.
        /// </summary>
        private static readonly string[] CommonConverterSeriesFileList =
        {
            ProfilePath + "ModelInfomation\\CommonConverter\\MRCV.mdt"
        };

        /// <summary>
        /// Single built-in simple converter sheet, handled by SimpleConverterCollection in the same
        /// way as the common converter sheet.
        /// </summary>
        private static readonly string[] SimpleConverterSeriesFileList =
        {
            ProfilePath + "ModelInfomation\\SimpleConverter\\MRCM.mdt"
        };

        /// <summary>
        /// Motor selection condition files, one per load mechanism, listed in the same mechanism
        /// order as LoadMechanismFileList.
        /// </summary>
        private static readonly string[] MotorSelectionFileList =
        {
            ProfilePath + "MotorSelection\\Conditions\\Conditions_BallScrew.xml",
            ProfilePath + "MotorSelection\\Conditions\\Conditions_Cart.xml",
            ProfilePath + "MotorSelection\\Conditions\\Conditions_Conveyor.xml",
            ProfilePath + "MotorSelection\\Conditions\\Conditions_Crank.xml",
            ProfilePath + "MotorSelection\\Conditions\\Conditions_ElevatorHoist.xml",
            ProfilePath + "MotorSelection\\Conditions\\Conditions_Fan.xml",
            ProfilePath + "MotorSelection\\Conditions\\Conditions_GenericLinear.xml",
            ProfilePath + "MotorSelection\\Conditions\\Conditions_GenericRotary.xml",
            ProfilePath + "MotorSelection\\Conditions\\Conditions_LinearServo.xml",
            ProfilePath + "MotorSelection\\Conditions\\Conditions_Pump.xml",
            ProfilePath + "MotorSelection\\Conditions\\Conditions_RackAndPinion.xml",
            ProfilePath + "MotorSelection\\Conditions\\Conditions_RollFeed.xml",
            ProfilePath + "MotorSelection\\Conditions\\Conditions_RotaryTable.xml",
            ProfilePath + "MotorSelection\\Conditions\\Conditions_WinderUnwinder.xml"
        };

        /// <summary>
        /// Drive selection condition files, one per load mechanism, in that same mechanism order.
        /// </summary>
        private static readonly string[] DriveSelectionFileList =
        {
            ProfilePath + "DriveSelection\\Conditions\\Conditions_BallScrew.xml",
            ProfilePath + "DriveSelection\\Conditions\\Conditions_Cart.xml",
            ProfilePath + "DriveSelection\\Conditions\\Conditions_Conveyor.xml",
            ProfilePath + "MotorSelection\\Conditions\\Conditions_Crank.xml",
            ProfilePath + "DriveSelection\\Conditions\\Conditions_ElevatorHoist.xml",
            ProfilePath + "DriveSelection\\Conditions\\Conditions_Fan.xml",
            ProfilePath + "DriveSelection\\Conditions\\Conditions_GenericLinear.xml",
            ProfilePath + "DriveSelection\\Conditions\\Conditions_GenericRotary.xml",
            ProfilePath + "DriveSelection\\Conditions\\Conditions_LinearServo.xml",
            ProfilePath + "DriveSelection\\Conditions\\Conditions_Pump.xml",
            ProfilePath + "DriveSelection\\Conditions\\Conditions_RackAndPinion.xml",
            ProfilePath + "DriveSelection\\Conditions\\Conditions_RollFeed.xml",
            ProfilePath + "DriveSelection\\Conditions\\Conditions_RotaryTable.xml",
            ProfilePath + "DriveSelection\\Conditions\\Conditions_WinderUnwinder.xml"
        };

        /// <summary>
        /// Lazy caches behind the like-named properties: each stays null until its property is
        /// first read, then holds the built object for the rest of the process. Only
        /// _partnerGearBoxSeries can be cleared, through RefreshPartnerGearBoxSeries; the others
        /// are never reset in this class, so later changes to the files on disk are not picked up
        /// after the first read.
        /// </summary>
        private static IEnumerable<string> _customDataSheetFileList;
        private static Dictionary<string, PartnerGearBoxSeries> _partnerGearBoxSeries;
        private static IEnumerable<CommonConverterSeries> _convCollection;
        private static IEnumerable<SimpleConverterSeries> _simpleConverterCollection;
        private static IEnumerable<MultifunctionConverterSeriesInfo> _multifunctionConverterCollection;
        private static IEnumerable<ElectronicThermalCoefficient> _electronicThermalCoefficient;
        private static IEnumerable<MotorSeriesCollection> _svMotorCollection;
        private static IEnumerable<string> _customServoMotorList;
        private static IEnumerable<InvMotorSeriesCollection> _invMotorCollection;
        private static IEnumerable<AmpProduct> _ampCollection;
        private static IEnumerable<string> _customAmpList;
        private static IEnumerable<InvDriveSeriesCollection> _invDriveCollection;
        private static IEnumerable<RegenerativeOptionSeries> _regenerativeOptionSeries;
        private static InvSeriesInfo _invSeriesInfo;
        private static InvMasterInfo _invMasterInfo;
        private static InvMotorMasterInfo _invMotorMasterInfo;
        private static MotorSeriesInfo _motorSeriesInfo;
        private static MotorSeriesDetailInfo _motorSeriesDetailInfo;
        private static MotorMasterInfo _motorMasterInfo;
        private static MotorMassGearInfo _motorMassGearInfo;
        private static TrqTypeMasterInfo _trqTypeMasterInfo;
        private static TrqCoefInfo _trqCoefInfo;
        private static ShortTimeTrqCoefMasterInfo _shortTimeTrqCoefMasterInfo;
        private static RegeneTrqCoefInfo _regeneTrqCoefInfo;
        private static PermPowerMasterInfo _permPowerMasterInfo;
        private static MotorCurrentFeatureInfo _motorCurrentFeatureInfo;
        private static SupportControlCombiInfo _supportControlCombiInfo;
        private static DcReactorInfo _dcReactorInfo;
        private static ConverterUnitInfo _converterUnitInfo;
        private static MotorCoolCoefIdInfo _motorCoolCoefIDInfo;
        private static MotorCoolCoefInfo _motorCoolCoefInfo;
        private static ElectThrmFeatureInfo _electThrmFeatureInfo;
        /// <summary>
        /// Unlike the .mdt-backed caches above, this cache and those below it are filled from plain
        /// XML through Deserialize rather than DeserializeWithDecrypt.
        /// </summary>
        private static LoadMechanismDependentInfos _loadMechanismDependentInfos;
        private static IEnumerable<InertiaAbs> _inertias;
        private static RegenerativeOptionSeriesList _regenerativeOptionSeriesList;
        private static ResultListInfo _resultListInfo;
        private static ResultListInfo _groupResultListInfo;
        private static WaveDisplaySettings _multiAxisChartCondition;
        private static IDictionary<MechanismType, IEnumerable<HeadlineDefinition>> _headlineDefinisions;
        private static IDictionary<MechanismType, IEnumerable<string>> _symbolOrderDefinisions;
        private static InitialSectionsForEachUnit _initialSectionsForEachUnit;
        private static FAWebsiteURL _fAWebsiteURL;

        /// <summary>
        /// Byte limit for a custom data sheet's feature image, 1048576 = 1024 × 1024. An image over
        /// it raises the ImageFileSizeIsHugeInCustomFile alert, but the sheet itself stays in its
        /// collection.
        /// </summary>
        private static readonly long MaxImageSize = 1048576;

        /// <summary>
        /// Substring that marks a transmission entry as motor data; any file name containing it is
        /// left out of TransmissionNamesWithoutMotorData.
        /// </summary>
        private static readonly string Motor = "Motor";
        /// <summary>
        /// Gets the name of the product.
        /// </summary>
        /// <value>The name of the product.</value>
        public static string ProductName
        {
            get
            {
                return "Motorizer";
            }
        }

        /// <summary>
        /// Gets the model information path.
        /// </summary>
        /// <value>The model information path.</value>
        public static string ProfilePath
        {
            get
            {
                // Root for every built-in list above. The lists are built by plain concatenation,
                // so their entries are relative to this folder and rely on the trailing backslash
                // here. The value is recomputed on each read.
                return AppDomain.CurrentDomain.BaseDirectory + @"System\";
            }
        }

        /// <summary>
        /// Folder for user-supplied data sheets next to the executable. All custom .mdt scanning in
        /// this class starts from its ModelInfomation subfolder.
        /// </summary>
        public static string CustomDataSheetPath
        {
            get
            {
                return AppDomain.CurrentDomain.BaseDirectory + @"CustomDataSheet\";
            }
        }

        /// <summary>
        /// Gets the program data path.
        /// </summary>
        /// <value>The program data path.</value>
        public static string ProgramDataPath
        {
            get
            {
                // Machine-wide folder made of CommonApplicationData plus a set product subfolder;
                // in this class it serves only as the base of PartnerGearBoxImportPath.
                return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\MELSOFT\Motorizer\";
            }
        }

        /// <summary>
        /// Folder scanned, top level only, for partner gearbox .mdt files by
        /// PartnerGearBoxSeriesPath.
        /// </summary>
        public static string PartnerGearBoxImportPath
        {
            get
            {
                return ProgramDataPath + @"SV\GearBox\";
            }
        }

        /// <summary>
        /// Config folder under the application base directory, recomputed on each read.
        /// </summary>
        public static string ConfigDir
        {
            get
            {
                return AppDomain.CurrentDomain.BaseDirectory + @"Config\";
            }
        }

        /// <summary>
        /// Dispatcher that receives the alerts queued in this class. When a WPF Application exists,
        /// its UI dispatcher is used; otherwise Dispatcher.CurrentDispatcher supplies the
        /// dispatcher of the calling thread, so the alert is queued there instead.
        /// </summary>
        private static System.Windows.Threading.Dispatcher Dispatcher
        {
            get
            {
                return Application.Current == null ? System.Windows.Threading.Dispatcher.CurrentDispatcher : Application.Current.Dispatcher;
            }
        }

        /// <summary>
        /// List of custom .mdt paths that passed the count and size limits, computed once. Each
        /// collection getter keeps only the files from its own folder that appear in this list, so
        /// a file rejected here is ignored everywhere.
        /// </summary>
        private static IEnumerable<string> CustomDataSheetFileList
        {
            get
            {
                if (_customDataSheetFileList == null)
                {
                    _customDataSheetFileList = GetCustomDataSheetFileList();
                }

                return _customDataSheetFileList;
            }
        }

        /// <summary>
        /// Scans CustomDataSheet\ModelInfomation and all its subfolders for .mdt files and applies
        /// two limits in order. More than 100 files rejects all of them; otherwise only files over
        /// 1048576 bytes are dropped. Both cases queue an alert and return normally rather than
        /// throwing.
        /// </summary>
        private static IEnumerable<string> GetCustomDataSheetFileList()
        {
            // AllDirectories means files in any nested folder count toward the 100-file limit,
            // even those in folders that no collection getter reads.
            IEnumerable<string> fileList
                = DirectoryHelper.GetFilesOrEmpty(
                    CustomDataSheetPath + @"ModelInfomation",
                    "*.mdt",
                    SearchOption.AllDirectories);
            // Count check comes first. With 101 files nothing is loaded, even if every file is
            // small; with exactly 100, processing moves on to the size check.
            if (fileList.Count() > 100)
            {
                // BeginInvoke at Loaded priority posts the alert and returns at once. Loading
                // continues, and the dispatcher shows the message later rather than from inside
                // this getter.
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded,
                    (Action)(() => AlertMessenger.Show(
                        (int)AlertMessageCode.Custom_File_Count_Greater_Than_100, _ => { })));
                return Enumerable.Empty<string>();
            }

            // Size check. A 1048577-byte file triggers the alert and is filtered out below, while
            // a file of exactly 1048576 bytes is kept because the filter uses <=.
            if (fileList.Any(fn => new FileInfo(fn).Length > (long)1048576))
            {
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded,
                    (Action)(() => AlertMessenger.Show(
                        (int)AlertMessageCode.Custom_File_Size_Greater_Than_1MB, _ => { })));
                // Only the oversized files are removed; every other file in the scan still counts
                // as a valid custom sheet.
                return fileList.Where(fn => new FileInfo(fn).Length <= (long)1048576);
            }

            return fileList;
        }

        /// <summary>
        /// Lists the .mdt files in the partner gearbox import folder, without subfolders. The list
        /// is not cached, so each read rescans the folder.
        /// </summary>
        private static IEnumerable<string> PartnerGearBoxSeriesPath
        {
            get
            {
                return DirectoryHelper.GetFilesOrEmpty(
                    PartnerGearBoxImportPath,
                    "*.mdt",
                    SearchOption.TopDirectoryOnly);
            }
        }

        /// <summary>
        /// Reading this loads and caches PartnerGearBoxSeries if that has not happened yet. It is
        /// true when at least one partner file deserialized successfully.
        /// </summary>
        public static bool HasPartnerGearBoxSeries
        {
            get
            {
                return PartnerGearBoxSeries.Any();
            }
        }

        /// <summary>
        /// Builds a map from file name to partner gearbox series. Each file is decrypted with a
        /// fallback to null, and files that fail are skipped. The rest are sorted by vendor ID and
        /// then series name, and only the first five are kept: with seven readable files, the two
        /// that sort last are left out. The result is cached until RefreshPartnerGearBoxSeries
        /// clears it.
        /// </summary>
        public static Dictionary<string, PartnerGearBoxSeries> PartnerGearBoxSeries
        {
            get
            {
                return _partnerGearBoxSeries ?? (
                    _partnerGearBoxSeries
                    = (from obj
                       in from path in PartnerGearBoxSeriesPath
                          select new
                          {
                              // The key is the last backslash-separated segment, that is, the file
                              // name with its extension. All files come from one folder, so the
                              // keys cannot repeat when ToDictionary builds the map.
                              Path = path.Split('\\').Last(),
                              Data = path.DeserializeWithDecryptSafety(() => (PartnerGearBoxSeries)null)
                          }
                       where obj.Data != null
                       orderby obj.Data.PartnerProductInfo.Vendor.ID, obj.Data.PartnerProductInfo.SeriesName
                       select obj).Take(5).ToDictionary(
                        obj => obj.Path,
                        obj => obj.Data));
            }
        }

        /// <summary>
        /// Clears only the partner gearbox cache. The next read of PartnerGearBoxSeries or
        /// HasPartnerGearBoxSeries rescans the import folder, while every other cache keeps its
        /// contents.
        /// </summary>
        public static void RefreshPartnerGearBoxSeries()
        {
            _partnerGearBoxSeries = null;
        }

        /// <summary>
        /// Stores the callbacks that produce the starting condition groups for a mechanism name.
        /// This must run before GetInitialMotorConditionGroupList or
        /// GetInitialDriveConditionGroupList, because those methods invoke the delegates directly;
        /// calling them earlier invokes a null delegate and throws NullReferenceException. A second
        /// call replaces both delegates.
        /// </summary>
        public static void Initialize(
            Func<string, ConditionGroupList> motorCondition,
            Func<string, ConditionGroupList> driveCondition)
        {
            InitialMotorConditionGetter = motorCondition;
            InitialDriveConditionGetter = driveCondition;
        }

        /// <summary>
        /// Merges built-in and custom common converter series on first read. Built-in files use
        /// DeserializeWithDecrypt with no fallback. Custom files use the Safety variant, and its
        /// null results are discarded, so an unreadable custom sheet is skipped.
        /// </summary>
        public static IEnumerable<CommonConverterSeries> CommonConverterCollection
        {
            get
            {
                if (_convCollection == null)
                {
                    // Each built-in file holds an array, so SelectMany flattens the files into one
                    // sequence of series. The query is only defined here and runs at ToArray
                    // below.
                    var convCollection
                        = CommonConverterSeriesFileList
                            .AsParallel()
                            .SelectMany(fn => fn.DeserializeWithDecrypt<CommonConverterSeries[]>());
                    // A custom candidate must sit at the top of ModelInfomation\CommonConverter
                    // and also appear in the global list that passed the limits; a file nested
                    // deeper counts toward the limits but is never read here.
                    var customConvCollection
                        = DirectoryHelper.GetFilesOrEmpty(
                            CustomDataSheetPath + @"ModelInfomation\CommonConverter",
                            "*.mdt",
                            SearchOption.TopDirectoryOnly)
                            .Where(fn => CustomDataSheetFileList.Contains(fn))
                            .AsParallel()
                            .Select(fn => fn.DeserializeWithDecryptSafety(() => (CommonConverterSeries[])null))
                            .Where(rsl => rsl != null)
                            .SelectMany(rsl => rsl);
                    // Materialized here, so the cache holds an array and the built-in files are
                    // read only once.
                    _convCollection = convCollection.Concat(customConvCollection).ToArray();
                    // Duplicate removal runs only when at least one custom series was read. With
                    // no custom sheets, the built-in set is cached as it is and no duplicate alert
                    // can appear.
                    if (customConvCollection.Any())
                    {
                        _convCollection = _convCollection.RemoveDuplicates().ToArray();
                    }
                }

                return _convCollection;
            }
        }

        /// <summary>
        /// Drops the custom entries that PeripheralHelper.IsDuplicate reports as clashing with the
        /// collection. Built-in items are never candidates because the filter requires
        /// IsCustomDataSheet. When anything is dropped, a single alert is queued for all of them,
        /// not one per duplicate.
        /// </summary>
        private static IEnumerable<CommonConverterSeries> RemoveDuplicates(this IEnumerable<CommonConverterSeries> convCollection)
        {
            var duplicates
                = from rs in convCollection
                  where rs.IsCustomDataSheet && PeripheralHelper.IsDuplicate(convCollection, rs)
                  select rs;
            if (duplicates.Any())
            {
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded,
                    (Action)(() => AlertMessenger.Show(
                        (int)AlertMessageCode.File_Same_As_Software, _ => { })));
                return convCollection.Where(rs => !duplicates.Contains(rs));
            }

            return convCollection;
        }

        /// <summary>
        /// Same merge as CommonConverterCollection, but it reads the SimpleConverter folders and
        /// uses the SimpleConverterSeries overload of RemoveDuplicates.
        /// </summary>
        public static IEnumerable<SimpleConverterSeries> SimpleConverterCollection
        {
            get
            {
                if (_simpleConverterCollection == null)
                {
                    var simpleConverterCollection
                        = SimpleConverterSeriesFileList
                            .AsParallel()
                            .SelectMany(fn => fn.DeserializeWithDecrypt<SimpleConverterSeries[]>());
                    var customSimpleConverterCollection
                        = DirectoryHelper.GetFilesOrEmpty(
                            CustomDataSheetPath + @"ModelInfomation\SimpleConverter",
                            "*.mdt",
                            SearchOption.TopDirectoryOnly)
                            .Where(fn => CustomDataSheetFileList.Contains(fn))
                            .AsParallel()
                            .Select(fn => fn.DeserializeWithDecryptSafety(() => (SimpleConverterSeries[])null))
                            .Where(rsl => rsl != null)
                            .SelectMany(rsl => rsl);
                    _simpleConverterCollection = simpleConverterCollection.Concat(customSimpleConverterCollection).ToArray();
                    if (customSimpleConverterCollection.Any())
                    {
                        _simpleConverterCollection = _simpleConverterCollection.RemoveDuplicates().ToArray();
                    }
                }

                return _simpleConverterCollection;
            }
        }

        /// <summary>
        /// Same rule as the common converter overload: only custom entries can be removed, and one
        /// File_Same_As_Software alert covers all of them.
        /// </summary>
        private static IEnumerable<SimpleConverterSeries> RemoveDuplicates(this IEnumerable<SimpleConverterSeries> simpleConverterCollection)
        {
            var duplicates
                = from rs in simpleConverterCollection
                  where rs.IsCustomDataSheet && PeripheralHelper.IsDuplicate(simpleConverterCollection, rs)
                  select rs;
            if (duplicates.Any())
            {
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded,
                    (Action)(() => AlertMessenger.Show(
                        (int)AlertMessageCode.File_Same_As_Software, _ => { })));
                return simpleConverterCollection.Where(rs => !duplicates.Contains(rs));
            }

            return simpleConverterCollection;
        }

        /// <summary>
        /// Read from a single built-in file that has no custom counterpart, so neither the limits
        /// nor duplicate handling apply; ToArray materializes the result before it is cached.
        /// </summary>
        public static IEnumerable<MultifunctionConverterSeriesInfo> MultifunctionConverterCollection
        {
            get
            {
                if (_multifunctionConverterCollection == null)
                {
                    _multifunctionConverterCollection =
                        (ProfilePath + @"ModelInfomation\Peripheral\MultifunctionConverter.mdt")
                        .DeserializeWithDecrypt<IEnumerable<MultifunctionConverterSeriesInfo>>().ToArray();
                }

                return _multifunctionConverterCollection;
            }
        }

        /// <summary>
        /// Like MultifunctionConverterCollection: one built-in peripheral file, no custom sheets,
        /// cached as an array.
        /// </summary>
        public static IEnumerable<ElectronicThermalCoefficient> ElectronicThermalCoefficient
        {
            get
            {
                if (_electronicThermalCoefficient == null)
                {
                    _electronicThermalCoefficient =
                        (ProfilePath + @"ModelInfomation\Peripheral\ElectronicThermalCoefficient.mdt")
                        .DeserializeWithDecrypt<IEnumerable<ElectronicThermalCoefficient>>().ToArray();
                }

                return _electronicThermalCoefficient;
            }
        }

        /// <summary>
        /// Merges one MotorSeriesCollection per built-in file with custom motor sheets from
        /// CustomDataSheet\ModelInfomation\Sv\Motor. Custom sheets that fail to decrypt are
        /// dropped, and duplicates of built-in series are removed with an alert. After that, any
        /// remaining custom sheet whose feature image exceeds MaxImageSize raises a second alert.
        /// </summary>
        public static IEnumerable<MotorSeriesCollection> SvMotorCollection
        {
            get
            {
                if (_svMotorCollection == null)
                {
                    var svMotorCollection
                        = SvMotorCollectionFileList
                            .AsParallel()
                            .Select(fn => fn.DeserializeWithDecrypt<MotorSeriesCollection>());
                    var customSvMotorCollection
                        = DirectoryHelper.GetFilesOrEmpty(
                            CustomDataSheetPath + @"ModelInfomation\Sv\Motor",
                            "*.mdt",
                            SearchOption.TopDirectoryOnly)
                            .Where(fn => CustomDataSheetFileList.Contains(fn))
                            .AsParallel()
                            .Select(fn => fn.DeserializeWithDecryptSafety(() => (MotorSeriesCollection)null))
                            .Where(mc => mc != null);
                    _svMotorCollection = svMotorCollection.Concat(customSvMotorCollection).ToArray();
                    if (customSvMotorCollection.Any())
                    {
                        _svMotorCollection = _svMotorCollection.RemoveDuplicates().ToArray();
                        // The image check runs after duplicate removal, so a duplicate sheet with
                        // a large image raises only the duplicate alert. Image paths are resolved
                        // against the application base directory. A missing image is not reported,
                        // and an oversized one only triggers the alert; the series stays in the
                        // collection.
                        if(_svMotorCollection
                            .Where(mc => mc.IsCustomDataSheet)
                            .Any(mc =>
                            {
                                var fi = new FileInfo(AppDomain.CurrentDomain.BaseDirectory + mc.Feature.ImagePath);
                                return fi.Exists && fi.Length > MaxImageSize;
                            }))
                        {
                            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded,
                                (Action)(() => AlertMessenger.Show(
                                    (int)AlertMessageCode.ImageFileSizeIsHugeInCustomFile, _ => { })));
                        }
                    }
                }

                return _svMotorCollection;
            }
        }

        /// <summary>
        /// Paths of custom servo motor files that passed the global limits.
        /// GetInitialMotorConditionGroupList uses this list only to test whether any exist before
        /// it looks at SvMotorCollection.
        /// </summary>
        private static IEnumerable<string> CustomServoMotorList
        {
            get
            {
                if (_customServoMotorList == null)
                {
                    _customServoMotorList =
                        DirectoryHelper.GetFilesOrEmpty(
                            CustomDataSheetPath + @"ModelInfomation\Sv\Motor",
                            "*.mdt",
                            SearchOption.TopDirectoryOnly)
                            .Where(fn => CustomDataSheetFileList.Contains(fn));
                }

                return _customServoMotorList;
            }
        }

        /// <summary>
        /// Uses MotorInfoHelper.IsDuplicate instead of the peripheral check. Otherwise the rule is
        /// the same: only custom series are candidates, and one alert covers them all.
        /// </summary>
        private static IEnumerable<MotorSeriesCollection> RemoveDuplicates(this IEnumerable<MotorSeriesCollection> svMotorCollection)
        {
            var duplicates
                = from mc in svMotorCollection
                  where mc.IsCustomDataSheet && MotorInfoHelper.IsDuplicate(svMotorCollection, mc)
                  select mc;
            if (duplicates.Any())
            {
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded,
                    (Action)(() => AlertMessenger.Show(
                        (int)AlertMessageCode.File_Same_As_Software, _ => { })));
                return svMotorCollection.Where(mc => !duplicates.Contains(mc));
            }

            return svMotorCollection;
        }

        /// <summary>
        /// Assembles inverter motor series from the inverter master tables rather than reading a
        /// collection file. First, every capacity row of every voltage condition of every motor
        /// series in MotorMasterInfo becomes one InvMotorInfo. These are then grouped by display
        /// series name into InvMotorSeriesCollection objects, each holding sub-series split by
        /// series name, pole count and voltage.
        /// </summary>
        public static IEnumerable<InvMotorSeriesCollection> InvMotorCollection
        {
            get
            {
                if (_invMotorCollection == null)
                {
                    // Flattening step. A series with two voltage conditions of three capacities
                    // each gives six InvMotorInfo objects, each built by CreateInvMotorInfo from
                    // the series name, pole, voltage, capacity and reverse efficiency.
                    var invMotorInfos
                        = (from x in from x in MotorMasterInfo
                                     from y in x.VoltConditionMotorDetails
                                     select new { x.MotorSeriesName, y }
                           from y in x.y.CapacityConditionMotorDetails.Select(y
                               => CreateInvMotorInfo(
                                   x.MotorSeriesName,
                                   x.y.Pole,
                                   x.y.Volt,
                                   y.MotorCapacity,
                                   y.ReverseMotorEfficiency))
                           select y).ToArray();

                    _invMotorCollection
                        = (from x
                           in (from x in
                                   (from x in invMotorInfos
                                    select new
                                    {
                                        // Speed-suffixed names are cut down to their first
                                        // space-separated token, so "ABC 1500r/min" and "ABC
                                        // 1800r/min" both become "ABC" and form one collection.
                                        // Distinct on the anonymous type then removes repeats by
                                        // value.
                                        SeriesName = x.SeriesName.Contains("r/min")
                                            ? x.SeriesName.Split(' ')[0]
                                            : x.SeriesName
                                    }).Distinct()
                               select new
                               {
                                   // Series metadata comes from the first MotorSeriesInfo entry
                                   // whose name contains the short name. First throws if no entry
                                   // does, and when several match, list order decides. The
                                   // unsupported mechanisms and the altitude are taken from that
                                   // entry's first detail row only.
                                   x.SeriesName,
                                   SeriesInfo = MotorSeriesInfo.First(z => z.MotorSeriesName.Contains(x.SeriesName))
                               }).Distinct()
                           select new InvMotorSeriesCollection(
                               x.SeriesName,
                               x.SeriesInfo.MotorType,
                               x.SeriesInfo.GroupType,
                               x.SeriesInfo.CompanyName,
                               x.SeriesInfo.PrivateLocale,
                               x.SeriesInfo.Feature,
                               x.SeriesInfo.IsSelectableSingleAxis,
                               x.SeriesInfo.IsSelectableMultiAxisServoAmp,
                               x.SeriesInfo.IsSelectableMultiAxisDriveUnit,
                               x.SeriesInfo.IsSelectableRegenerationConverterJ5,
                               x.SeriesInfo.IsSelectableRegenerationConverter,
                               x.SeriesInfo.IsSelectableSimpleConverter,
                               x.SeriesInfo.IsSelectableBoostTypeSimpleConverter,
                               x.SeriesInfo.IsSelectableMultifunctionConverter,
                               x.SeriesInfo.DetailInfos.First().UnsupportLoadMechanism,
                               (from y
                                in (from y in invMotorInfos
                                    where y.SeriesName.Contains(x.SeriesName)
                                    select new
                                    {
                                        // Sub-series keys: the infos whose full name contains the
                                        // collection's short name are reduced to distinct (name,
                                        // pole, voltage) triples. Each InvMotorSeries then
                                        // receives exactly the infos matching its triple. The
                                        // motor type comes from the collection's series metadata,
                                        // not from the infos.
                                        y.SeriesName,
                                        y.Pole,
                                        y.Voltage,
                                        x.SeriesInfo.MotorType
                                    }).Distinct()
                                select new InvMotorSeries(
                                    y.SeriesName,
                                    y.Pole,
                                    y.Voltage,
                                    y.MotorType,
                                    x.SeriesInfo.Installations,
                                    x.SeriesInfo.AxisDirection,
                                    x.SeriesInfo.ReducerType,
                                    x.SeriesInfo.DetailInfos.First().Altitude,
                                    x.SeriesInfo.PriorityCollection,
                                    (from z in invMotorInfos
                                     where z.SeriesName == y.SeriesName
                                           && z.Pole == y.Pole
                                           && z.Voltage == y.Voltage
                                     select z).ToArray())).ToArray(),
                               false)).ToArray();
                }

                return _invMotorCollection;
            }
        }

        /// <summary>
        /// Looks up three rows: the series master, the detail row whose capacity range fits the
        /// capacity, and the mass/gear row that also lists the pole count. Each lookup uses Single,
        /// so every table needs exactly one match, or the InvalidOperationException stops the whole
        /// InvMotorCollection build. The protection level is split so that character 1 is passed
        /// before character 0: "XY" gives "Y" and then "X". An empty or null level gives two empty
        /// strings.
        /// </summary>
        private static InvMotorInfo CreateInvMotorInfo(
            string motorSeriesName, int pole, int volt,
            decimal motorCapacity, decimal reverseMotorEfficiency)
        {
            var motorSeriesMaster = MotorSeriesInfo.Single(x => x.MotorSeriesName == motorSeriesName);
            var motorSeriesDetailMaster
                = MotorSeriesDetailInfo.Single(
                    x => x.MotorSeriesName == motorSeriesName
                         && x.MotorCapacityRanges.FittingRange(motorCapacity));
            var motorMassGear
                = MotorMassGearInfo.Single(
                    x => x.MotorSeriesName == motorSeriesName
                         && x.Poles.Contains(pole)
                         && x.MotorCapacityRanges.FittingRange(motorCapacity));

            return new InvMotorInfo(
                motorSeriesName,
                pole,
                volt,
                motorCapacity,
                reverseMotorEfficiency,
                !string.IsNullOrEmpty(motorSeriesMaster.ProtectionLevel)
                    ? motorSeriesMaster.ProtectionLevel[1].ToString()
                    : string.Empty,
                !string.IsNullOrEmpty(motorSeriesMaster.ProtectionLevel)
                    ? motorSeriesMaster.ProtectionLevel[0].ToString()
                    : string.Empty,
                motorSeriesDetailMaster.Temperature,
                motorSeriesDetailMaster.MotorEfficiency,
                motorMassGear.MassGears);
        }

        /// <summary>
        /// Servo and inverter motors as one sequence over the shared IMotorProductInfo interface.
        /// Reading it loads both caches if needed; the combined sequence itself is built anew on
        /// each read.
        /// </summary>
        public static IEnumerable<IMotorProductInfo> MotorCollection
        {
            get
            {
                return SvMotorCollection.Concat(InvMotorCollection.Cast<IMotorProductInfo>());
            }
        }

        /// <summary>
        /// Motors offered for a mechanism: the servo motors the helper reports as supported, plus
        /// secret motors that validModels unlocks. The supported list is passed along so the helper
        /// can tell the two groups apart. Results are sorted by the priority number of each
        /// collection's first series and then by name, so each collection needs at least one
        /// series.
        /// </summary>
        public static IEnumerable<MotorSeriesCollection> GetServoMotorCollection(
            string mechName,
            GroupCategory category,
            IEnumerable<string> validModels)
        {
            var SvSupportedMotors
                = MotorInfoHelper.GetSupportedMotors(SvMotorCollection, mechName,
                    CultureData.DefaultCulture, category);
            var svValidatedSecretMotors
                = MotorInfoHelper.GetValidatedSecretMotors(SvMotorCollection,
                    SvSupportedMotors, mechName, CultureData.DefaultCulture,
                    category, validModels);
            return SvSupportedMotors.Concat(svValidatedSecretMotors)
                .OrderBy(x => x.SeriesList.First().PriorityCollection.PriorityNumber)
                .ThenBy(x => x.Name);
        }

        /// <summary>
        /// Same scheme as GetServoMotorCollection, limited to inverter motors with
        /// GroupType.Inverter. The filtered query is written out twice, once for supported and once
        /// for secret motors.
        /// </summary>
        public static IEnumerable<InvMotorSeriesCollection> GetInverterMotorCollection(
            string mechName,
            GroupCategory category,
            IEnumerable<string> validModels)
        {
            var invSupportedMotors
                = MotorInfoHelper.GetSupportedMotors(
                    InvMotorCollection.Where(mc => mc.GroupType == GroupType.Inverter),
                    mechName, CultureData.DefaultCulture, category);
            var invValidatedSecretMotors
                = MotorInfoHelper.GetValidatedSecretMotors(
                    InvMotorCollection.Where(mc => mc.GroupType == GroupType.Inverter),
                    invSupportedMotors, mechName, CultureData.DefaultCulture,
                    category, validModels);
            return invSupportedMotors.Concat(invValidatedSecretMotors)
                .OrderBy(x => x.SeriesList.First().PriorityCollection.PriorityNumber)
                .ThenBy(x => x.Name);
        }

        /// <summary>
        /// Identical to GetInverterMotorCollection except that it keeps motors with
        /// GroupType.SensorLess.
        /// </summary>
        public static IEnumerable<InvMotorSeriesCollection> GetSensorlessServoMotorCollection(
            string mechName,
            GroupCategory category,
            IEnumerable<string> validModels)
        {
            var invSupportedMotors
                = MotorInfoHelper.GetSupportedMotors(
                    InvMotorCollection.Where(mc => mc.GroupType == GroupType.SensorLess),
                    mechName, CultureData.DefaultCulture, category);
            var invValidatedSecretMotors
                = MotorInfoHelper.GetValidatedSecretMotors(
                    InvMotorCollection.Where(mc => mc.GroupType == GroupType.SensorLess),
                    invSupportedMotors, mechName, CultureData.DefaultCulture,
                    category, validModels);
            return invSupportedMotors.Concat(invValidatedSecretMotors)
                .OrderBy(x => x.SeriesList.First().PriorityCollection.PriorityNumber)
                .ThenBy(x => x.Name);
        }

        /// <summary>
        /// Servo amplifiers and inverter drives as one IDriveProductInfo sequence, built anew on
        /// each read from the two cached collections.
        /// </summary>
        public static IEnumerable<IDriveProductInfo> DriveCollection
        {
            get
            {
                return AmpCollection.Concat(InvDriveCollection.Cast<IDriveProductInfo>());
            }
        }

        /// <summary>
        /// Same merge pattern as SvMotorCollection, for amplifier sheets under Sv\Drv. There is one
        /// AmpProduct per built-in file, and custom sheets are filtered by the global list.
        /// Duplicates are removed with DriveInfoHelper's check, followed by the feature image size
        /// alert.
        /// </summary>
        public static IEnumerable<AmpProduct> AmpCollection
        {
            get
            {
                if (_ampCollection == null)
                {
                    var ampCollection =
                        AmpCollectionFileList
                            .AsParallel()
                            .Select(fn => fn.DeserializeWithDecrypt<AmpProduct>());
                    var customAmpCollection
                        = DirectoryHelper.GetFilesOrEmpty(
                            CustomDataSheetPath + @"ModelInfomation\Sv\Drv",
                            "*.mdt",
                            SearchOption.TopDirectoryOnly)
                            .Where(fn => CustomDataSheetFileList.Contains(fn))
                            .AsParallel()
                            .Select(fn => fn.DeserializeWithDecryptSafety(() => (AmpProduct)null))
                            .Where(ap => ap != null);
                    _ampCollection = ampCollection.Concat(customAmpCollection).ToArray();
                    if (customAmpCollection.Any())
                    {
                        _ampCollection = _ampCollection.RemoveDuplicates().ToArray();
                        if(_ampCollection
                            .Where(ap => ap.IsCustomDataSheet)
                            .Any(ap =>
                            {
                                var fi = new FileInfo(
                                    AppDomain.CurrentDomain.BaseDirectory + ap.Feature.ImagePath);
                                return fi.Exists && fi.Length > MaxImageSize;
                            }))
                        {
                            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded,
                                (Action)(() => AlertMessenger.Show(
                                    (int)AlertMessageCode.ImageFileSizeIsHugeInCustomFile, _ => { })));
                        }
                    }
                }

                return _ampCollection;
            }
        }

        /// <summary>
        /// Custom amplifier file paths that passed the global limits.
        /// GetInitialDriveConditionGroupList uses this list as a quick existence test.
        /// </summary>
        private static IEnumerable<string> CustomAmpList
        {
            get
            {
                if (_customAmpList == null)
                {
                    _customAmpList =
                        DirectoryHelper.GetFilesOrEmpty(
                            CustomDataSheetPath + @"ModelInfomation\Sv\Drv",
                            "*.mdt",
                            SearchOption.TopDirectoryOnly)
                            .Where(fn => CustomDataSheetFileList.Contains(fn));
                }

                return _customAmpList;
            }
        }

        /// <summary>
        /// Duplicate rule for amplifiers, using DriveInfoHelper.IsDuplicate. Only custom entries
        /// can be removed, and one alert covers them all.
        /// </summary>
        private static IEnumerable<AmpProduct> RemoveDuplicates(this IEnumerable<AmpProduct> ampCollection)
        {
            var duplicates
                = from rs in ampCollection
                  where rs.IsCustomDataSheet && DriveInfoHelper.IsDuplicate(ampCollection, rs)
                  select rs;
            if (duplicates.Any())
            {
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded,
                    (Action)(() => AlertMessenger.Show(
                        (int)AlertMessageCode.File_Same_As_Software, _ => { })));
                return ampCollection.Where(ap => !duplicates.Contains(ap));
            }

            return ampCollection;
        }

        /// <summary>
        /// Builds inverter drive series by joining InvSeriesInfo, InvMasterInfo and the motor
        /// combination table InvMotorMasterInfo. Each series entry becomes one
        /// InvDriveSeriesCollection, and its sub-series come from the InvMasterInfo rows for each
        /// rating and voltage. Each capacity row becomes one or more InvDriveInfo objects, one for
        /// every compatible motor combination.
        /// </summary>
        public static IEnumerable<InvDriveSeriesCollection> InvDriveCollection
        {
            get
            {
                if (_invDriveCollection == null)
                {
                    // Flattens InvMotorMasterInfo into one row per inverter series, motor series,
                    // rating, voltage and capacity entry. Each row keeps the drive capacity, the
                    // capacity one rank up, the motor capacity and the poles. An inverter row that
                    // lists two motor series is repeated once for each of them.
                    var invDriveWorks
                        = (from x in
                               from x in
                                   from x in
                                       from x in InvMotorMasterInfo
                                       from y in x.MotorSeriesNames
                                       select new { SeriesName = x.InvSeriesName, MotorSeriesName = y, x.MultipleConditionInvMotorDetails }
                                   from y in x.MultipleConditionInvMotorDetails
                                   select new { x.SeriesName, x.MotorSeriesName, y }
                               from y in x.y.VoltConditionInvMotorDetails
                               select new
                               {
                                   x.SeriesName,
                                   x.MotorSeriesName,
                                   x.y.MultipleRated,
                                   y.Volt,
                                   y.CapacityConditionInvMotorDetails
                               }
                           from y in x.CapacityConditionInvMotorDetails
                           select new
                           {
                               x.SeriesName,
                               x.MotorSeriesName,
                               x.MultipleRated,
                               x.Volt,
                               y.DrvCapacity,
                               y.DrvCapacity1Rankup,
                               y.MotorCapacity,
                               y.MotorPoles
                           }).ToArray();
                    // name is the series name without its communication part. InvMasterInfo and
                    // the flattened rows are matched on that name, while CreateInvDriveInfo adds
                    // the communication part back to find the series entry.
                    _invDriveCollection
                        = (from x in InvSeriesInfo
                           let name = DriveInfoHelper.GetDriveSeriesNameWithoutCommunication(
                               x.InvSeriesName, x.CommunicationType.ModelSymbol)
                           select new InvDriveSeriesCollection(
                               name,
                               x.InvSeriesName,
                               x.CommunicationType,
                               x.GroupType,
                               x.CompanyName,
                               x.UnSupportLocals,
                               x.Feature,
                               x.IsSelectableSingleAxis,
                               x.IsSelectableMultiAxisServoAmplifier,
                               x.IsSelectableMultiAxisDriveUnit,
                               x.IsSelectableRegenerationConverterJ5,
                               x.IsSelectableRegenerationConverter,
                               x.IsSelectableSimpleConverter,
                               x.IsSelectableBoostTypeSimpleConverter,
                               x.IsSelectableMultifunctionConverter,
                               x.UnSupportLoadMechanism,
                               (from y
                                in (from y in from y in InvMasterInfo
                                              where y.InvSeriesName == name
                                              from z in y.MultipleConditionInvDetails
                                              select new
                                              {
                                                  // Sub-series rows: every rating condition, then
                                                  // every voltage condition of the matching
                                                  // InvMasterInfo entries. Each row carries the
                                                  // rating's temperature and the voltage's capacity
                                                  // list.
                                                  SeriesName = y.InvSeriesName,
                                                  z.MultipleRated,
                                                  z.Temperature,
                                                  z.VoltConditionInvDetails,
                                              }
                                    from z in y.VoltConditionInvDetails
                                    select new
                                    {
                                        // Each capacity is then left-joined to the flattened rows
                                        // that match series, rating and voltage and whose drive
                                        // capacity or one-rank-up value equals it. A capacity
                                        // matched by two rows gives two infos. One matched by no
                                        // row still gives one info, with an empty motor series
                                        // name, motor capacity 0 and no poles, because
                                        // DefaultIfEmpty supplies null.
                                        y.SeriesName,
                                        y.MultipleRated,
                                        y.Temperature,
                                        z.Volt,
                                        z.CapacityConditionInvDetails
                                    })
                                select new InvDriveSeries(
                                    y.SeriesName,
                                    y.MultipleRated,
                                    y.Volt,
                                    x.Altitude,
                                    x.PriorityCollection,
                                    (from z in y.CapacityConditionInvDetails
                                     from w in invDriveWorks
                                         .Where(w =>
                                             w.SeriesName == y.SeriesName
                                             && w.MultipleRated == y.MultipleRated
                                             && w.Volt == y.Volt
                                             && (w.DrvCapacity == z.Capacity
                                                 || w.DrvCapacity1Rankup == z.Capacity))
                                         .DefaultIfEmpty()
                                     select CreateInvDriveInfo(
                                         y.SeriesName,
                                         x.CommunicationType.ModelSymbol,
                                         w != null ? w.MotorSeriesName : string.Empty,
                                         y.MultipleRated,
                                         y.Volt,
                                         z.Capacity,
                                         w != null ? w.MotorCapacity : 0M,
                                         w != null ? w.MotorPoles : Enumerable.Empty<int>())).ToArray())).ToArray(),
                               false)).ToArray();
                }

                return _invDriveCollection;
            }
        }

        /// <summary>
        /// Resolves the tables for one pairing of drive capacity and motor. The series entry is
        /// found by full name, then the single rating condition, then the single capacity row at
        /// that voltage; each uses Single, so a missing or repeated row throws. Control support is
        /// optional: SingleOrDefault gives null when no entry lists the motor series with a fitting
        /// capacity range, and the drive then supports no control methods.
        /// </summary>
        private static InvDriveInfo CreateInvDriveInfo(
            string seriesName, string communicationType,
            string motorSeriesName, MultipleRating multipleRated, int volt,
            decimal drvCapacity, decimal motorCapacity, IEnumerable<int> motorPoles)
        {
            string invName
                = DriveInfoHelper.GetDriveSeriesNameWithCommunication(seriesName, communicationType);
            var invSeries
                = InvSeriesInfo.Single(x => x.InvSeriesName == invName);
            var multipleCondition
                = InvMasterInfo
                    .Where(x => x.InvSeriesName == seriesName)
                    .SelectMany(x => x.MultipleConditionInvDetails)
                    .Single(x => x.MultipleRated == multipleRated);
            var capacityCondition
                = multipleCondition.VoltConditionInvDetails
                    .Where(v => v.Volt == volt)
                    .SelectMany(x => x.CapacityConditionInvDetails)
                    .Single(x => x.Capacity == drvCapacity);
            var motorConditionSupportInfo
                = SupportControlCombiInfo
                    .Where(x => x.InvSeriesName == seriesName)
                    .SelectMany(x => x.MotorConditionSupportInfos)
                    .SingleOrDefault(
                        x => x.MotorSeriesNames.Contains(motorSeriesName)
                             && x.MotorCapacityRanges.FittingRange(motorCapacity));
            // The series-wide protection level wins when it is set. Otherwise the level comes from
            // the matching voltage and capacity row, again found with Single.
            var protectionLevel
                = !string.IsNullOrEmpty(invSeries.ProtectionLevel)
                    ? invSeries.ProtectionLevel
                    : invSeries.VoltConditionInvInfos
                        .Where(x => x.SupportVolt == volt)
                        .SelectMany(x => x.CapacityConditionInvInfos)
                        .Single(x => x.InvSupportCapacity == drvCapacity).ProtectionLevel;
            // Temperature is the overlap of the series range and the rating range: the lower of
            // the two upper limits and the higher of the two lower limits. A series range of
            // 50/-10 with a rating range of 40/-20 gives upper 40 (50 >= 40) and lower -10 (-10 is
            // not <= -20). A null series range means the rating range is used as it is.
            var temperature
                = new Temperature(
                    invSeries.Temperature == null
                    || invSeries.Temperature.UpperValue >= multipleCondition.Temperature.UpperValue
                    ? multipleCondition.Temperature.UpperValue
                    : invSeries.Temperature.UpperValue,
                    invSeries.Temperature == null
                    || invSeries.Temperature.LowerValue <= multipleCondition.Temperature.LowerValue
                    ? multipleCondition.Temperature.LowerValue
                    : invSeries.Temperature.LowerValue);

            // The protection level is split as in CreateInvMotorInfo, character 1 first and then
            // character 0. A null level gives empty strings through ?. and ??.
            return new InvDriveInfo(
                seriesName,
                motorSeriesName,
                multipleRated,
                volt,
                drvCapacity,
                motorCapacity,
                motorPoles,
                capacityCondition.Current,
                capacityCondition.Loss,
                capacityCondition.CapacitorCharging,
                capacityCondition.Capacitance,
                protectionLevel?[1].ToString() ?? string.Empty,
                protectionLevel?[0].ToString() ?? string.Empty,
                temperature,
                motorConditionSupportInfo != null
                    ? motorConditionSupportInfo.SupportControl
                    : Enumerable.Empty<ControlMethod>(),
                invSeries.PMTrqBoosts);
        }

        /// <summary>
        /// Drive counterpart of GetServoMotorCollection: supported amplifiers plus those unlocked
        /// by validModels, ordered by the first series' priority and then by Series.
        /// </summary>
        public static IEnumerable<AmpProduct> GetServoDriveCollection(
            string mechName,
            GroupCategory category,
            IEnumerable<string> validModels)
        {
            var ampSupportedDrives
                = DriveInfoHelper.GetSupportedDrives(AmpCollection, mechName, CultureData.DefaultCulture, category);
            var ampValidatedSecretDrives
                = DriveInfoHelper.GetValidatedSecretDrives(AmpCollection, ampSupportedDrives,
                    mechName, CultureData.DefaultCulture, category, validModels);
            return ampSupportedDrives.Concat(ampValidatedSecretDrives)
                .OrderBy(x => x.SeriesList.First().PriorityCollection.PriorityNumber)
                .ThenBy(x => x.Series);
        }

        /// <summary>
        /// Inverter drives with GroupType.Inverter, combined and ordered in the same way.
        /// </summary>
        public static IEnumerable<InvDriveSeriesCollection> GetInverterDriveCollection(
            string mechName,
            GroupCategory category,
            IEnumerable<string> validModels)
        {
            var invSupportedDrives
                = DriveInfoHelper.GetSupportedDrives(
                    InvDriveCollection.Where(dc => dc.GroupType == GroupType.Inverter),
                    mechName, CultureData.DefaultCulture, category);
            var invValidatedSecretDrives
                = DriveInfoHelper.GetValidatedSecretDrives(
                    InvDriveCollection.Where(dc => dc.GroupType == GroupType.Inverter),
                    invSupportedDrives, mechName, CultureData.DefaultCulture,
                    category, validModels);
            return invSupportedDrives.Concat(invValidatedSecretDrives)
                .OrderBy(x => x.SeriesList.First().PriorityCollection.PriorityNumber)
                .ThenBy(x => x.Series);
        }

        /// <summary>
        /// Sensorless drives with GroupType.SensorLess, combined and ordered in the same way.
        /// </summary>
        public static IEnumerable<InvDriveSeriesCollection> GetSensorlessServoDriveCollection(
            string mechName,
            GroupCategory category,
            IEnumerable<string> validModels)
        {
            var invSupportedDrives
                = DriveInfoHelper.GetSupportedDrives(
                    InvDriveCollection.Where(dc => dc.GroupType == GroupType.SensorLess),
                    mechName, CultureData.DefaultCulture, category);
            var invValidatedSecretDrives
                = DriveInfoHelper.GetValidatedSecretDrives(
                    InvDriveCollection.Where(dc => dc.GroupType == GroupType.SensorLess),
                    invSupportedDrives, mechName, CultureData.DefaultCulture,
                    category, validModels);
            return invSupportedDrives.Concat(invValidatedSecretDrives)
                .OrderBy(x => x.SeriesList.First().PriorityCollection.PriorityNumber)
                .ThenBy(x => x.Series);
        }

        /// <summary>
        /// Lists the individual drive names that stay locked for this user. The secret function
        /// codes the user has enabled are mapped to model names, DriveInfoHelper picks the
        /// amplifiers those names do not unlock, and their series are flattened down to drive
        /// names. Distinct removes a name reached through more than one series. Only AmpCollection
        /// is searched, not the inverter drives.
        /// </summary>
        public static IEnumerable<string> GetInvalidDriveNames()
        {
            var validFuncCodes = UserSettingInfo.ValidFuncList.ValidFuncName.Select(vf => vf.SecretFunctionCode)
                .ToArray();
            var secretModelNames = DriveSelectionManager.GetSecretModelNames(validFuncCodes);
            
            return DriveInfoHelper
                .GetInvalidatedSecretDrives(AmpCollection, CultureData.DefaultCulture, secretModelNames)
                .SelectMany(product => product.DriveSeries)
                .SelectMany(series => series.DriveList)
                .Select(drive => drive.Name)
                .Distinct();
        }

        /// <summary>
        /// Merges built-in and custom regenerative option series in the same way as
        /// CommonConverterCollection, reading custom files from Sv\RegenerativeOption.
        /// </summary>
        public static IEnumerable<RegenerativeOptionSeries> RegenerativeOptionSeries
        {
            get
            {
                if (_regenerativeOptionSeries == null)
                {
                    var regenerativeOptionSeries
                        = RegenerativeOptionSeriesFileList
                            .AsParallel()
                            .SelectMany(fn => fn.DeserializeWithDecrypt<RegenerativeOptionSeries[]>());
                    var customregenerativeOptionSeries
                        = DirectoryHelper.GetFilesOrEmpty(
                            CustomDataSheetPath + @"ModelInfomation\Sv\RegenerativeOption",
                            "*.mdt",
                            SearchOption.TopDirectoryOnly)
                            .Where(fn => CustomDataSheetFileList.Contains(fn))
                            .AsParallel()
                            .Select(fn => fn.DeserializeWithDecryptSafety(() => (RegenerativeOptionSeries[])null))
                            .Where(rsl => rsl != null)
                            .SelectMany(rsl => rsl);
                    _regenerativeOptionSeries = regenerativeOptionSeries.Concat(customregenerativeOptionSeries).ToArray();
                    if (customregenerativeOptionSeries.Any())
                    {
                        _regenerativeOptionSeries = _regenerativeOptionSeries.RemoveDuplicates().ToArray();
                    }
                }

                return _regenerativeOptionSeries;
            }
        }

        /// <summary>
        /// Regenerative option overload of the duplicate rule, using PeripheralHelper.IsDuplicate
        /// as the converter overloads do.
        /// </summary>
        private static IEnumerable<RegenerativeOptionSeries> RemoveDuplicates(this IEnumerable<RegenerativeOptionSeries> regenerativeOptionSeries)
        {
            var duplicates
                = from rs in regenerativeOptionSeries
                  where rs.IsCustomDataSheet && PeripheralHelper.IsDuplicate(regenerativeOptionSeries, rs)
                  select rs;
            if (duplicates.Any())
            {
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded,
                    (Action)(() => AlertMessenger.Show(
                        (int)AlertMessageCode.File_Same_As_Software, _ => { })));
                return regenerativeOptionSeries.Where(rs => !duplicates.Contains(rs));
            }

            return regenerativeOptionSeries;
        }

        /// <summary>
        /// Inverter series master table, read once from Inv\Drv. InvDriveCollection iterates it,
        /// and CreateInvDriveInfo looks entries up by full series name, including the communication
        /// part.
        /// </summary>
        public static InvSeriesInfo InvSeriesInfo
        {
            get
            {
                if (_invSeriesInfo == null)
                {
                    _invSeriesInfo =
                        (ProfilePath + @"ModelInfomation\Inv\Drv\InvSeriesInfo.mdt").DeserializeWithDecrypt<InvSeriesInfo>();
                }

                return _invSeriesInfo;
            }
        }

        /// <summary>
        /// Rating, voltage and capacity conditions for each inverter drive series.
        /// InvDriveCollection takes its sub-series from this table, and CreateInvDriveInfo reads
        /// current, loss and capacitor data from its capacity rows.
        /// </summary>
        public static InvMasterInfo InvMasterInfo
        {
            get
            {
                if (_invMasterInfo == null)
                {
                    _invMasterInfo =
                        (ProfilePath + @"ModelInfomation\Inv\Drv\InvMasterInfo.mdt").DeserializeWithDecrypt<InvMasterInfo>();
                }

                return _invMasterInfo;
            }
        }

        /// <summary>
        /// Table pairing inverters with motors. InvDriveCollection flattens its rows to match each
        /// drive capacity with motor series, capacities and poles.
        /// </summary>
        public static InvMotorMasterInfo InvMotorMasterInfo
        {
            get
            {
                if (_invMotorMasterInfo == null)
                {
                    _invMotorMasterInfo =
                        (ProfilePath + @"ModelInfomation\Inv\Drv\InvMotorMasterInfo.mdt").DeserializeWithDecrypt<InvMotorMasterInfo>();
                }

                return _invMotorMasterInfo;
            }
        }

        /// <summary>
        /// Motor series metadata for inverter motors, read from Inv\Motor. InvMotorCollection
        /// matches entries by name substring, while CreateInvMotorInfo matches them by exact name.
        /// </summary>
        public static MotorSeriesInfo MotorSeriesInfo
        {
            get
            {
                if (_motorSeriesInfo == null)
                {
                    _motorSeriesInfo =
                        (ProfilePath + @"ModelInfomation\Inv\Motor\MotorSeriesInfo.mdt").DeserializeWithDecrypt<MotorSeriesInfo>();
                }

                return _motorSeriesInfo;
            }
        }

        /// <summary>
        /// Capacity-range details for each motor series. CreateInvMotorInfo takes the temperature
        /// and efficiency from the one row whose range fits the capacity.
        /// </summary>
        public static MotorSeriesDetailInfo MotorSeriesDetailInfo
        {
            get
            {
                if (_motorSeriesDetailInfo == null)
                {
                    _motorSeriesDetailInfo =
                        (ProfilePath + @"ModelInfomation\Inv\Motor\MotorSeriesDetailInfo.mdt").DeserializeWithDecrypt<MotorSeriesDetailInfo>();
                }

                return _motorSeriesDetailInfo;
            }
        }

        /// <summary>
        /// Source of the inverter motor list: each series with its voltage and capacity conditions.
        /// InvMotorCollection enumerates it, which through CreateInvMotorInfo also loads the other
        /// motor tables.
        /// </summary>
        public static MotorMasterInfo MotorMasterInfo
        {
            get
            {
                if (_motorMasterInfo == null)
                {
                    _motorMasterInfo =
                        (ProfilePath + @"ModelInfomation\Inv\Motor\MotorMasterInfo.mdt").DeserializeWithDecrypt<MotorMasterInfo>();
                }

                return _motorMasterInfo;
            }
        }

        /// <summary>
        /// Mass and gear data keyed by series, pole set and capacity range; read by
        /// CreateInvMotorInfo.
        /// </summary>
        public static MotorMassGearInfo MotorMassGearInfo
        {
            get
            {
                if (_motorMassGearInfo == null)
                {
                    _motorMassGearInfo =
                        (ProfilePath + @"ModelInfomation\Inv\Motor\MotorMassGearInfo.mdt").DeserializeWithDecrypt<MotorMassGearInfo>();
                }

                return _motorMassGearInfo;
            }
        }

        /// <summary>
        /// Torque type table, read from the Inv\MotorDrv folder rather than Inv\Motor and cached
        /// like the other master tables.
        /// </summary>
        public static TrqTypeMasterInfo TrqTypeMasterInfo
        {
            get
            {
                if (_trqTypeMasterInfo == null)
                {
                    _trqTypeMasterInfo =
                        (ProfilePath + @"ModelInfomation\Inv\MotorDrv\TrqTypeMasterInfo.mdt").DeserializeWithDecrypt<TrqTypeMasterInfo>();
                }

                return _trqTypeMasterInfo;
            }
        }

        /// <summary>
        /// Torque coefficient table from Inv\Motor, deserialized and cached on first read.
        /// </summary>
        public static TrqCoefInfo TrqCoefInfo
        {
            get
            {
                if (_trqCoefInfo == null)
                {
                    _trqCoefInfo =
                        (ProfilePath + @"ModelInfomation\Inv\Motor\TrqCoefInfo.mdt").DeserializeWithDecrypt<TrqCoefInfo>();
                }

                return _trqCoefInfo;
            }
        }

        /// <summary>
        /// Short-time torque coefficient table from Inv\Motor, cached on first read.
        /// </summary>
        public static ShortTimeTrqCoefMasterInfo ShortTimeTrqCoefMasterInfo
        {
            get
            {
                if (_shortTimeTrqCoefMasterInfo == null)
                {
                    _shortTimeTrqCoefMasterInfo =
                        (ProfilePath + @"ModelInfomation\Inv\Motor\ShortTimeTrqCoefMasterInfo.mdt").DeserializeWithDecrypt<ShortTimeTrqCoefMasterInfo>();
                }

                return _shortTimeTrqCoefMasterInfo;
            }
        }

        /// <summary>
        /// Regenerative torque coefficients from Inv\MotorDrv. Both regenerative name-list methods
        /// read the option names nested in this table, so calling either of them loads it as well.
        /// </summary>
        public static RegeneTrqCoefInfo RegeneTrqCoefInfo
        {
            get
            {
                if (_regeneTrqCoefInfo == null)
                {
                    _regeneTrqCoefInfo =
                        (ProfilePath + @"ModelInfomation\Inv\MotorDrv\RegeneTrqCoefInfo.mdt").DeserializeWithDecrypt<RegeneTrqCoefInfo>();
                }

                return _regeneTrqCoefInfo;
            }
        }

        /// <summary>
        /// Power table from the Peripheral folder, cached on first read.
        /// </summary>
        public static PermPowerMasterInfo PermPowerMasterInfo
        {
            get
            {
                if (_permPowerMasterInfo == null)
                {
                    _permPowerMasterInfo =
                        (ProfilePath + @"ModelInfomation\Peripheral\PermPowerMasterInfo.mdt").DeserializeWithDecrypt<PermPowerMasterInfo>();
                }

                return _permPowerMasterInfo;
            }
        }

        /// <summary>
        /// Motor current characteristics from Inv\Motor, cached on first read.
        /// </summary>
        public static MotorCurrentFeatureInfo MotorCurrentFeatureInfo
        {
            get
            {
                if (_motorCurrentFeatureInfo == null)
                {
                    _motorCurrentFeatureInfo =
                        (ProfilePath + @"ModelInfomation\Inv\Motor\MotorCurrentFeatureInfo.mdt").DeserializeWithDecrypt<MotorCurrentFeatureInfo>();
                }

                return _motorCurrentFeatureInfo;
            }
        }

        /// <summary>
        /// Control methods supported for each inverter series and motor condition.
        /// CreateInvDriveInfo searches it by series, motor series name and capacity range.
        /// </summary>
        public static SupportControlCombiInfo SupportControlCombiInfo
        {
            get
            {
                if (_supportControlCombiInfo == null)
                {
                    _supportControlCombiInfo =
                        (ProfilePath + @"ModelInfomation\Inv\MotorDrv\SupportControlCombiInfo.mdt").DeserializeWithDecrypt<SupportControlCombiInfo>();
                }

                return _supportControlCombiInfo;
            }
        }

        /// <summary>
        /// DC reactor data from the Peripheral folder, cached on first read.
        /// </summary>
        public static DcReactorInfo DcReactorInfo
        {
            get
            {
                if (_dcReactorInfo == null)
                {
                    _dcReactorInfo =
                        (ProfilePath + @"ModelInfomation\Peripheral\DcReactorInfo.mdt").DeserializeWithDecrypt<DcReactorInfo>();
                }

                return _dcReactorInfo;
            }
        }

        /// <summary>
        /// Converter unit data from the Peripheral folder, cached on first read.
        /// </summary>
        public static ConverterUnitInfo ConverterUnitInfo
        {
            get
            {
                if (_converterUnitInfo == null)
                {
                    _converterUnitInfo =
                        (ProfilePath + @"ModelInfomation\Peripheral\ConverterUnitInfo.mdt").DeserializeWithDecrypt<ConverterUnitInfo>();
                }

                return _converterUnitInfo;
            }
        }

        /// <summary>
        /// Motor cooling coefficient identifiers from Inv\Motor, cached separately from the
        /// coefficient values held in MotorCoolCoefInfo.
        /// </summary>
        public static MotorCoolCoefIdInfo MotorCoolCoefIDInfo
        {
            get
            {
                if (_motorCoolCoefIDInfo == null)
                {
                    _motorCoolCoefIDInfo =
                        (ProfilePath + @"ModelInfomation\Inv\Motor\MotorCoolCoefIDInfo.mdt").DeserializeWithDecrypt<MotorCoolCoefIdInfo>();
                }

                return _motorCoolCoefIDInfo;
            }
        }

        /// <summary>
        /// Motor cooling coefficient values from Inv\Motor, cached on first read.
        /// </summary>
        public static MotorCoolCoefInfo MotorCoolCoefInfo
        {
            get
            {
                if (_motorCoolCoefInfo == null)
                {
                    _motorCoolCoefInfo =
                        (ProfilePath + @"ModelInfomation\Inv\Motor\MotorCoolCoefInfo.mdt").DeserializeWithDecrypt<MotorCoolCoefInfo>();
                }

                return _motorCoolCoefInfo;
            }
        }

        /// <summary>
        /// Electronic thermal data. The file read is ElectThrmCoefInfo.mdt, whose name differs from
        /// the property's.
        /// </summary>
        public static ElectThrmFeatureInfo ElectThrmFeatureInfo
        {
            get
            {
                if (_electThrmFeatureInfo == null)
                {
                    _electThrmFeatureInfo =
                        (ProfilePath + @"ModelInfomation\Inv\Motor\ElectThrmCoefInfo.mdt").DeserializeWithDecrypt<ElectThrmFeatureInfo>();
                }

                return _electThrmFeatureInfo;
            }
        }

        /// <summary>
        /// Mechanism names taken from the built-in file names in list order, such as BallScrew and
        /// Cart; a new array is built on each read.
        /// </summary>
        public static IEnumerable<string> LoadMechanismNames
        {
            get
            {
                return LoadMechanismFileList
                    .Select(fn => Path.GetFileNameWithoutExtension(fn)).ToArray();
            }
        }

        /// <summary>
        /// Mechanism-dependent settings from a plain XML file under Common, read with Deserialize
        /// without decryption and then cached.
        /// </summary>
        public static LoadMechanismDependentInfos LoadMechanismDependentInfos
        {
            get
            {
                if (_loadMechanismDependentInfos == null)
                {
                    _loadMechanismDependentInfos =
                        (ProfilePath + @"Common\LoadMechanismDependentInfos\LoadMechanismDependentInfos.xml")
                        .Deserialize<LoadMechanismDependentInfos>();
                }

                return _loadMechanismDependentInfos;
            }
        }

        /// <summary>
        /// Of the five transmission files, only Motor contains "Motor", so this returns Coupling,
        /// GearBox, Pulley and Sprocket.
        /// </summary>
        public static IEnumerable<string> TransmissionNamesWithoutMotorData
        {
            get
            {
                return TransminssionFileList
                    .Select(fn => Path.GetFileNameWithoutExtension(fn))
                    .Where(fn => !fn.Contains(Motor)).ToArray();
            }
        }

        /// <summary>
        /// Returns a freshly deserialized copy of the transmission whose file name contains name.
        /// Single requires exactly one match: "Gear" works, but a fragment shared by several names
        /// throws. If the stored object is not a T, the as cast gives null instead of an exception.
        /// </summary>
        public static T GetTransmisssionData<T>(string name) where T : TransmissionDataAbs
        {
            return TransminssionFileList
                .Single(fn => Path.GetFileNameWithoutExtension(fn).Contains(name))
                .Deserialize<TransmissionDataAbs>() as T;
        }

        /// <summary>
        /// Gets the inertias.
        /// </summary>
        /// <value>The inertias.</value>
        public static IEnumerable<InertiaAbs> Inertias
        {
            // Deserializes all shapes in parallel, sorts them by OrderNumber, and rewrites each
            // ImagePath into a WPF site-of-origin pack URI under
            // System/InputSupport/<InertiaType>/. A relative "a.png" on a shape whose InertiaType
            // is Disk becomes .../System/InputSupport/Disk/a.png.
            get
            {
                if (_inertias == null)
                {
                    _inertias
                        = (from fn
                           in InputSupportFileList.AsParallel()
                           select fn.Deserialize<InertiaAbs>()
                           into ia
                           orderby ia.OrderNumber
                           select ia).Modify(lm =>
                              lm.ImagePath = @"pack://siteoforigin:,,,/System/InputSupport/" +
                                             lm.InertiaType.ToString() + "/" + lm.ImagePath);
                }

                return _inertias;
            }
        }

        /// <summary>
        /// Reads one shape from disk on each call, so callers can change the result without
        /// touching Inertias. The match is the first file, in list order, whose name contains type:
        /// "Cylinder" finds HollowCylinder before SolidCylinder, and an unmatched type makes First
        /// throw. The image path gets the same pack URI prefix as in Inertias.
        /// </summary>
        public static InertiaAbs GetInertiaData(string type)
        {
            var istDirName = InputSupportFileList
                .First(fn => Path.GetFileNameWithoutExtension(fn).Contains(type))
                .Deserialize<InertiaAbs>();
            istDirName.ImagePath =
                @"pack://siteoforigin:,,,/System/InputSupport/" + istDirName.InertiaType + "/" +
                istDirName.ImagePath;
            return istDirName;
        }

        /// <summary>
        /// Starts from the delegate set by Initialize and adds to the returned list in place.
        /// Custom motor conditions are added only when custom motor files exist and at least one
        /// custom series survived loading, which is not the case when all of them were removed as
        /// duplicates or failed to decrypt. Partner gearbox conditions are added for every
        /// mechanism except "LinearServo".
        /// </summary>
        public static ConditionGroupList GetInitialMotorConditionGroupList(string mechaName)
        {
            var list = InitialMotorConditionGetter(mechaName);
            if (CustomServoMotorList.Any()
                && SvMotorCollection.Any(p => p.IsCustomDataSheet))
            {
                var customServoMotorList = SvMotorCollection.Where(p => p.IsCustomDataSheet);
                list.AddCustomMotorConditions(customServoMotorList, mechaName);
            }

            if (HasPartnerGearBoxSeries && mechaName != "LinearServo")
            {
                list.AddPartnerMakerGearConditions(
                    PartnerGearBoxSeries.Select(p => p.Value));
            }

            return list;
        }

        /// <summary>
        /// Motor condition delegate; only Initialize assigns it.
        /// </summary>
        private static Func<string, ConditionGroupList> InitialMotorConditionGetter { set; get; }

        /// <summary>
        /// Drive counterpart of the motor method. It adds custom amplifier conditions when custom
        /// amplifier files exist and some custom amplifier remains in AmpCollection; partner
        /// gearboxes play no part here.
        /// </summary>
        public static ConditionGroupList GetInitialDriveConditionGroupList(string mechaName)
        {
            var list = InitialDriveConditionGetter(mechaName);
            if (CustomAmpList.Any()
                && AmpCollection.Any(p => p.IsCustomDataSheet))
            {
                var customAmpList = AmpCollection.Where(p => p.IsCustomDataSheet);
                list.AddCustomAmpConditions(customAmpList);
            }

            return list;
        }

        /// <summary>
        /// Drive condition delegate; only Initialize assigns it.
        /// </summary>
        private static Func<string, ConditionGroupList> InitialDriveConditionGetter { set; get; }

        /// <summary>
        /// Loads the option series name lists for each multi-axis type from XML, then appends
        /// custom names so that user sheets appear in the same lists. Custom regenerative option
        /// names go to the None, MultiAxisServoAmp and NotCommonBus lists. Custom common converters
        /// go to None, both PowerRegeneration types and NotCommonBus. Custom simple converters go
        /// only to SimpleConverter. Reading this also loads the three collections it uses.
        /// </summary>
        public static RegenerativeOptionSeriesList RegenerativeOptionSeriesList
        {
            get
            {
                if (_regenerativeOptionSeriesList == null)
                {
                    _regenerativeOptionSeriesList
                        = (ProfilePath + @"DriveSelection/RegenerativeOptionSeriesList.xml")
                            .Deserialize<RegenerativeOptionSeriesList>();
                    // Custom names are made distinct and sorted, then appended after the XML
                    // entries. Built-in [A, B] plus two custom sheets both named C gives [A, B,
                    // C].
                    var regenerativeOptionSeriesNameList
                        = RegenerativeOptionSeries
                            .Where(rs => rs.IsCustomDataSheet)
                            .Select(rs => rs.Name).Distinct().OrderBy(r => r);
                    if(regenerativeOptionSeriesNameList.Any())
                    {
                        _regenerativeOptionSeriesList.RegenerativeResistorSeriesList[MultiAxisType.None]
                            = _regenerativeOptionSeriesList.RegenerativeResistorSeriesList[MultiAxisType.None].Concat(regenerativeOptionSeriesNameList).ToArray();
                        _regenerativeOptionSeriesList.RegenerativeResistorSeriesList[MultiAxisType.MultiAxisServoAmp]
                            = _regenerativeOptionSeriesList.RegenerativeResistorSeriesList[MultiAxisType.MultiAxisServoAmp].Concat(regenerativeOptionSeriesNameList).ToArray();
                        _regenerativeOptionSeriesList.RegenerativeResistorSeriesList[MultiAxisType.NotCommonBus]
                            = _regenerativeOptionSeriesList.RegenerativeResistorSeriesList[MultiAxisType.NotCommonBus].Concat(regenerativeOptionSeriesNameList).ToArray();
                    }

                    var powerRegenerativeConverterNameList
                        = CommonConverterCollection
                            .Where(rs => rs.IsCustomDataSheet)
                            .Select(rs => rs.Name).Distinct().OrderBy(r => r);
                    if(powerRegenerativeConverterNameList.Any())
                    {
                        _regenerativeOptionSeriesList.PowerRegenerativeConverterSeriesList[MultiAxisType.None]
                            = _regenerativeOptionSeriesList.PowerRegenerativeConverterSeriesList[MultiAxisType.None].Concat(powerRegenerativeConverterNameList).ToArray();
                        _regenerativeOptionSeriesList.PowerRegenerativeConverterSeriesList[MultiAxisType.PowerRegenerationConverterJ5]
                            = _regenerativeOptionSeriesList.PowerRegenerativeConverterSeriesList[MultiAxisType.PowerRegenerationConverterJ5].Concat(powerRegenerativeConverterNameList).ToArray();
                        _regenerativeOptionSeriesList.PowerRegenerativeConverterSeriesList[MultiAxisType.PowerRegenerationCommonConverter]
                            = _regenerativeOptionSeriesList.PowerRegenerativeConverterSeriesList[MultiAxisType.PowerRegenerationCommonConverter].Concat(powerRegenerativeConverterNameList).ToArray();
                        _regenerativeOptionSeriesList.PowerRegenerativeConverterSeriesList[MultiAxisType.NotCommonBus]
                            = _regenerativeOptionSeriesList.PowerRegenerativeConverterSeriesList[MultiAxisType.NotCommonBus].Concat(powerRegenerativeConverterNameList).ToArray();
                    }

                    var simpleConverterNameList
                        = SimpleConverterCollection
                            .Where(rs => rs.IsCustomDataSheet)
                            .Select(rs => rs.Name).Distinct().OrderBy(r => r);
                    if(simpleConverterNameList.Any())
                    {
                        _regenerativeOptionSeriesList.SimpleConverterSeriesList[MultiAxisType.SimpleConverter]
                            = _regenerativeOptionSeriesList.SimpleConverterSeriesList[MultiAxisType.SimpleConverter].Concat(simpleConverterNameList).ToArray();
                    }
                }

                return _regenerativeOptionSeriesList;
            }
        }

        /// <summary>
        /// Returns the model names available in one option series at a given voltage. The
        /// multifunction converter series is handled on its own. For any other series, names come
        /// from the regenerative option sheets, the common and simple converters, and the option
        /// names in RegeneTrqCoefInfo, and they are merged, deduplicated and sorted.
        /// </summary>
        public static IEnumerable<string> GetRegenerativeOptionModelNameList(
            string regenerativeOptionSeries, int voltage, bool isBoostTypeSimpleConverter)
        {
            // Multifunction converter path: picks the single series for the voltage with
            // SingleOrDefault, so two series at one voltage throw. It returns that series' names
            // followed by its alternative names, leaving out "-" entries; no matching series gives
            // an empty list.
            if (regenerativeOptionSeries == PeripheralHelper.SeriesNameFRXC)
            {
                var multifunctionConverterSeries = MultifunctionConverterCollection.SingleOrDefault(
                    series => series.PowerSupplyVoltage == voltage);
                if (multifunctionConverterSeries != null)
                {
                    return multifunctionConverterSeries.Select(converter => converter.Name).Distinct()
                        .Concat(multifunctionConverterSeries.Where(converter => converter.AlternativeName != "-")
                            .Select(converter => converter.AlternativeName).Distinct()).ToArray();
                }

                return Enumerable.Empty<string>();
            }

            var regenerativeResistorSeriesList
                = (from series in
                       from series in RegenerativeOptionSeries
                       where series.Name == regenerativeOptionSeries
                             && series.Voltages.Contains(voltage)
                       select series.RegenerativeOptionInfos
                   select series.Select(obj => obj.Name))
                .SelectMany(rsl => rsl);
            // Converters match on series name and voltage. Only simple converters must also match
            // isBoostTypeSimpleConverter, so the flag has no effect on common converter names.
            var powerRegenerativeConverterSeriesList
                = CommonConverterCollection
                    .Where(series => series.Name == regenerativeOptionSeries
                                     && series.Volt == voltage)
                    .SelectMany(series => series)
                    .Select(series => series.Name)
                    .Concat(SimpleConverterCollection
                        .Where(series => series.Name == regenerativeOptionSeries
                                         && series.Volt == voltage
                                         && series.IsBoostTypeSimpleConverter == isBoostTypeSimpleConverter)
                        .SelectMany(series => series)
                        .Select(series => series.Name));
            // Option names nested in the regenerative torque table, kept where the voltage list
            // contains the requested voltage and the option belongs to the requested series.
            var regenerativeOptionList
                = from regeneTrqCoef in RegeneTrqCoefInfo
                  from invMotorConditionRegenerativeOption in regeneTrqCoef.InvMotorConditionRegenerativeOptions
                  where invMotorConditionRegenerativeOption.Volts.Contains(voltage)
                  from capacityConditionRegenerativeOption in invMotorConditionRegenerativeOption.CapacityConditionRegenerativeOptions
                  from regenerativeOption in capacityConditionRegenerativeOption.RegenerativeOptions
                  where regenerativeOption.RegenerativeOptionSeries == regenerativeOptionSeries
                  select regenerativeOption.RegenerativeOptionName;
            // Deduplicated across all three sources, so a name found both in a sheet and in the
            // torque table appears once; then sorted with the default string ordering.
            return regenerativeResistorSeriesList
                .Concat(powerRegenerativeConverterSeriesList)
                .Concat(regenerativeOptionList)
                .Distinct()
                .OrderBy(x => x).ToArray();
        }

        /// <summary>
        /// Every option name from every source, regardless of series and voltage: regenerative
        /// sheets, common and simple converters, the torque table, and the multifunction
        /// converters' names, alternative names and display names. Deduplicated and sorted like
        /// GetRegenerativeOptionModelNameList.
        /// </summary>
        public static IEnumerable<string> GetAllRegenerativeOptionNameList()
        {
            var regenerativeResistorSeriesList
                = from multiRegenerativeOption in RegenerativeOptionSeries
                  from singleRegenerativeOption in multiRegenerativeOption.RegenerativeOptionInfos
                  select singleRegenerativeOption.Name;
            var powerRegenerativeConverterSeriesList
                = from multiRegenerativeOption in CommonConverterCollection
                  from singleRegenerativeOption in multiRegenerativeOption
                  select singleRegenerativeOption.Name;
            var simpleConverterSeriesList
                = from multiRegenerativeOption in SimpleConverterCollection
                  from singleRegenerativeOption in multiRegenerativeOption
                  select singleRegenerativeOption.Name;
            var regenerativeOptionList
                = from multiRegenerativeOption in RegeneTrqCoefInfo
                  from invMotorConditionRegenerativeOption in multiRegenerativeOption.InvMotorConditionRegenerativeOptions
                  from capacityConditionRegenerativeOption in invMotorConditionRegenerativeOption.CapacityConditionRegenerativeOptions
                  from singleRegenerativeOption in capacityConditionRegenerativeOption.RegenerativeOptions
                  select singleRegenerativeOption.RegenerativeOptionName;
            var multifunctionConverterList
                = MultifunctionConverterCollection.SelectMany(converters => converters)
                    .Select(converter => converter.Name)
                    .Concat(MultifunctionConverterCollection.SelectMany(converters => converters)
                        .Select(converter => converter.AlternativeName))
                    .Concat(MultifunctionConverterCollection.SelectMany(converters => converters)
                        .Select(converter => converter.DisplayName));
            return regenerativeResistorSeriesList
                .Concat(powerRegenerativeConverterSeriesList)
                .Concat(simpleConverterSeriesList)
                .Concat(regenerativeOptionList)
                .Concat(multifunctionConverterList)
                .Distinct().OrderBy(x => x).ToArray();
        }

        /// <summary>
        /// Not cached: each read deserializes the XML again and returns a new object, so a caller
        /// can change the result as a starting point without affecting later reads.
        /// </summary>
        public static SliderSetting InitialSliderSetting
        {
            get { return (ProfilePath + @"Common/Graph/SliderSetting.xml").Deserialize<SliderSetting>(); }
        }

        /// <summary>
        /// Not cached, like InitialSliderSetting; each read returns a new object.
        /// </summary>
        public static WaveYScaleSettings InitialWaveYScaleSettings
        {
            get { return (ProfilePath + @"Common/Graph/WaveYScaleSettings.xml").Deserialize<WaveYScaleSettings>(); }
        }

        /// <summary>
        /// Not cached, like InitialSliderSetting; each read returns a new object.
        /// </summary>
        public static WaveDisplaySettings InitialWaveDisplaySettings
        {
            get { return (ProfilePath + @"Common/Graph/WaveDisplaySettings.xml").Deserialize<WaveDisplaySettings>(); }
        }

        /// <summary>
        /// Result list layout from XML, cached after the first read. GroupResultListInfo reads the
        /// same type from a separate file.
        /// </summary>
        public static ResultListInfo ResultListInfo
        {
            get
            {
                if (_resultListInfo == null)
                {
                    _resultListInfo = (ProfilePath + @"Result/ResultListInfo.xml").Deserialize<ResultListInfo>();
                }

                return _resultListInfo;
            }
        }

        /// <summary>
        /// Grouped variant of ResultListInfo, with its own file and its own cache.
        /// </summary>
        public static ResultListInfo GroupResultListInfo
        {
            get
            {
                if (_groupResultListInfo == null)
                {
                    _groupResultListInfo = (ProfilePath + @"Result/GroupResultListInfo.xml").Deserialize<ResultListInfo>();
                }

                return _groupResultListInfo;
            }
        }

        /// <summary>
        /// Chart settings for multiple axes. It has the same WaveDisplaySettings type as
        /// InitialWaveDisplaySettings, but it is cached, so every caller shares one instance.
        /// </summary>
        public static WaveDisplaySettings MultiAxisChartCondition
        {
            get
            {
                if(_multiAxisChartCondition == null)
                {
                    _multiAxisChartCondition = (ProfilePath + @"Result/MultiAxisChartCondition.xml")
                        .Deserialize<WaveDisplaySettings>();
                }

                return _multiAxisChartCondition;
            }
        }

        /// <summary>
        /// Headline definitions for each mechanism type, read from XML as a dictionary and cached,
        /// so every caller shares the same dictionary.
        /// </summary>
        public static IDictionary<MechanismType, IEnumerable<HeadlineDefinition>> HeadlineDefinisions
        {
            get
            {
                if (_headlineDefinisions == null)
                {
                    _headlineDefinisions =
                        (ProfilePath + @"Result/HeadlineDefinitions.xml")
                        .Deserialize<IDictionary<MechanismType, IEnumerable<HeadlineDefinition>>>();
                }

                return _headlineDefinisions;
            }
        }

        /// <summary>
        /// Symbol order for each mechanism type, loaded and cached the same way as
        /// HeadlineDefinisions.
        /// </summary>
        public static IDictionary<MechanismType, IEnumerable<string>> SymbolOrderDefinisions
        {
            get
            {
                if (_symbolOrderDefinisions == null)
                {
                    _symbolOrderDefinisions =
                        (ProfilePath + @"Result/SymbolOrderDefinitions.xml")
                        .Deserialize<IDictionary<MechanismType, IEnumerable<string>>>();
                }

                return _symbolOrderDefinisions;
            }
        }

        /// <summary>
        /// Initial motion sections for each unit, cached after the first read.
        /// </summary>
        public static InitialSectionsForEachUnit InitialSectionsForEachUnit
        {
            get
            {
                if (_initialSectionsForEachUnit == null)
                {
                    _initialSectionsForEachUnit = (ProfilePath + @"Motion/InitialSectionsForEachUnit.xml")
                        .Deserialize<InitialSectionsForEachUnit>();
                }

                return _initialSectionsForEachUnit;
            }
        }

        /// <summary>
        /// Not cached: a new object is read from XML on each access, like the other initial
        /// settings.
        /// </summary>
        public static SectionCategoryExpandedStates SectionCategoryExpandedStates
        {
            get { return (ProfilePath + @"Motion/SectionCategoryExpandedStates.xml").Deserialize<SectionCategoryExpandedStates>(); }
        }

        /// <summary>
        /// Not cached: a new object is read from XML on each access.
        /// </summary>
        public static SectionListDisplaySettings InitialSectionListDisplaySettings
        {
            get { return (ProfilePath + @"Motion/SectionListDisplaySettings.xml").Deserialize<SectionListDisplaySettings>(); }
        }

        /// <summary>
        /// Website link settings for the menu, read from XML once and cached.
        /// </summary>
        public static FAWebsiteURL FAWebsiteURL
        {
            get
            {
                if (_fAWebsiteURL == null)
                {
                    _fAWebsiteURL =
                        (ProfilePath + @"Menu/FAWebsiteURL.xml").Deserialize<FAWebsiteURL>();
                }

                return _fAWebsiteURL;
            }
        }
    }
}
