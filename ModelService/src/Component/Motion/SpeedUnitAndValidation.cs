/*
 * Adapts a speed unit held elsewhere to the value-and-validation base by forwarding reads, writes
 * and checks to the three delegates from the constructor. Value and Validation cast the incoming
 * object to SpeedUnit, so any other type fails the cast.
 */
using System;
using GalaSoft.MvvmLight.Command;
using BrareTra.Controls;

namespace ModelService.Component.Motion
{
    public class SpeedUnitAndValidation : ValueAndValidationAbs
    {
        private Func<SpeedUnit> unitGetter;
        private Action<SpeedUnit> unitSetter;
        private Func<SpeedUnit, Boolean> valider;

        public SpeedUnitAndValidation(Func<SpeedUnit> unitGetter, Action<SpeedUnit> unitSetter, Func<SpeedUnit, Boolean> valider)
        {
            this.unitGetter = unitGetter;
            this.unitSetter = unitSetter;
            this.valider = valider;
        }

        public override bool Validation(object value)
        {
            return this.valider((SpeedUnit)value);
        }

        public override object Value
        {
            get { return this.unitGetter(); }
            set { this.unitSetter((SpeedUnit)value); }
        }
    }
}
