namespace BrareTra.UIKit
{
    /// <summary>
    /// Alerts on loading the custom data sheets; each value is a key of the alert table.
    /// </summary>
    public enum AlertMessageCode
    {
        /// <summary>A custom data sheet has the same name as data shipped with the software.</summary>
        File_Same_As_Software = 0x0011,

        /// <summary>There are more than 100 custom data sheets.</summary>
        Custom_File_Count_Greater_Than_100 = 0x0012,

        /// <summary>A custom data sheet is larger than 1 MB.</summary>
        Custom_File_Size_Greater_Than_1MB = 0x0013,

        /// <summary>An image of a custom data sheet is too large.</summary>
        ImageFileSizeIsHugeInCustomFile = 0x0014,
    }
}
