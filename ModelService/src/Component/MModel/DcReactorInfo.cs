/*
 * Holds the DC reactor rows and returns the reactor name for a voltage and motor capacity, but
 * only for larger units.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace ModelService.Component.MModel
{
    [DataContract(Namespace = "")]
    public class DcReactorInfo : IEnumerable<DcReactor>
    {
        public DcReactorInfo(IEnumerable<DcReactor> dcReactors)
        {
            DcReactors = dcReactors;
        }

        [DataMember]
        private IEnumerable<DcReactor> DcReactors { get; set; }

        public IEnumerator<DcReactor> GetEnumerator() => DcReactors.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        public string GetDcReactor(int volt, decimal capacity, decimal driveCapacity)
        {
            var dcReactor = DcReactors.SingleOrDefault(x => x.Volt == volt && x.MotorCapacity == capacity);
            // Empty when no row matches or when both capacities are below 75; for example, motor
            // 55 with drive 75 still returns type plus capacity, while motor 55 with drive 55
            // returns empty.
            if (dcReactor == null || !(driveCapacity >= 75M || capacity >= 75M))
            {
                return string.Empty;
            }
            return dcReactor.DcReactorType + dcReactor.DcReactorCapacity.ToString();
        }
    }
}
