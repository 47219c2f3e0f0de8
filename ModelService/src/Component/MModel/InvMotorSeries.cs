/*
 * Holds one motor series from the catalogue, with its motors as InvMotorInfo items. The rated type
 * comes through ApplicationInfo by series name. The rated speed and frequency are taken from the
 * first motor only, and all three are rebuilt after deserialization. The other members are derived
 * views: a reducer-name mapping, a frequency display string, a flag tested on the series name, and
 * an IMotorInfo view of the motors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace ModelService.Component.MModel
{
    /// <summary>
    /// A motor series and its motors. The rated type, speed and frequency are not serialized; they
    /// are worked out in the constructor and again after deserialization.
    /// </summary>
    [DataContract(Namespace = "")]
    public class InvMotorSeries : IMotorSeriesInfo
    {
        [DataMember]
        public string SeriesName { get; private set; }

        [DataMember]
        public int Pole { get; private set; }

        [DataMember]
        public int PowerSupplyVoltage { get; private set; }

        [DataMember]
        public MotorType MotorType { get; private set; }

        [DataMember]
        public IEnumerable<string> Installations { get; private set; }

        [DataMember]
        public string AxisDirection { get; private set; }

        [DataMember]
        public ReducerType ReducerType { get; private set; }

        public ReducerTypeName ReducerTypeName
        {
            get
            {
                // Only the two standard-type reducers map to GenIndMach. Every other listed value,
                // None and any unlisted value fall through to ReducerTypeName.None.
                switch (this.ReducerType)
                {
                    case ReducerType.Standard_Type_Standard:
                    case ReducerType.Wide_Type_Standard:
                        return ReducerTypeName.GenIndMach;
                    case ReducerType.Non_GIM_Standard:
                    case ReducerType.Standard_Type_Depth_Standard:
                    case ReducerType.Wide_Type_Depth_Standard:
                    case ReducerType.Standard_Type_Depth_Reverse:
                    case ReducerType.Wide_Type_Depth_Reverse:
                    case ReducerType.Standard_Type_High_Accuracy:
                    case ReducerType.None:
                    default:
                        return ReducerTypeName.None;
                }
            }
        }

        [DataMember]
        public string Altitude { get; private set; }

        [DataMember]
        public IEnumerable<InvMotorInfo> InvMotorInfos { get; private set; }

        /// <summary>
        /// Guards WorkOutRatedValues, where First would throw on an empty motor list.
        /// </summary>
        public bool HasMotor => this.InvMotorInfos.Any();

        [DataMember]
        public PriorityCollection PriorityCollection { get; private set; }

        /// <summary>
        /// These three are not serialized, so a deserialized instance, which skips the
        /// constructor, works them out again in OnDeserialized.
        /// </summary>
        public MotorRatedType RatedType { get; private set; }

        public decimal RatedSpeed { get; private set; }

        public decimal RatedFreq { get; private set; }

        /// <summary>
        /// Returns the same motor sequence typed as IMotorInfo, through interface covariance.
        /// </summary>
        public IEnumerable<IMotorInfo> MotorList => this.InvMotorInfos;

        public string DisplayRatedFreq
        {
            get
            {
                // RatedFreq 60 gives "60Hz". decimal.ToString keeps the stored scale and follows
                // the current culture, so 60.0 gives "60.0Hz" and 50.5 may print with a comma.
                return this.RatedFreq.ToString() + "Hz";
            }
        }

        public bool ContainsOutputSymbolInMotorName
        {
            get
            {
                // True when the series name contains any of the six substrings. string.Contains is
                // ordinal and case-sensitive here, and the order of the checks does not change the
                // result.
                if (this.SeriesName.Contains("SF-V5RU"))
                {
                    return true;
                }
                else if (this.SeriesName.Contains("MM-CF"))
                {
                    return true;
                }
                else if (this.SeriesName.Contains("MM-BF"))
                {
                    return true;
                }
                else if (this.SeriesName.Contains("MM-EFS"))
                {
                    return true;
                }
                else if (this.SeriesName.Contains("MM-GKR"))
                {
                    return true;
                }
                else if (this.SeriesName.Contains("RF-SR"))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public InvMotorSeries(
            string seriesName,
            int pole,
            int powerSupplyVoltage,
            MotorType motorType,
            IEnumerable<string> installations,
            string axisDirection,
            ReducerType reducerType,
            string altitude,
            PriorityCollection priorityCollection,
            IEnumerable<InvMotorInfo> invMotorInfos)
        {
            this.SeriesName = seriesName;
            this.Pole = pole;
            this.PowerSupplyVoltage = powerSupplyVoltage;
            this.MotorType = motorType;
            this.Installations = installations;
            this.AxisDirection = axisDirection;
            this.ReducerType = reducerType;
            this.Altitude = altitude;
            this.PriorityCollection = priorityCollection;
            this.InvMotorInfos = invMotorInfos;
            this.WorkOutRatedValues();
        }

        /// <summary>
        /// Works out the rated type, speed and frequency, which are not serialized: from the
        /// constructor, and again after deserialization.
        /// </summary>
        private void WorkOutRatedValues()
        {
            // The series is found by SeriesName with Single, so the name must appear exactly once
            // in MotorSeriesInfo.
            this.RatedType = ApplicationInfo.MotorSeriesInfo.GetMotorRatedType(this.SeriesName);
            // GetRatedSpeed reads the first motor's RatedType, which that motor set in its own
            // WorkOutRatedValues. With no motors, speed and frequency both fall back to zero, and
            // DisplayRatedFreq then shows "0Hz".
            this.RatedSpeed = this.HasMotor ? ApplicationInfo.MotorSeriesInfo.GetRatedSpeed(this.InvMotorInfos.First()) : decimal.Zero;
            this.RatedFreq = this.HasMotor ? ApplicationInfo.MotorSeriesInfo.GetRatedFreq(this.InvMotorInfos.First()) : decimal.Zero;
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context) => this.WorkOutRatedValues();


    }
}
