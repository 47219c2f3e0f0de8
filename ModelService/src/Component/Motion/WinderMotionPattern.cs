/*
 * Extends the motion pattern for a winder mechanism. It swaps in a winder section manager and
 * keeps the minimum and maximum winding diameters and the material thickness. It watches these
 * three elements for changes and adds their range errors after the base errors. Initialize does
 * nothing unless it receives a WinderLoadMechanism.
 */
using ModelService.Calculation;
using ModelService.Component.Mechanism;
using ModelService.Component.Project;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace ModelService.Component.Motion
{
    [DataContract(Namespace = "")]
    public class WinderMotionPattern : MotionPattern
    {
        #region コンストラクタ

        internal WinderMotionPattern(LoadMechanism loadMechanism)
            : base(loadMechanism)
        {
            // The base constructor has already created a plain SectionManager; it is replaced here
            // before anything uses it.
            SectionManager = new WinderSectionManager(loadMechanism);
        }

        #endregion コンストラクタ

        #region プロパティ

        private Element MinWindingDiameter { get; set; }

        private Element MaxWindingDiameter { get; set; }

        private Element ThicknessOfMaterial { get; set; }

        #endregion プロパティ

        #region メソッド

        /// <summary>
        /// When loadMechanism is not a WinderLoadMechanism, neither the winder fields nor the base
        /// initialization run.
        /// </summary>
        public override void Initialize(LoadMechanism loadMechanism, Action<bool> onMotionPatternChanged, Action onMotionPatternErrorChanged, Func<bool> enableServo, DistancePerRev distancePerRev,MAxisSetting axisSetting)
        {
            var mechanisn = loadMechanism as WinderLoadMechanism;
            if (mechanisn !=null)
            {
                // These three elements must be set before base.Initialize, because base.Initialize
                // calls the overridden RegisterEvent, which subscribes to them.
                MinWindingDiameter = mechanisn.MinWindingDiameter;
                MaxWindingDiameter = mechanisn.MaxWindingDiameter;
                ThicknessOfMaterial = mechanisn.ThicknessOfMaterial;

                base.Initialize(loadMechanism, onMotionPatternChanged, onMotionPatternErrorChanged, enableServo, distancePerRev,axisSetting);
            }
        }

        protected override void RegisterEvent()
        {
            base.RegisterEvent();
                       
            // Reuses the base OnMechanismChanged, so a change in winder values rebuilds
            // ExternalErrors in the same way as a base mechanism change.
            MinWindingDiameter.ValueProvider.PropertyChanged += this.OnMechanismChanged;
            MaxWindingDiameter.ValueProvider.PropertyChanged += this.OnMechanismChanged;
            ThicknessOfMaterial.ValueProvider.PropertyChanged += this.OnMechanismChanged;
        }

        public override void UnregisterEvent()
        {
            // Removes the winder subscriptions in reverse order before the base handlers are
            // removed.
            ThicknessOfMaterial.ValueProvider.PropertyChanged -= this.OnMechanismChanged;
            MaxWindingDiameter.ValueProvider.PropertyChanged -= this.OnMechanismChanged;
            MinWindingDiameter.ValueProvider.PropertyChanged -= this.OnMechanismChanged;
            base.UnregisterEvent();
        }

        protected override IEnumerable<MotionExternalError> CreateExternalErrors()
        {
            // Winder errors come after all base errors; both sequences are lazy, so the
            // ExternalErrors setter evaluates them together.
            return base.CreateExternalErrors().Concat(CreateWinderExternalErrors());
        }

        private IEnumerable<MotionExternalError> CreateWinderExternalErrors()
        {
            // Each element is checked separately and yields at most one range error, so up to
            // three winder errors can follow the base ones.
            if (MinWindingDiameter != null)
            {
                if (MinWindingDiameter.HasError)
                {
                    yield return new MotionExternalError(MotionExternalErrorType.ErrorMechanismRange, MinWindingDiameter.Caption);
                }
            }
            if (MaxWindingDiameter != null)
            {
                if (MaxWindingDiameter.HasError)
                {
                    yield return new MotionExternalError(MotionExternalErrorType.ErrorMechanismRange, MaxWindingDiameter.Caption);
                }
            }
            if (ThicknessOfMaterial != null)
            {
                if (ThicknessOfMaterial.HasError)
                {
                    yield return new MotionExternalError(MotionExternalErrorType.ErrorMechanismRange, ThicknessOfMaterial.Caption);
                }
            }
        }

        #endregion メソッド
    }
}
