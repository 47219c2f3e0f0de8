/*
 * Suppresses every mouse button press and key press on the ListBox while Ctrl is held by marking
 * the tunnelling preview events handled, so Ctrl-based multi-selection never reaches the normal
 * handlers. The Ctrl state is read anew for each event.
 */
using System.Windows.Controls;

namespace BrareTra.Controls
{
    /// <summary>
    /// Ctrlキー選択を無効化したListBoxです。
    /// </summary>
    public class CtrlDisabledListBox : ListBox
    {
        /// <summary>
        /// CtrlDisabledListBoxクラスのインスタンスを初期化します。
        /// </summary>
        public CtrlDisabledListBox()
        {
            // Ctrlキー押下中のマウス操作を無効化
            this.PreviewMouseDown += (s, e) => e.Handled = IsCtrlPressed();

            // Ctrlキー押下中のキーボード操作を無効化
            this.PreviewKeyDown += (s, e) => e.Handled = IsCtrlPressed();
        }

        /// <summary>
        /// Ctrlキーが押下されているかどうかを確認します。
        /// </summary>
        /// <returns>Ctrlキーが押下されている場合はTrue。</returns>
        private static bool IsCtrlPressed()
        {
            // Masking Modifiers with Control gives a nonzero value whenever Ctrl is down, whether
            // or not Shift or Alt are also held.
            return (System.Windows.Input.Keyboard.Modifiers & System.Windows.Input.ModifierKeys.Control) > 0;
        }
    }
}
