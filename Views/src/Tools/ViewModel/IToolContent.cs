using GalaSoft.MvvmLight.CommandWpf;

namespace Views.Tools.ViewModel
{
    /// <summary>
    /// ツールコンテンツのインタフェース定義です。
    /// </summary>
    public interface IToolContent
    {
        /// <summary>
        /// ツールの種類
        /// </summary>
        /// <value>ツールの種類</value>
        ToolType Type { get; }

        /// <summary>
        /// 表示名を渡すプロパティです。
        /// </summary>
        /// <value>表示名</value>
        string Caption { get; }

        /// <summary>
        /// サマリに対する表示内容を渡すプロパティです。
        /// </summary>
        /// <value>表示内容</value>
        IToolSummary Summary { get; }

        /// <summary>
        /// ボタンに対する表示内容を渡すプロパティです。
        /// </summary>
        /// <value>表示内容</value>
        string CommandCaption { get; }

        /// <summary>
        /// ボタンに対するプロパティです。
        /// </summary>
        /// <value>ボタンコマンド</value>
        RelayCommand ExecuteCommand { get; }

        /// <summary>
        /// ボタンが有効かを渡すプロパティです。
        /// </summary>
        /// <value>true:有効、false:無効</value>
        bool IsEnabledCommand { get; }

        /// <summary>
        /// フリースペースに表示するコンテンツ
        /// </summary>
        /// <value>表示内容</value>
        IAdditionalObject FreeSpace { get; }
    }
}
