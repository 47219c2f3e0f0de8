/*
 * Supplies a help identifier and a caption for an item that offers help.
 */
using System.Xml.Serialization;
using GalaSoft.MvvmLight;

namespace ModelService.Component
{
    /// <summary>
    /// ヘルプ機能インターフェイス
    /// </summary>
    public interface IHelp
    {
        string HelpId { get; }
        string HelpCaption { get; }
    }
}
