/*
 * Presents an Element as an editable section list cell. An invisible element shows the shared
 * hyphen placeholder, and the cell is inputtable only when the element is both enabled and
 * visible. It listens for the element's IsEnable and IsVisible changes and creates a
 * TranslationSwitcher whose callback re-raises Value; UnregisterEvent releases both.
 */
using System.ComponentModel;
using GalaSoft.MvvmLight;
using ModelService.Component;
using SyneRia.Extensions;
using BrareTra;
using BrareTra.Input;
using BrareTra.Localization;
using BrareTraService.MMvvmLight;

namespace Views.Motion.ViewModel
{
    public class SectionListElementCellSetting : ObservableObject, ISectionListCellSetting, IEditorCell
    {
        public SectionListElementCellSetting(Element element)
        {
            Element = element;
            RegisterEvent();
        }

        public object Value => Element.IsVisible ? Element : SectionListLabelCellSetting.Hyphen;       
        public Element Element { get; }

        public bool IsInputtableCell => Element.IsEnable && Element.IsVisible;

        // ElementエディターではElementCellEditorの方はCanExecuteで制御していないので無効時はDisableを枝分かれさせる
        public string EditerTemplateID => Element.IsVisible? "ElementCellEditor" : "ElementCellEditorDisable";

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Element.IsEnable)
                || e.PropertyName == nameof(Element.IsVisible))
            {
                RaisePropertyChanged(nameof(Value));
                RaisePropertyChanged(nameof(IsInputtableCell));
            }
        }

        public override string ToString()
        {
            return Element.ValueProvider.DisplayValue;
        }


        #region IEditorCell

        public void OnPaste(string value)
        {
            // The text must parse as a decimal, which is then written to DisplayValue through
            // ToInvariantString. Unparseable text or a disabled element leaves the value
            // unchanged. Visibility is not checked here.
            if (value.TryParseToDecimal(out var result) && Element.IsEnable)
            {
                Element.ValueProvider.DisplayValue = result.ToInvariantString();
            }
        }
        
        public bool IsValid(string value)
        {
            // Validation goes through the element's ValidationProvider, a separate path from the
            // decimal parse used by OnPaste.
            return Element.ValidationProvider.ValidationResult(value) == ErrorInfo.Correct;
        }        
        #endregion

        private TranslationSwitcher switcher;

        private void RegisterEvent()
        {
            Element.PropertyChanged += OnElementPropertyChanged;

            switcher = new TranslationSwitcher(() => RaisePropertyChanged(nameof(Value)));
        }

        public void UnregisterEvent()
        {
            switcher.Discard();
            Element.PropertyChanged -= OnElementPropertyChanged;
        }
    }
}
