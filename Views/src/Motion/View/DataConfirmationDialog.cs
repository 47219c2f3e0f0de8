/*
 * Opens a modal dialog that shows one MotionPointData. Show builds a DataConfirmationView around
 * the data, wraps it in this DialogViewer with the given owner, and waits until the dialog closes.
 */
using System.Windows;
using ModelService.Component.Motion;
using BrareTra.UIKit;

namespace Views.Motion.View
{
    public class DataConfirmationDialog :DialogViewer<DataConfirmationView>
    {
        public DataConfirmationDialog(Window parent, MotionPointData data) : base(parent, new DataConfirmationView(data))
        {
        }

        public static void Show(MotionPointData pointData, Window owner)
        {
            var dialog = new DataConfirmationDialog(owner, pointData);           
            dialog.ShowDialog();
        }
    }
}
