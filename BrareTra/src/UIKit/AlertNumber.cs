namespace BrareTra.UIKit
{
    /// <summary>
    /// Alert numbers named after their value; each value is a key of the alert table.
    /// </summary>
    public enum AlertNumber
    {
        /// <summary>Information 0x3001: the inertia ratio is no longer judged.</summary>
        Information12289 = 0x3001,

        /// <summary>Question 0x3100: reset the graph display conditions?</summary>
        Question12544 = 0x3100,
    }
}
