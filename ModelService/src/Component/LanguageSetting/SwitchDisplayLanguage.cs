/*
 * Tracks the selected display culture and applies it to the process. The constructor seeds the
 * selection from the current UI culture. Assigning a culture with a different Name stores it with
 * change notification, sets all four culture settings, then calls the translation switch.
 */
using System.Collections.Generic;
using System.Globalization;
using GalaSoft.MvvmLight;
using SyneRia.Globalization;
using BrareTra.Resource;

namespace ModelService.Component.LanguageSetting
{
    public class SwitchDisplayLanguage : ObservableObject
    {
        /// <summary>
        /// CTor.
        /// </summary>
        public SwitchDisplayLanguage()
        {
            SelectedCultureData = MultiLanguageManager.GetCultureData(CultureInfo.CurrentUICulture.Name);
        }

        /// <summary>
        /// Get culture list however default language is always first.
        /// </summary>
        public static IEnumerable<CultureData> CultureList => MultiLanguageManager.CultureList;

        /// <summary>
        /// Set Culture Data.
        /// </summary>
        private CultureData _selectedCultureData;
        public CultureData SelectedCultureData
        {
            get => _selectedCultureData;
            set
            {
                // A null value throws here because Name is read without a guard; a culture with
                // the same Name is ignored.
                if (value.Name != _selectedCultureData?.Name)
                {
                    Set(ref _selectedCultureData, value);

                    ChangeCurrentCulture(_selectedCultureData.CultureInfo);

                    BrareTra.Localization.TranslationMessenger.Switch();
                }
            }
        }

        public static void ChangeCurrentCulture(CultureInfo cultureInfo)
        {
            // The Default pair covers threads started later; the Current pair changes only the
            // calling thread.
            CultureInfo.DefaultThreadCurrentUICulture = cultureInfo;
            CultureInfo.DefaultThreadCurrentCulture = cultureInfo;
            CultureInfo.CurrentUICulture = cultureInfo;
            CultureInfo.CurrentCulture = cultureInfo;
        }
    }
}
