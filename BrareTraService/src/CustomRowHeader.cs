using GalaSoft.MvvmLight;

namespace BrareTraService
{
    /// <summary>
    /// Base of one row of a list with custom headers; rows notify changes of their properties.
    /// </summary>
    public class CustomRowHeader : ObservableObject
    {
    }
}
