/*
 * Describes one inverter motor. The catalogue fields come from the constructor, while the rated
 * type, rated speed, rated torque and the matching motor detail record are looked up through
 * ApplicationInfo by WorkOutRatedValues, both at construction and in OnDeserialized. The
 * speed-limit, inertia, brake, current and type-name members read that detail record on each call,
 * so they work only once it has been found. Speeds go through UnitConvert, and whether the series
 * is rated in Hz decides which value is converted.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using SyneRia.Extensions;
using SyneRia.Math;

namespace ModelService.Component.MModel
{
    [DataContract(Namespace = "")]
    public class InvMotorInfo : IMotorInfo
    {
        public InvMotorInfo(
            string name,
            int pole,
            int voltage,
            decimal capa,
            decimal reverseMotorEfficiency,
            string waterproof,
            string dustproof,
            Temperature temperature,
            string motorEfficiency,
            IEnumerable<MassGear> massGears)
        {
            this.Name = name;
            this.Pole = pole;
            this.Voltage = voltage;
            this.Capacity = capa;
            this.ReverseMotorEfficiency = reverseMotorEfficiency;
            this.Waterproof = waterproof;
            this.Dustproof = dustproof;
            this.Temperature = temperature;
            this.MotorEfficiency = motorEfficiency;
            this.MassGears = massGears;
            this.WorkOutRatedValues();
        }

        /// <summary>
        /// Looks up the motor and works out the rated type, speed and torque, which are not
        /// serialized: from the constructor, and again after deserialization.
        /// </summary>
        private void WorkOutRatedValues()
        {
            // RatedType must be set first, because the non-Hz branch below calls
            // GetRatedSpeed(this), which reads this.RatedType to choose its own branch. The lookup
            // uses Single, so a Name with no series entry, or with two, throws.
            this.RatedType = ApplicationInfo.MotorSeriesInfo.GetMotorRatedType(this.Name);
            // The detail record is keyed by name, voltage, pole and capacity together, so all four
            // must be assigned before this call.
            this.Motor = ApplicationInfo.MotorMasterInfo.GetCapacityConditionMotorDetail(this.Name, this.Voltage, this.Pole, this.Capacity);
            if (this.RatedType == MotorRatedType.Hz)
            {
                // For Hz-rated motors the series' rated frequency is converted with the pole
                // count, and GetRatedSpeed is not used.
                this.RatedSpeed = UnitConvert.ConvertHzToRads(ApplicationInfo.MotorSeriesInfo.GetRatedFreq(this), this.Pole);
            }
            else
            {
                this.RatedSpeed = UnitConvert.ConverRpmToRads(ApplicationInfo.MotorSeriesInfo.GetRatedSpeed(this));
            }
            // Example: Capacity 0.75 and RatedSpeed 157 give 750 / 157 ≈ 4.777. Decimal division
            // throws DivideByZeroException if RatedSpeed comes out as zero.
            this.RatedTorque = this.Capacity * 1000 / this.RatedSpeed;
        }

        public static readonly string NullValue = "-";

        [DataMember]
        public string Name { get; private set; }

        /// <summary>
        /// Output is Capacity itself, and InvMotorSeriesCollection.ContainsCpacitykW compares
        /// against it exactly.
        /// </summary>
        public decimal Output => this.Capacity;

        [DataMember]
        public int Pole { get; private set; }

        [DataMember]
        public int Voltage { get; private set; }

        [DataMember]
        public decimal Capacity { get; private set; }

        [DataMember]
        public decimal ReverseMotorEfficiency { get; private set; }

        [DataMember]
        public string Waterproof { get; private set; }

        [DataMember]
        public string Dustproof { get; private set; }

        [DataMember]
        public Temperature Temperature { get; private set; }

        [DataMember]
        public string MotorEfficiency { get; private set; }

        [DataMember]
        public IEnumerable<MassGear> MassGears { get; private set; }

        public string SeriesName => this.Name;

        /// <summary>
        /// Computed in the constructor and not serialized, so it is computed again after
        /// deserialization.
        /// </summary>
        public decimal RatedTorque { get; private set; }

        /// <summary>
        /// Rounds to three decimal places for display and for ContainsCpacityNm, so the torque from
        /// the example above shows as 4.777.
        /// </summary>
        public decimal RatedDispTorque => this.RatedTorque.Round(DecimalExtensions.RoundType.Round, 3);

        /// <summary>
        /// Not serialized. It is looked up again after deserialization, because every speed,
        /// inertia, brake and current member below dereferences it.
        /// </summary>
        private CapacityConditionMotorDetail Motor { get; set; }

        public decimal RatedSpeed { get; private set; }

        /// <summary>
        /// All four speed limits share one pattern. Hz-rated motors convert an available frequency
        /// with the pole count, and other motors convert an available speed. The without-brake
        /// limits read Motor.WithoutBrake and the with-brake limits read Motor.WithBrake.
        /// </summary>
        public decimal MaxSpeedWithoutBrake
        {
            get
            {
                if (this.RatedType == MotorRatedType.Hz)
                {
                    return UnitConvert.ConvertHzToRads(this.Motor.WithoutBrake.AvailableMaxFrequency, this.Pole);
                }
                else
                {
                    return UnitConvert.ConverRpmToRads(this.Motor.WithoutBrake.AvailableMaxSpeed);
                }
            }
        }

        public decimal MaxSpeedWithBrake
        {
            get
            {
                if (this.RatedType == MotorRatedType.Hz)
                {
                    return UnitConvert.ConvertHzToRads(this.Motor.WithBrake.AvailableMaxFrequency, this.Pole);
                }
                else
                {
                    return UnitConvert.ConverRpmToRads(this.Motor.WithBrake.AvailableMaxSpeed);
                }
            }
        }

        public decimal MinSpeedWithoutBrake
        {
            get
            {
                if (this.RatedType == MotorRatedType.Hz)
                {
                    return UnitConvert.ConvertHzToRads(this.Motor.WithoutBrake.AvailableMinFrequency, this.Pole);
                }
                else
                {
                    return UnitConvert.ConverRpmToRads(this.Motor.WithoutBrake.AvailableMinSpeed);
                }
            }
        }

        public decimal MinSpeedWithBrake
        {
            get
            {
                if (this.RatedType == MotorRatedType.Hz)
                {
                    return UnitConvert.ConvertHzToRads(this.Motor.WithBrake.AvailableMinFrequency, this.Pole);
                }
                else
                {
                    return UnitConvert.ConverRpmToRads(this.Motor.WithBrake.AvailableMinSpeed);
                }
            }
        }

        public decimal MotorInertia => this.Motor.WithoutBrake.Inertia;

        /// <summary>
        /// Gives zero when the detail record has no with-brake entry, so InertiaWithBrake then
        /// equals MotorInertia.
        /// </summary>
        public decimal BrakeInertia => this.HasBrake ? this.Motor.WithBrake.Inertia : decimal.Zero;

        public decimal InertiaWithBrake => this.MotorInertia + this.BrakeInertia;

        /// <summary>
        /// A motor counts as braked exactly when its detail record carries a WithBrake entry.
        /// </summary>
        public bool HasBrake => this.Motor.WithBrake == null ? false : true;

        public MotorRatedType RatedType { get; private set; }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context) => this.WorkOutRatedValues();

        public decimal RatedCurrent => this.Motor.MotorCurrent;

        public string TypeName => this.Motor.MotorType;

        /// <summary>
        /// True if any gear entry's ActualGearRatio is a string other than "1". An empty MassGears
        /// gives false, and the check compares text, so "1.0" counts as a reducer.
        /// </summary>
        public bool HasReducer => this.MassGears.Where(x => x.ActualGearRatio != "1").Any();
    }
}
