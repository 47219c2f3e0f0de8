/*
 * Summary object for the gearbox import tool. Instances come only from Create, and the summary is
 * one fixed string.
 */
namespace Views.Tools.ViewModel
{
    public sealed class GearBoxImportToolSummary : IToolSummary
    {
        private GearBoxImportToolSummary()
        {
        }

        public static GearBoxImportToolSummary Create()
        {
            return new GearBoxImportToolSummary();
        }

        public static string Summary => "GearBoxImportToolSummary";
    }
}
