namespace BrareTra.UIKit
{
    /// <summary>
    /// Alerts of printing; each value is a key of the alert table.
    /// </summary>
    public enum AlertType
    {
        /// <summary>There is no printer to print to.</summary>
        NoPrinterToOutput = 0x5008,
    }
}
