/*
 * View model for the settings menu. CurrentContent chooses which settings page is shown, and the
 * model exposes the objects each page binds to. Show commands set CurrentContent to the top-level
 * menu or to unit settings. The unit-setting view model, display-language switcher, window
 * controller and about information are created on first access and then kept. The secret-function
 * view model can be replaced from outside, as SettingMenuView does on load, and its setter raises
 * a change so bindings pick up the new instance.
 */
using System.Windows;
using GalaSoft.MvvmLight.Command;
using ModelService.Component.AboutApp;
using ModelService.Component.LanguageSetting;
using ModelService.Component.Project;
using ModelService.Component.Welcome;
using Views.Common;
using Views.MainFrame.ViewModel;
using Views.UnitSetting.ViewModel;

namespace Views.SettingMenu.ViewModel
{
    public class SettingMenuViewModel : SubViewModelBase
    {
        public override SelectionStep SelectionStep { get { return SelectionStep.SettingMenu; } }

        #region Contentの切り替え

        private SettingMenuContent _currentContent;
        /// <summary>
        /// Set raises PropertyChanged only when the value differs, so selecting the page already
        /// shown sends no notification.
        /// </summary>
        public SettingMenuContent CurrentContent
        {
            get { return _currentContent; }
            set { Set(ref _currentContent, value); }
        }
        #endregion

        //SecretFunctionViewModel
        SecretFunctionManagerViewModel _secretFunctionManagerViewModel= new SecretFunctionManagerViewModel();
        /// <summary>
        /// Starts with an instance from the field initializer, so bindings have a target before the
        /// view's OnLoaded assigns a new one.
        /// </summary>
        public SecretFunctionManagerViewModel SecretFunctionManagerViewModel
        {
            get
            {
                return _secretFunctionManagerViewModel;
            }
            set
            {
                Set(ref _secretFunctionManagerViewModel, value);
            }
        }


        #region SettingMenuへ戻る
        RelayCommand _showSettingMenuCommand;
        public RelayCommand ShowSettingMenuCommand
        {
            get
            {
                if (_showSettingMenuCommand == null)
                {
                    _showSettingMenuCommand = new RelayCommand
                        (() =>
                        {
                            CurrentContent = SettingMenuContent.SettingMenu;
                        });
                }
                return _showSettingMenuCommand;
            }
        }
        #endregion

        #region SettingMenu/UnitSetting
        UnitSettingViewModel _unitSettingViewModel;
        public UnitSettingViewModel UnitSettingViewModel
        {
            get
            {
                if (_unitSettingViewModel == null)
                {
                    // Built only when this property is first read, then reused on later visits, so
                    // its state survives switching between pages.
                    _unitSettingViewModel = new UnitSettingViewModel();
                }
                return _unitSettingViewModel;
            }
        }

        #region SettingMenu/UnitSettingへの移動

        RelayCommand _showUnitSettingCommand;
        public RelayCommand ShowUnitSettingCommand
        {
            get
            {
                if (_showUnitSettingCommand == null)
                {
                    _showUnitSettingCommand = new RelayCommand(() => {
                        CurrentContent = SettingMenuContent.UnitSetting;
                    });
                }
                return _showUnitSettingCommand;
            }
        }
        #endregion

        #endregion

        #region SettingMenu/LanguageSetting

        SwitchDisplayLanguage _switchDisplayLanguage;
        public SwitchDisplayLanguage SwitchDisplayLanguage
        {
            get
            {
                if (_switchDisplayLanguage == null)
                {
                    _switchDisplayLanguage = new SwitchDisplayLanguage();
                }
                return _switchDisplayLanguage;
            }
        }

        #endregion

        #region SettingMenu/UpdateCheck

        MainFrameController _windowController;

        public MainFrameController WindowController
        {
            get
            {
                if (_windowController == null)
                {
                    // Built from the running Application and the shared App.ViewStateManager.
                    // Because of the null check, only the first access constructs it.
                    _windowController= new MainFrameController(Application.Current,App.ViewStateManager);
                }
                return _windowController;
            }
        }

        #endregion

        #region AboutApp

        AboutApp _aboutApp;
        public AboutApp AboutApp
        {
            get
            {
                if (_aboutApp == null)
                {
                    _aboutApp = new AboutApp();
                }
                return _aboutApp;
            }
        }

        #endregion

        #region WelcomeSetting

        /// <summary>
        /// Static and read from WelcomeUtility on every get, so it reflects whatever setting that
        /// class holds now. No change notification is raised here.
        /// </summary>
        public static WelcomeSetting WelcomeSetting { get { return WelcomeUtility.WelcomeSetting; } }

        #endregion
    }
}
