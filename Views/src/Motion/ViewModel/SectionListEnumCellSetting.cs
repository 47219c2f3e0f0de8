/*
 * Presents an ISectionInputType as a drop-down section list cell. Value reads and writes the raw
 * enum value through the input type, SelectedItem and ItemsSource work with the enum's member
 * names, and ToString shows the translated name. Pasted text is first turned into a key by
 * ConvertToKey and then parsed as a member name of the input type's enum.
 */
using System;
using System.ComponentModel;
using SyneRia.Extensions;
using GalaSoft.MvvmLight;
using ModelService.Component.Motion;
using BrareTra.Localization;
using static BrareTra.Localization.TranslateExtension;

namespace Views.Motion.ViewModel
{
    public class SectionListEnumCellSetting : ObservableObject, ISectionListCellSetting
    {
        public SectionListEnumCellSetting(ISectionInputType inputType)
        {
            InputType = inputType;
            RegisterEvent();
        }

        public object Value
        {
            get { return InputType.GetInputType();}
            set { InputType.SetInputType(value);}
        }        
        public ISectionInputType InputType { get; }
        public string SelectedItem
        {
            // Enum.GetName returns null when Value is not a defined member of the enum type.
            get { return Enum.GetName(InputType.GetEnumType(), Value); }
            set
            {
                // Names that do not parse for the enum are ignored, leaving Value unchanged.
                if (value.TryParseEnum(out object result, InputType.GetEnumType()))
                {
                    Value = result;
                }
            }
        }
        public string[] ItemsSource => Enum.GetNames(InputType.GetEnumType());
        
        /// <summary>
        /// Always true; whether the input type is enabled is reported separately through
        /// IsEnabledInputType.
        /// </summary>
        public bool IsInputtableCell => true;
        public bool IsEnabledInputType => InputType.GetIsEnabled();
        public override string ToString()
        {
            return Translate(SelectedItem, false);
        }

        #region IEditorCell
        public void OnPaste(string value)
        {
            ConvertToKey(value).Match(
                () => { },
                k => SelectedItem = k);

        }

        public bool IsValid(string value)
        {
            return ConvertToKey(value).Match(
                () => false,
                k => k.TryParseEnum(out _, InputType.GetEnumType()));
        }


        #endregion

        /// <summary>
        /// Any property change on the input type re-raises only IsEnabledInputType, not Value or
        /// SelectedItem.
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(IsEnabledInputType));
        }

        private void RegisterEvent()
        {
            if (InputType is INotifyPropertyChanged notifyPropertyChanged)
            {
                notifyPropertyChanged.PropertyChanged += OnPropertyChanged;
            }
        }
        public void UnregisterEvent()
        {            
            if (InputType is INotifyPropertyChanged notifyPropertyChanged)
            {
                notifyPropertyChanged.PropertyChanged -= OnPropertyChanged;
            }
        }        
    }
}
