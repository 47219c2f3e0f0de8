using System;
using System.Linq;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using SyneRia.Extensions;

namespace ModelService.Component.SecretFunction
{
    /// <summary>
    /// 特殊機能（隠しワード）の入力を受け付けます。
    /// The word entered is the number of a function code. A valid code is added to the user's
    /// valid function list (saved at exit) and announced as Tuple&lt;Code, bool&gt; on the default
    /// messenger, so the selection and result views update. AllFunctionInvalid turns every function
    /// off, AllFunctionValid turns every function on; retired (Obsolete) codes stay off.
    /// </summary>
    public class SecretFunctionManager : ObservableObject
    {
        private bool _isPossibleInput;

        /// <summary>
        /// 隠しワードの入力欄を表示するか
        /// </summary>
        public bool IsPossibleInput
        {
            get { return _isPossibleInput; }
            set { Set(ref _isPossibleInput, value); }
        }

        /// <summary>
        /// 入力された隠しワードを検証し、一致する特殊機能を有効または無効にします。
        /// A word that names no code changes nothing.
        /// </summary>
        /// <param name="key">入力された隠しワード</param>
        public void ValidSecretFunction(string key)
        {
            int number;
            if (!int.TryParse(key, out number) || !Enum.IsDefined(typeof(Code), number))
            {
                return;
            }

            var code = (Code)number;
            if (code == Code.NoFunction || code.GetAttribute<ObsoleteAttribute>() != null)
            {
                return;
            }

            if (code == Code.AllFunctionInvalid)
            {
                var disabled = UserSettingInfo.ValidFuncList.ValidFuncName.Select(f => f.SecretFunctionCode).ToArray();
                UserSettingInfo.ValidFuncList.ValidFuncName = Enumerable.Empty<SecretFunctionInfo>();
                foreach (var c in disabled)
                {
                    Messenger.Default.Send(Tuple.Create(c, false));
                }
            }
            else if (code == Code.AllFunctionValid)
            {
                var all = Enum.GetValues(typeof(Code)).Cast<Code>()
                    .Where(c => c != Code.NoFunction && c != Code.AllFunctionInvalid && c != Code.AllFunctionValid
                                && c.GetAttribute<ObsoleteAttribute>() == null);
                foreach (var c in all)
                {
                    Enable(c);
                }
            }
            else
            {
                Enable(code);
            }

            IsPossibleInput = false;
        }

        /// <summary>
        /// 特殊機能を有効にします。既に有効な機能は何もしません。
        /// </summary>
        private static void Enable(Code code)
        {
            if (UserSettingInfo.ValidFuncList.ValidFuncName.Any(f => f.SecretFunctionCode == code))
            {
                return;
            }

            UserSettingInfo.ValidFuncList.ValidFuncName =
                UserSettingInfo.ValidFuncList.ValidFuncName.Concat(new[] { new SecretFunctionInfo(code, false) }).ToArray();
            Messenger.Default.Send(Tuple.Create(code, true));
        }
    }
}
