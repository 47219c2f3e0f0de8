namespace BrareTra
{
    /// <summary>
    /// Marks a modeless child window of the main window. <see cref="WindowManager"/> hides, shows
    /// and closes these windows together with the main window.
    /// </summary>
    public interface IModelessWindow
    {
    }
}
