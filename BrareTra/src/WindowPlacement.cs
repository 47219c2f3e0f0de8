using System.Runtime.Serialization;

namespace BrareTra
{
    /// <summary>
    /// Placement of a window kept in a view state between sessions.
    /// </summary>
    [DataContract(Namespace = "")]
    public class WindowPlacement
    {
    }
}
