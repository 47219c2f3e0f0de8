namespace BrareTra.UIKit
{
    /// <summary>
    /// Alerts of the transmission list; each value is a key of the alert table.
    /// </summary>
    public enum AlertId
    {
        /// <summary>No further transmission element can be added.</summary>
        AddData = 0x2100,

        /// <summary>Remove the selected transmission element?</summary>
        RemoveData = 0x2102,
    }
}
