/*
 * Summary for the selection tool export. It holds a help address chosen once by OS culture and two
 * summary strings, the second of which depends on whether the project is multi-axis.
 */
using SyneRia.Globalization;
using ModelService;

namespace Views.Tools.ViewModel
{
    public class SelectionToolFileExportSummary : IToolSummary
    {
        private string _navigateUri;

        public SelectionToolFileExportSummary(bool isMultiAxisProject)
        {
            IsMultiAxisProject = isMultiAxisProject;
        }

        public string NavigateUri
        {
            get
            {
                // The address is chosen on first read and cached. An empty field counts as unset,
                // so a later culture change has no effect.
                if (string.IsNullOrEmpty(_navigateUri))
                {
                    if (CultureData.IsNotJapanOSCulture)
                    {
                        _navigateUri = "https://www.gallerex.com/fa/products/select/index.html";
                    }
                    else
                    {
                        _navigateUri = "https://www.gallerex.co.jp/fa/ssl/products/select/index.html";
                    }
                }

                return _navigateUri;
            }
        }
        private bool IsMultiAxisProject { get; }
        public static string FirstSummary => "SelectionToolSummary1";
        public string SecondSummary
        {
            get
            {
                // Multi-axis projects get the third summary string, and all others get the second.
                if (IsMultiAxisProject)
                {
                    return "SelectionToolSummary3";
                }
                else
                {
                    return "SelectionToolSummary2";
                }
            }
        }
    }
}
