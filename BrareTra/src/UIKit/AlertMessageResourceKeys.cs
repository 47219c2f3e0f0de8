namespace BrareTra.UIKit
{
    /// <summary>
    /// Alerts of the motion pattern named by their message; each value is a key of the alert
    /// table.
    /// </summary>
    public enum AlertMessageResourceKeys
    {
        /// <summary>The points exceed the upper limit, so the dwell time was set to 0.</summary>
        点数が最大値を超えるため滞留時間を0にしました = 0x2213,
    }
}
