using System;
using BrareTra.UIKit;
using ModelService;

namespace Views.Tools.ViewModel
{
    /// <summary>
    /// インポート操作の共通処理です。
    /// </summary>
    public static class ImportOperation
    {
        /// <summary>
        /// 本アプリが複数起動しているかを返す関数
        /// </summary>
        private static Func<bool> _isMultipleRunning = () => false;

        /// <summary>
        /// 初期化します。
        /// </summary>
        /// <param name="isMultipleRunning">本アプリが複数起動しているかを返す関数</param>
        public static void Initialize(Func<bool> isMultipleRunning)
        {
            _isMultipleRunning = isMultipleRunning;
        }

        /// <summary>
        /// インポート操作を実行します。
        /// While another instance of the program runs nothing is imported, because the other
        /// instance would keep using the files it has read. Writing outside the permitted folder
        /// is reported by alert instead of failing the program.
        /// </summary>
        /// <param name="operation">インポート操作</param>
        public static void OperationBase(Action operation)
        {
            if (_isMultipleRunning())
            {
                AlertMessenger.Show((int)AlertNo.MultipleInstances, _ => { });
                return;
            }

            try
            {
                operation();
            }
            catch (UnauthorizedAccessException)
            {
                AlertMessenger.Show((int)AlertNo.UnauthorizedAccessImport, _ => { });
            }
        }
    }
}
