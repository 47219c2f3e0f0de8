/*
 * Free-text notes that the export tool passes into the file root.
 */
namespace Views.Tools.ViewModel
{
    public class UserNotes : IAdditionalObject
    {
        public string Notes { get; set; }
    }
}
