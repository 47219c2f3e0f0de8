/*
 * Specializes SectionManager for winder/unwinder mechanisms. When the mechanism is a
 * WinderLoadMechanism, Initialize captures its minimum and maximum winding diameter and material
 * thickness and subscribes to their value changes. After the base setup it locks the start section
 * at zero, and Clear repeats the lock. The computed length of material is supplied to every
 * section update as the sall external value, and adding and pasting are narrowed to a single
 * WinderUnwinder section after the start section.
 */
using SyneRia;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using ModelService.Component.Mechanism;
using ModelService.Component.Unit;

namespace ModelService.Component.Motion
{
    [DataContract(Namespace = "")]
    public class WinderSectionManager : SectionManager
    {
        public WinderSectionManager(LoadMechanism loadMechanism) : base(loadMechanism)
        {
        }


        #region property
        Element MinWindingDiameter { get; set; }
        Element MaxWindingDiameter { get; set; }
        Element ThicknessOfMaterial { get; set; }

        protected override IDictionary<CalcSymbol, StandardValue> ExternalCalcValuesForSection => new Dictionary<CalcSymbol, StandardValue>()
        {
            { CalcSymbol.sall,  LengthOfMaterialStandardValue}
        };

        /// <summary>
        /// False when the mechanism reports a relational element error or the thickness has an
        /// error; the length then falls back to zero.
        /// </summary>
        bool CanCalcLengthOfMaterial => !(this.LoadMechanism.HasRelationalElementError || this.ThicknessOfMaterial.HasError);

        public StandardValue LengthOfMaterialStandardValue
        {
            get
            {
                // This is the annulus area divided by the thickness. With diameters 100 and 50 and
                // thickness 1, π·(10000 − 2500)/4 gives about 5890.5.
                if (CanCalcLengthOfMaterial)
                {
                    //巻取機巻き回数＝（π/(4*巻き取り厚み)）*（巻き取り外径最大値^2 - 巻き取り外径最小値^2）
                    return (decimal)System.Math.PI *
                           (
                               StandardValue.Pow(this.MaxWindingDiameter.StandardValue, 2)
                               - StandardValue.Pow(this.MinWindingDiameter.StandardValue, 2)
                           ) /
                           (4 * ThicknessOfMaterial.StandardValue);
                }
                else
                { return new StandardValue(decimal.Zero); }
            }
        }

        #endregion

        #region behavior

        public override void Initialize(LoadMechanism loadMechanism, System.Action<SectionAbs> initializeNewSectionUnit, IEnumerable<UnitTypeAbs> axisUnitList, System.Func<int> pointCount)
        {
            switch (loadMechanism)
            {
                // These properties are set before base.Initialize, because its final
                // UpdateAllSections already reads the length through ExternalCalcValuesForSection.
                case WinderLoadMechanism mec:
                    MinWindingDiameter = mec.MinWindingDiameter;
                    MaxWindingDiameter = mec.MaxWindingDiameter;
                    ThicknessOfMaterial = mec.ThicknessOfMaterial;
                    MinWindingDiameter.ValueProvider.PropertyChanged += this.OnValueForLengthOfMaterialChanged;
                    MaxWindingDiameter.ValueProvider.PropertyChanged += this.OnValueForLengthOfMaterialChanged;
                    ThicknessOfMaterial.ValueProvider.PropertyChanged += this.OnValueForLengthOfMaterialChanged;
                    break;
                default:
                    break;
            }

            base.Initialize(loadMechanism, initializeNewSectionUnit, axisUnitList, pointCount);
            // Base Initialize may call the overridden Clear, which locks as well; this call covers
            // the case where the existing start section is kept.
            LockStartSection();
        }

        public override bool Clear()
        {
            base.Clear();
            LockStartSection();
            return true;
        }
        protected override SectionOperationErrorType GetPasteSectionErrorType(SectionAbs src)
        {
            // Only WinderUnwinder sections may be pasted, and the base check then compares unit
            // types against a default section.
            if (src.SectionType != SectionType.WinderUnwinder)
            {
                return SectionOperationErrorType.CanNotPasteSectionToWinderUnwinder;
            }
            return base.GetPasteSectionErrorType(src);
        }

        protected override SectionOperationErrorType GetAddSectionErrorType(SectionType addSectionType)
        {
            // Any section other than the start section blocks further additions, so a winder cycle
            // holds at most one working section; this check runs before the base limits.
            if (Sections.Any(s => s.SectionType != SectionType.StartCondition))
            {
                return SectionOperationErrorType.CanNotAddWinderUnwinderSectionMaxCount;
            }
            return base.GetAddSectionErrorType(addSectionType);
        }


        private void LockStartSection()
        {
            var startSection = Sections.First() as StartConditionSection;
            if (startSection != null)
            {
                var day0 = new StandardValue(decimal.Zero);
                startSection.Lock(day0, day0);
            }
        }
        private void OnValueForLengthOfMaterialChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Element.StandardValue))
            {
                RaisePropertyChanged(nameof(LengthOfMaterialStandardValue));
                // The property change is always raised, but recalculation runs only when the
                // length is computable and the base manager is not empty.
                if (CanCalcLengthOfMaterial)
                {
                    this.OnValueProviderChanged(sender, e);
                }
            }

        }

        public override void UnregisterEvent()
        {
            // Unsubscribes through the mechanism's current elements, then lets the base detach its
            // own handlers.
            if (this.LoadMechanism is WinderLoadMechanism mec)
            {
                mec.ThicknessOfMaterial.ValueProvider.PropertyChanged -= this.OnValueForLengthOfMaterialChanged;
                mec.MaxWindingDiameter.ValueProvider.PropertyChanged -= this.OnValueForLengthOfMaterialChanged;
                mec.MinWindingDiameter.ValueProvider.PropertyChanged -= this.OnValueForLengthOfMaterialChanged;
            }
            base.UnregisterEvent();
        }
        #endregion
    }
}
