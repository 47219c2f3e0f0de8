/*
 * View model for the hidden-word feature, wrapping a SecretFunctionManager created in its
 * constructor. SecretFunctionVisibileControl sets the manager's IsPossibleInput flag.
 * SecretFunctionSetting hands a string to ValidSecretFunction. Key holds the text box entry.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using ModelService.Component.SecretFunction;

namespace Views.SettingMenu.ViewModel
{
    /// <summary>
    /// 隠しワード用のViewModel
    /// </summary>
    public class SecretFunctionManagerViewModel:ObservableObject
    {
        /// <summary>
        /// 隠しワードの結果が入ったプロパティ
        /// </summary>
        public SecretFunctionManager SecretFunction { get; }
        public SecretFunctionManagerViewModel()
        {
            SecretFunction = new SecretFunctionManager();
        }

        RelayCommand _secretFunctionVisibileControl;
        /// <summary>
        /// 隠しワード入力欄の現れるコマンド
        /// </summary>
        public RelayCommand SecretFunctionVisibileControl
        {
            get
            {
                if (_secretFunctionVisibileControl == null)
                {
                    // Created lazily on first get and then reused, so bindings always see the same
                    // command instance.
                    _secretFunctionVisibileControl = new RelayCommand(() => SecretFunction.IsPossibleInput = true);
                }
                return _secretFunctionVisibileControl;
            }
        }

        /// <summary>
        /// Textboxで入力されたテキスト
        /// </summary>
        private string _key = string.Empty;
        public string Key
        {
            get
            {
                return _key;
            }
            set
            {
                // Set raises PropertyChanged for "Key" only when the new text differs from the
                // stored one.
                Set("Key", ref _key, value);
            }
        }

        RelayCommand<string> _secretFunctionSetting;
        /// <summary>
        /// 隠しコマンド実行コマンド
        /// </summary>
        public RelayCommand<string> SecretFunctionSetting
        {
            get
            {
                if (_secretFunctionSetting == null)
                {
                    // The lambda parameter named Key hides the Key property, so the value checked
                    // is the command parameter passed by the binding, not this view model's Key.
                    _secretFunctionSetting = new RelayCommand<string>((string Key) => SecretFunction.ValidSecretFunction(Key));
                }
                return _secretFunctionSetting;
            }
        }

    }
}
