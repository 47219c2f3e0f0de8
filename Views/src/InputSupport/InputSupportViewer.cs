/*
 * Wraps an InputSupportView built from the given view model in a DialogViewer owned by the top
 * window.
 */
namespace Views.InputSupport
{
	using BrareTra.UIKit;
	using System.Windows;
	using Views.InputSupport.View;

	public class InputSupportViewer : DialogViewer<InputSupportView>
	{
		public InputSupportViewer(Window topWindow, ViewModel.InputSupportViewModel supportContent)
			: base(topWindow, new InputSupportView(supportContent))
		{
		}
	}
}
