/*
 * Shows an optional UnitTypeProvider in a section list cell, falling back to the shared blank
 * label cell when none is set.
 */
using GalaSoft.MvvmLight;
using SyneRia.Core;
using ModelService.Component;
using ModelService.Component.Unit;

namespace Views.Motion.ViewModel
{
    public class UnitTypeCellSetting : ObservableObject
    {
        /// <summary>
        /// Replacing the provider raises Value so bound cells re-read it; passing None returns the
        /// cell to the blank label.
        /// </summary>
        public void ResetUnitTypeProvider(Option<UnitTypeProvider> unitTypeProvider)
        {
            _unitTypeProvider = unitTypeProvider;
            RaisePropertyChanged(nameof(Value));
        }
        
        public object Value
        {
            get 
            {             
              return
                _unitTypeProvider.Match<object>(
                    () => SectionListLabelCellSetting.Blank,
                    (unitTypeProvider) => unitTypeProvider
                    );
            }
        }

        public override string ToString()
        {
            return _unitTypeProvider.Match<string>(
                () => SectionListLabelCellSetting.Blank.Text,
                (unitTypeProvider) => unitTypeProvider.SelectedUnit.Text);
        }

        /// <summary>
        /// Starts as None, so a new cell shows blank until a provider is set.
        /// </summary>
        Option<UnitTypeProvider> _unitTypeProvider = Option<UnitTypeProvider>.None;
    }
}
