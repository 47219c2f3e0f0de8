/*
 * Holds the torque type master entries and resolves the torque type for a drive, motor, PM torque
 * boost value and control method by filtering the four nested levels in turn, from series down to
 * control method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace ModelService.Component.MModel
{
    [DataContract(Namespace = "")]
    public class TrqTypeMasterInfo : IEnumerable<TrqTypeMaster>
    {
        public TrqTypeMasterInfo(IEnumerable<TrqTypeMaster> trqTypeMasters)
        {
            TrqTypeMasters = trqTypeMasters;
        }

        [DataMember]
        private IEnumerable<TrqTypeMaster> TrqTypeMasters { get; set; }

        public IEnumerator<TrqTypeMaster> GetEnumerator() => TrqTypeMasters.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        public string GetTrqType(InvDriveInfo drvInfo, InvMotorInfo motorInfo, decimal pmTrqBoost, ControlMethod controlMethod)
        {
            // Each from clause flattens one level, so every surviving ControlConditionTrqType is a
            // candidate; motor series, voltage, pole count and capacity come from motorInfo, and
            // series, rating multiple and output from drvInfo.
            var conditionTrqTypes =
                from trqTypeMaster in TrqTypeMasters
                where trqTypeMaster.MotorSeriesNames.Contains(motorInfo.SeriesName)
                   && trqTypeMaster.InvSeriesNames.Contains(drvInfo.SeriesName)
                from invMotorCase in trqTypeMaster.InvMotorConditionTrqTypes
                where invMotorCase.Volts.Contains(motorInfo.Voltage)
                   && (!invMotorCase.Poles.Any() || invMotorCase.Poles.Contains(motorInfo.Pole))
                   && (!invMotorCase.MultipleRateds.Any() || invMotorCase.MultipleRateds.Contains(drvInfo.MultipleRating))
                from capacityCase in invMotorCase.CapacityConditionTrqTypes
                where (capacityCase.MotorCapacity == 0M || capacityCase.MotorCapacity == motorInfo.Capacity)
                   && (capacityCase.DrvCapacity == 0M || capacityCase.DrvCapacity == drvInfo.Output)
                   && (capacityCase.PMTrqBoost == 0 || (capacityCase.PMTrqBoost != 0 && capacityCase.PMTrqBoost == pmTrqBoost))
                from controlCase in capacityCase.ControlConditionTrqTypes
                where controlCase.ControlMethod == controlMethod
                select controlCase;

            // Returns null when no leaf matches and throws when more than one does.
            return conditionTrqTypes.SingleOrDefault()?.TrqType;
        }

        public string GetTrqType(MotorizeKeyInverter motorizekey)
        {
            // The casts throw InvalidCastException when the key's drive or motor info is not an
            // InvDriveInfo or InvMotorInfo.
            return this.GetTrqType((InvDriveInfo)motorizekey.DriveInfo, (InvMotorInfo)motorizekey.MotorInfo, (decimal)motorizekey.PMTrqBoostValue,
                motorizekey.ControlMethod);
        }
    }
}
