/*
 * Models a gearbox stage whose ratio, motor-side inertia and efficiency come from deserialized
 * Elements. TransmissionRatio keeps a derived Result equal to Numerator divided by Denominator.
 * Result is created after deserialization and recomputed whenever either input's ValueProvider
 * raises PropertyChanged. Ratio reads that Result instead of dividing again.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using SyneRia.Extensions;

namespace ModelService.Component.Transmission
{
    /// <summary>
    /// ギヤボックス. The ratio is Numerator/Denominator (e.g. 1/5), kept in Result.
    /// </summary>
    [DataContract(Namespace = "")]
    public class GearBoxData : TransmissionDataAbs
    {
        private GearBoxData() { }

        /// <summary>
        /// 減速比
        /// </summary>
        [DataMember(Order = 1)]
        public TransmissionRatio GearRatio { get; private set; }

        /// <summary>
        /// ギヤの慣性モーメント
        /// </summary>
        [DataMember(Order = 2)]
        public TransmissionInertia GearInertia { get; private set; }

        /// <summary>
        /// 効率
        /// </summary>
        [DataMember(Order = 3)]
        public Element GearEfficiency { get; private set; }

        public override AppVersion CompatibleVersion => TransmissionType.GetAttribute<CompatibiltyAttribute>().Version;

        public override ElementLight Inertia => ValueOrDefault(GearInertia.MotorSide, 0m);

        /// <summary>
        /// Passes the derived Result to ValueOrDefault with 1 as the default.
        /// </summary>
        public override ElementLight Ratio => ValueOrDefault(GearRatio.Result, 1m);

        public override ElementLight Efficiency => ValueOrDefault(GearEfficiency, 1m);

        public override ElementLight LossTorque => new ElementLight(new StandardValue(0m));

        /// <summary>
        /// Lists the two ratio inputs rather than Result, together with the inertia and efficiency
        /// inputs.
        /// </summary>
        protected override IEnumerable<Element> Elements => new[] { GearRatio.Numerator, GearRatio.Denominator, GearInertia.MotorSide, GearEfficiency };
    }

    /// <summary>
    /// 減速比（分子・分母と、その比）
    /// </summary>
    [DataContract(Namespace = "")]
    public class TransmissionRatio
    {
        [DataMember(Order = 1)]
        public Element Numerator { get; private set; }

        [DataMember(Order = 2)]
        public Element Denominator { get; private set; }

        /// <summary>
        /// Numerator/Denominator; kept up to date while the inputs change.
        /// </summary>
        public Element Result { get; private set; }

        /// <summary>
        /// Skips the update when either input has an error or the denominator is zero, so Result
        /// keeps its previous value. For example, 1 over 5 gives 0.2, and a later denominator of 0
        /// leaves 0.2 in place.
        /// </summary>
        private void UpdateResult()
        {
            if (!Numerator.HasError && !Denominator.HasError && Denominator.StandardValue != 0m)
            {
                Result.StandardValue = Numerator.StandardValue / Denominator.StandardValue;
            }
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // Result is not a data member, so it does not exist until this point. It must be
            // created before UpdateResult runs, because UpdateResult writes into it.
            Result = new Element();
            UpdateResult();
            // These handlers keep Result in step with later edits to either input.
            Numerator.ValueProvider.PropertyChanged += (sender, e) => UpdateResult();
            Denominator.ValueProvider.PropertyChanged += (sender, e) => UpdateResult();
        }
    }

    /// <summary>
    /// 伝達要素の慣性モーメント（モーター側換算）
    /// </summary>
    [DataContract(Namespace = "")]
    public class TransmissionInertia
    {
        [DataMember(Order = 1)]
        public Element MotorSide { get; private set; }
    }
}
