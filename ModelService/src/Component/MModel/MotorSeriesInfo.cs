/*
 * Wraps the catalogue of series master records and answers rated-type, rated-speed and
 * rated-frequency queries by name. Each query uses Single, so the name must match exactly one
 * record or the call throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using SyneRia.Math;

namespace ModelService.Component.MModel
{
    [DataContract(Namespace = "")]
    public class MotorSeriesInfo : IEnumerable<MotorSeriesMaster>
    {
        public MotorSeriesInfo(IEnumerable<MotorSeriesMaster> motorSeriesCollection)
        {
            this.MotorSeriesCollection = motorSeriesCollection;
        }

        /// <summary>
        /// Private but marked DataMember, so the serializer still reads and writes it while callers
        /// only enumerate.
        /// </summary>
        [DataMember]
        private IEnumerable<MotorSeriesMaster> MotorSeriesCollection { get; set; }

        public IEnumerator<MotorSeriesMaster> GetEnumerator() => this.MotorSeriesCollection.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => this.GetEnumerator();

        /// <summary>
        /// Lists every pole supported under any voltage by any series, with duplicates removed.
        /// </summary>
        public IEnumerable<int> PoleList => this.MotorSeriesCollection.SelectMany(x => x.VoltConditionMotorInfos).SelectMany(x => x.SupportPoles).Distinct();

        public MotorRatedType GetMotorRatedType(string motorName) => this.MotorSeriesCollection.Single(x => x.MotorSeriesName == motorName).RatedType;

        public decimal GetRatedSpeed(InvMotorInfo invMotorInfo)
        {
            if (invMotorInfo.RatedType == MotorRatedType.Hz)
            {
                // Hz-rated speed is frequency × 120 / poles. For example, 60 with 4 poles gives 60
                // × 30 = 1800. A Pole of zero throws DivideByZeroException.
                return this.GetRatedFreq(invMotorInfo) * ((decimal)120 / (decimal)invMotorInfo.Pole);
            }
            else
            {
                return this.MotorSeriesCollection.Single(x => x.MotorSeriesName == invMotorInfo.Name).MotorRatedSpeed;
            }
        }

        public decimal GetRatedFreq(InvMotorInfo invMotorInfo) => this.MotorSeriesCollection.Single(x => x.MotorSeriesName == invMotorInfo.Name).MotorRatedFrequency;
    }
}
