/*
 * Presents a SectionBoolean as a section list cell. It shows the shared hyphen placeholder when
 * the boolean is disabled and accepts pasted text only for an enabled one.
 */
using System;
using SyneRia.Extensions;
using GalaSoft.MvvmLight;
using ModelService.Component.Motion;

namespace Views.Motion.ViewModel
{
    public class SectionListBoolCellSetting : ObservableObject, ISectionListCellSetting
    {
        public SectionListBoolCellSetting(SectionBoolean boolean)
        {
            Boolean = boolean;
        }
        public object Value => Boolean.IsEnabled ? Boolean : SectionListLabelCellSetting.Hyphen;
        public SectionBoolean Boolean { get; }
        public bool IsInputtableCell => Boolean.IsEnabled;

        public override string ToString()
        {
            return Boolean.IsEnabled ? Boolean.Value.ToString() : SectionListLabelCellSetting.Hyphen.Text;
        }

        #region IEditorCell
        public void OnPaste(string value)
        {
            // bool.TryParse accepts true or false in any letter case, so pasting "TRUE" sets the
            // value while "1" or "yes" is ignored. IsValid applies the same parse without checking
            // IsEnabled.
            if (bool.TryParse(value, out var result))
            {
                if (Boolean.IsEnabled)
                {
                    Boolean.Value = result;
                }
            }
        }

        public bool IsValid(string value)
        {
            return bool.TryParse(value, out _);
        }
        #endregion

        public void UnregisterEvent()
        {
        }
    }    
}
