/*
 * Holds a status-bar message with a hint caption and description. Empty has all three blank, and
 * HasMessage is false for a null or empty message.
 */
using System.Windows;
using SyneRia.Localization;

namespace ModelService.Component.Result
{
	public class StatusBarContent
	{
		public static readonly StatusBarContent Empty = new StatusBarContent(string.Empty, string.Empty, string.Empty);

		public StatusBarContent(string message, string hintCaption, string hintDescription)
		{
			Message = message;
			HintCaption = hintCaption;
			HintDescription = hintDescription;
		}

		public string Message { get; }

		public string HintCaption { get; }

		public string HintDescription { get; }

		public bool HasMessage => !string.IsNullOrEmpty(Message);
	}
}
