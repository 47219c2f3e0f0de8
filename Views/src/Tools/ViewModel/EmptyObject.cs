/*
 * An IAdditionalObject carrying no data, for tools that show no extra content.
 */
namespace Views.Tools.ViewModel
{
    public class EmptyObject : IAdditionalObject
    {
        public EmptyObject()
        {
        }
    }
}
