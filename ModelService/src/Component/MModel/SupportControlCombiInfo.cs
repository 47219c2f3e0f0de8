/*
 * Answers questions about one combination of drive series, motor series, motor capacity and
 * control method by finding the single matching MotorConditionSupportInfo row. All three public
 * methods use the same filter: rows of the drive series are flattened, then kept when motor name,
 * capacity range and control method all match, and Single throws if none or several remain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace ModelService.Component.MModel
{
    [DataContract(Namespace = "")]
    public class SupportControlCombiInfo : IEnumerable<SupportControlCombi>
    {
        public SupportControlCombiInfo(IEnumerable<SupportControlCombi> supportControlCombies)
        {
            SupportControlCombies = supportControlCombies;
        }

        [DataMember]
        private IEnumerable<SupportControlCombi> SupportControlCombies { get; set; }

        public IEnumerator<SupportControlCombi> GetEnumerator() => SupportControlCombies.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        public bool IsCalcSsv(string driveSeriesName, string motorTypeName, decimal motorCapacity, ControlMethod controlMethod)
        {
            // True only when the chosen row's SelectType is exactly "SSV"; the comparison is
            // case-sensitive.
            bool isCalcSsv =
                SupportControlCombies
               .Where(x => x.InvSeriesName == driveSeriesName)
               .SelectMany(x => x.MotorConditionSupportInfos)
               .Where(x => x.MotorSeriesNames.Contains(motorTypeName)
                        && x.MotorCapacityRanges.FittingRange(motorCapacity)
                        && x.SupportControl.Contains(controlMethod)).Single().SelectType == "SSV";
            return isCalcSsv;
        }

        /// <summary>
        /// Returns the chosen row's stored RecommendInertiaRatio unchanged.
        /// </summary>
        public decimal GetRecommendInertiaRatio(string driveSeriesName, string motorTypeName, decimal motorCapacity, ControlMethod controlMethod)
        {
            var ret = SupportControlCombies
                .Where(x => x.InvSeriesName == driveSeriesName)
                .SelectMany(x => x.MotorConditionSupportInfos)
                .Where(x => x.MotorSeriesNames.Contains(motorTypeName)
                        && x.MotorCapacityRanges.FittingRange(motorCapacity)
                        && x.SupportControl.Contains(controlMethod))
                .Single()
                .RecommendInertiaRatio;
            return ret;
        }

        public decimal GetLoadTrqAtStopJudgeVal(string driveSeriesName, string motorTypeName, decimal motorCapacity, ControlMethod controlMethod)
        {
            var ret = SupportControlCombies
                    .Where(x => x.InvSeriesName == driveSeriesName)
                    .SelectMany(x => x.MotorConditionSupportInfos)
                    .Where(x => x.MotorSeriesNames.Contains(motorTypeName)
                            && x.MotorCapacityRanges.FittingRange(motorCapacity)
                            && x.SupportControl.Contains(controlMethod))
                    .Single();
            // The lookup above still runs first, so a missing or duplicate row throws even here.
            // For motor series EM-A at capacity 1.5 or more, e.g. 2.2, the result is 0.9 whatever
            // the row holds; at 0.75 the row's own value is returned.
            if (motorTypeName == "EM-A" && motorCapacity >= 1.5M)
            {
                return 0.9M;
            }
            return ret.LoadTrqAtStopJudgeVal;
        }
    }
}
