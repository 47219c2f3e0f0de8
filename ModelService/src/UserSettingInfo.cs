/*
 * Keeps the application's per-user settings as XML files in a product-named folder under the
 * roaming ApplicationData directory, plus a display-language fallback read from the registry. Each
 * setting pairs a path property with a static field that its getter fills on first access by
 * deserializing the file, then reuses. LoadUserSetting applies the UI culture, wires the
 * translation delegates and hands the loaded objects to their utility classes. SaveUserSetting
 * reads most values back from those same utilities and serializes them, so it depends on the
 * objects Load put there.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using SyneRia;
using SyneRia.Extensions;
using SyneRia.Extensions.Object;
using SyneRia.Globalization;
using SyneRia.IO;
using SyneRia.Localization;
using SyneRia.Win32.Registry;
using BrareTra.Localization;
using BrareTra.Resource;
using BrareTraService.Localization;
using BrareTraService.Docking;
using ModelService.Component;
using ModelService.Component.LanguageSetting;
using ModelService.Component.Motion;
using ModelService.Component.Motion.Import;
using ModelService.Component.Print;
using ModelService.Component.Project;
using ModelService.Component.Result;
using ModelService.Component.SecretFunction;
using ModelService.Component.Unit;
using ModelService.Component.UnitSetting;
using ModelService.Component.Welcome;

namespace ModelService
{
    /// <summary>
    /// Every member is static, so each cached setting is shared across the whole process and lasts
    /// until it ends.
    /// </summary>
    public static class UserSettingInfo
    {

        #region Fileの保存先(ApplicationData)
        private static DirectoryInfo userSettingDirectory;
        public static string UserSettingPath
        {
            get
            {
                if ( userSettingDirectory == null )
                {
                    // The path is built with a trailing backslash, and each file-path property
                    // appends a bare file name. FullName is therefore relied on to end in a
                    // separator, giving paths such as
                    // <ApplicationData>\<ProductName>\UnitSetting.xml.
                    userSettingDirectory = DirectoryHelper.CreateDirectory( Environment.GetFolderPath( Environment.SpecialFolder.ApplicationData ) + @"\" + ApplicationInfo.ProductName + @"\" );
                }
                return userSettingDirectory.FullName;
            }
        }
        #endregion

        #region LanguageSetting
        private static string DisplayLanguageFilePath
        {
            get { return UserSettingPath + @"DisplayLanguage.xml"; }
        }

        private static string DriveSizeRegRoot
        {
            // RegistryKey.ToString returns the key's full name, so this yields
            // HKEY_LOCAL_MACHINE\SOFTWARE followed by a fixed subpath. The key is reopened each
            // time the property is read.
            get { return Registry.LocalMachine.OpenSubKey("SOFTWARE").ToString() + @"\MITSUBISHI\Motorizer"; }
        }

        private static string KeyNameApp
        {
            get { return DriveSizeRegRoot + @"\App"; }
        }

        private static string ValueNameLocaleID
        {
            get { return "LocaleID"; }
        }

        /// <summary>
        /// Fallback locale identifier passed to RegistryEx.GetValue when InitialCulture reads
        /// LocaleID.
        /// </summary>
        private static int DefaultValueLocaleID
        {
            get { return 1033; } // 英語
        }

        private static CultureInfo _uiCulture;
        public static CultureInfo UICulture
        {
            get
            {
                // Resolved once per process: MultiLanguageManager turns the culture name from
                // DisplayLanguage.xml, or InitialCulture's name supplied by the lambda, into a
                // culture. A language written later by SaveUserSetting only takes effect on the
                // next start.
                if ( _uiCulture == null )
                {
                    // Get the serialized culture data.
                    var cultureName =  DisplayLanguageFilePath.DeserializeOrElse<string>( () =>
                    {
                        // It is uncommon circumstance that cultureName is Empty.
                        return InitialCulture.Name;
                    } );
                    // Culture information is obtained from the specified culture name.
                    _uiCulture = MultiLanguageManager.GetCultureData( cultureName ).CultureInfo;
                }

                return _uiCulture;
            }
        }

        private static CultureInfo _initialCulture;
        private static CultureInfo InitialCulture
        {
            get
            {
                // The integer LocaleID under the App key, or the fallback, is turned into a
                // culture by CultureData.GetCultureData. In this class it is reached only through
                // the UICulture lambda.
                if ( _initialCulture == null )
                {
                    // get from Registry
                    _initialCulture = CultureData.GetCultureData( new RegistryEx().GetValue<int>( KeyNameApp, ValueNameLocaleID, DefaultValueLocaleID ) ).CultureInfo;
                }

                return _initialCulture;
            }
        }
        #endregion

        #region unit
        public static string UnitSettingFilePath
        {
            get { return UserSettingPath + @"UnitSetting.xml"; }
        }

        private static UnitInfo _unitInfo;
        public static UnitInfo UnitInfo
        {
            get
            {
                if ( _unitInfo == null )
                {
                    // Deserialized from UnitSetting.xml. LoadUserSetting reads SelectedUnitMode
                    // and UnitList from it, but SaveUserSetting builds a fresh UnitInfo from
                    // UnitUtility instead of writing this object.
                    _unitInfo = UnitSettingFilePath.DeserializeOrDefault<UnitInfo>();
                }
                return _unitInfo;
            }
        }
        #endregion

        #region Dockingçée…ÇÃä÷ìIÇ»í«â¡ê›íË
        /// <summary>
        /// Cached docking layout. Nothing in this class writes SettingFilePath, and SaveUserSetting
        /// leaves it out.
        /// </summary>
        private static BrareTraService.Docking.DockControlSettingData _layoutSetting;

        /// <summary>
        /// Dockingç\ë¢Ç≤Ç∆Ç…ï€ë∂Ç≥ÇÍÇ‹ÇπÇÒÅBÇ±ÇÃïœêîÇÕäeÉNÉâÉXÇ≈ÇÕégÇÌÇ»Ç¢ÇÊÇ§Ç…ÅB
        /// </summary>
        public static string SettingFilePath
        {
            get { return UserSettingPath + @"DockControlSetting.xml"; }
        }

        private static string InitSettingFilePath
        {
            // This file lives in the application's config directory rather than the per-user
            // folder. It is the alternative source for LayoutSetting and the only source for
            // InitialLayout.
            get { return ApplicationInfo.ConfigDir + @"InitialDockControlSetting.xml"; } // dockãÆådí≤. é¿ÉtÉ@ÉCÉãÇ©ÇÁïœçXï\. 
        }

        public static BrareTraService.Docking.DockControlSettingData LayoutSetting
        {
            get
            {
                if ( _layoutSetting == null )
                {
                    // The user's saved layout file is tried first, with the config-directory
                    // layout file passed as the alternative source.
                    _layoutSetting = SettingFilePath.DeserializeOr<DockControlSettingData>( InitSettingFilePath );
                }
                return _layoutSetting;
            }
        }

        private static BrareTraService.Docking.DockControlSettingData _initialLayout;
        public static BrareTraService.Docking.DockControlSettingData InitialLayout
        { 
            get
            {
                if ( _initialLayout == null )
                {
                    // Read only from the initial file, never from the user's layout, so it stays
                    // independent of LayoutSetting.
                    _initialLayout = InitSettingFilePath.Deserialize<DockControlSettingData>();
                }
                return _initialLayout;
            }
        }
        #endregion

        #region ValidFuncList.xml
        public static string ValidFuncListFileName
        {
            get { return "ValidFuncList.xml"; }
        }

        public static string ValidFuncListFilePath
        {
            get { return UserSettingPath + ValidFuncListFileName; }
        }

        private static ValidFuncList _validFuncList;
        public static ValidFuncList ValidFuncList
        {
            get {
                if ( _validFuncList == null )
                {
                    // The cached object keeps entries marked volatile; SaveUserSetting filters
                    // them out only when writing.
                    _validFuncList = ValidFuncListFilePath.DeserializeOrDefault<ValidFuncList>();
                }

                return _validFuncList;
            }
        }

        public static bool EnableProjectConverter
        {
            get
            {
                // True when any entry in the cached list carries Code.ProjectConverter; an empty
                // list gives false.
                return ValidFuncList.ValidFuncName.Any( a => a.SecretFunctionCode == Code.ProjectConverter );
            }
        }
        #endregion

        #region WelcomeSetting.xml
        public static string WelcomeFilePath
        {
            get { return UserSettingPath + @"WelcomeSetting.xml"; }
        }

        private static WelcomeSetting _welcomeSetting;
        public static WelcomeSetting WelcomeSetting
        {
            get
            {
                if ( _welcomeSetting == null )
                {
                    // LoadUserSetting hands this same object to WelcomeUtility, and
                    // SaveUserSetting writes whatever WelcomeUtility holds at that time.
                    _welcomeSetting = WelcomeFilePath.DeserializeOrDefault<WelcomeSetting>();
                }
                return _welcomeSetting;
            }
        }
        #endregion

        #region ProjectSetting.xml
        public static string ProjectSettingFilePath
        {
            get { return UserSettingPath + @"ProjectSetting.xml"; }
        }

        private static ProjectSetting _prjSetting;
        public static ProjectSetting ProjectSetting
        {
            get
            {
                if ( _prjSetting == null )
                {
                    // The lambda builds the alternative value from a new TargetDriveType, the
                    // power-supply voltage condition of the initial "BallScrew" motor condition
                    // group, a Copy of UnitUtility's unit types, the initial wave display settings
                    // and a new ResultSetting. Because it reads UnitUtility, LoadUserSetting runs
                    // UnitUtility.Initialize first.
                    _prjSetting = ProjectSettingFilePath.DeserializeOrElse( () => new ProjectSetting(
                            new TargetDriveType(), // Ç¢Ç‹ÇÕ TargetDriveType ì¡Ç…ïsóvÇ»ÅB
                            ApplicationInfo.GetInitialMotorConditionGroupList( "BallScrew" ).PowerSupplyVoltageCondition,
                            UnitUtility.GetUnitTypes().Copy(),
                            ApplicationInfo.InitialWaveDisplaySettings,
                            new ResultSetting() ) );
                }
                return _prjSetting;
            }
        }
        #endregion

        #region PrintSetting.xml
        public static string PrintSettingFilePath
        {
            get { return UserSettingPath + @"PrintSetting.xml"; }
        }

        private static PrintSetting _printSetting;
        public static PrintSetting PrintSetting
        {
            get
            {
                if ( _printSetting == null )
                {
                    // LoadUserSetting hands this to no utility, and SaveUserSetting serializes
                    // this cached object directly, so changes must be made on this instance to be
                    // saved.
                    _printSetting = PrintSettingFilePath.DeserializeOrDefault<PrintSetting>();
                }
                return _printSetting;
            }
        }
        #endregion

        #region MotionImportSettings
        public static string MotionImportSettingsFilePath
        {
            get { return UserSettingPath + @"MotionImportSettings.xml"; }
        }

        private static MotionImportSettings _motionImportSettings;
        public static MotionImportSettings MotionImportSettings
        {
            get
            {
                if ( _motionImportSettings == null )
                {
                    // Handed to MotionPointLoaderUtility on load; saving writes that utility's
                    // object back to MotionImportSettings.xml.
                    _motionImportSettings = MotionImportSettingsFilePath.DeserializeOrDefault<MotionImportSettings>();
                }
                return _motionImportSettings;
            }
        }
        #endregion

        #region ÉÇÅ[ÉVÉáÉìÉäÉXÉgÇÇ≤Ç∆Ç»Ç«â¡ÇŒÇ∑
        public static string MotionListFilePath
        {
            get { return UserSettingPath + @"MotionListSetting.xml"; }
        }

        private static SectionListColumnSettings _sectionListColumnSettings;
        public static SectionListColumnSettings SectionListColumnSettings
        {
            get
            {
                if ( _sectionListColumnSettings == null )
                {
                    // Handed to SectionListUtility on load and saved from there to
                    // MotionListSetting.xml.
                    _sectionListColumnSettings = MotionListFilePath.DeserializeOrDefault<SectionListColumnSettings>();
                }
                return _sectionListColumnSettings;
            }
        }
        #endregion

        #region Load/Save Setting
        /// <summary>
        /// Order matters here. The UI culture is applied before InitTranslate and before any other
        /// setting loads. UnitUtility.Initialize runs before ProjectSetting is read, because that
        /// property's default builder calls UnitUtility.GetUnitTypes.
        /// </summary>
        public static void LoadUserSetting()
        {
            // LanguageSetting
            SwitchDisplayLanguage.ChangeCurrentCulture( UICulture );
            // tuner4wpfã@î\ÇÃì±ì¸
            InitTranslate();

            // unit
            UnitInfo unitInfo = UnitInfo;
            UnitUtility.Initialize( unitInfo.SelectedUnitMode, unitInfo.UnitList );

            // WelcomeSetting
            WelcomeUtility.WelcomeSetting = WelcomeSetting;

            // ProjectSetting
            ProjectSettingUtilty.InitProjectSetting = ProjectSetting;

            // MotionImportSetting
            MotionPointLoaderUtility.MotionImportSettings = MotionImportSettings;

            // MotionListSetting
            SectionListUtility.SectionListColumnSettings = SectionListColumnSettings;
        }

        /// <summary>
        /// Localizedä÷òAÇÃèâä˙âª
        /// </summary>
        private static void InitTranslate()
        {
            // Tuner4wpf.Localization Ç… MultiLanguageManager ÇÃã@î\ÇìØä˙
            TranslateExtension.Translate = ( k, useShortCaption ) => MultiLanguageManager.GetString( k, useShortCaption );
            // Maps a text back to its key using whatever CurrentUICulture is at call time, not the
            // cached UICulture.
            TranslateExtension.ConvertToKey = k => MultiLanguageManager.GetKey( CultureInfo.CurrentUICulture, k );

            // Translater.Translate ÇÕ argument key ëŒâû
            Translater.TranslateFunc = ( transKey, useShortCaption ) =>
                TranslateKeyFormter.TranslateArgumentFormat( transKey, useShortCaption, ( k, u ) => MultiLanguageManager.GetString( k, u )  );
        }

        /// <summary>
        /// The language saved is CurrentUICulture's name rather than the cached UICulture, so a
        /// language switched during the session is what UICulture reads at the next start.
        /// </summary>
        public static void SaveUserSetting()
        {
            // LanguageSetting
            CultureInfo.CurrentUICulture.Name.Serialize( DisplayLanguageFilePath );

            // unitèëÇÀÇ≠
            UnitInfo unitInfo = new UnitInfo( UnitUtility.GetUnitTypes(), UnitUtility.SelectedUnitMode );
            // Rebuilt from UnitUtility's current types and selected mode, so unit changes made
            // after load are saved while the cached UnitInfo stays as first loaded.
            unitInfo.Serialize( UnitSettingFilePath );

            ValidFuncList validFuncList = new ValidFuncList();
            // Entries whose IsVolatile is true are left out of the file, so they last only for the
            // current process. The cached ValidFuncList itself is not altered by this filter.
            validFuncList.ValidFuncName = ValidFuncList.ValidFuncName.Where( list => !list.IsVolatile ); // îÒâ¡é∫ÇÕï€ë∂ñ≥åÿ
            validFuncList.Serialize( ValidFuncListFilePath );

            // WelcomeSetting èëÇ´çûÇ›
            WelcomeUtility.WelcomeSetting.Serialize( WelcomeFilePath );

            // ProjectSetting èëÇ´çûÇ›
            ProjectSettingUtilty.InitProjectSetting.Serialize( ProjectSettingFilePath );

            // PrintSetting èëÇ´çûÇ›
            PrintSetting.Serialize( PrintSettingFilePath );

            // MotionImportSetting èëÇ´çûÇ›
            MotionPointLoaderUtility.MotionImportSettings.Serialize( MotionImportSettingsFilePath );

            // MotionListSetting èëÇ´çûÇ›
            SectionListUtility.SectionListColumnSettings.Serialize( MotionListFilePath );
        } 
        #endregion
    }
}
