using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Views.Common
{
    /// <summary>
    /// ウインドウのキーバインドを、子要素より先に処理します。
    /// </summary>
    public static class PreviewHandleKeyBinding
    {
        /// <summary>
        /// 押されたキーに一致するウインドウのキーバインドのコマンドを実行します。
        /// Only the first matching binding whose command can execute is run.
        /// </summary>
        /// <param name="window">キーバインドを持つウインドウ</param>
        /// <param name="e">キーイベントの引数</param>
        /// <returns>コマンドを実行した場合は true</returns>
        public static bool TranslateInput(Window window, KeyEventArgs e)
        {
            var binding = window.InputBindings.OfType<KeyBinding>()
                .FirstOrDefault(k => k.Gesture != null && k.Gesture.Matches(window, e) && k.Command != null && k.Command.CanExecute(k.CommandParameter));

            if (binding == null)
            {
                return false;
            }

            binding.Command.Execute(binding.CommandParameter);
            return true;
        }
    }
}
