/*
 * Serializable row giving the DC reactor type and capacity text for one input voltage and motor
 * capacity; DcReactorInfo looks rows up by those two keys and concatenates the two strings.
 */
using System.Runtime.Serialization;

namespace ModelService.Component.MModel
{
    [DataContract(Namespace = "")]
    public class DcReactor
    {
        public DcReactor(int volt, decimal motorCapacity, string dcReactorType, string dcReactorCapacity)
        {
            Volt = volt;
            MotorCapacity = motorCapacity;
            DcReactorType = dcReactorType;
            DcReactorCapacity = dcReactorCapacity;
        }

        /// <summary>
        /// Volt and MotorCapacity together form the lookup key, and the lookup throws if a pair
        /// appears in two rows.
        /// </summary>
        [DataMember(Order = 1)]
        public int Volt { get; set; }

        [DataMember(Order = 2)]
        public decimal MotorCapacity { get; set; }

        [DataMember(Order = 3)]
        public string DcReactorType { get; set; }

        [DataMember(Order = 4)]
        public string DcReactorCapacity { get; set; }

        [System.Runtime.Serialization.OnSerialized()]
        private void OnSerialized(StreamingContext context)
        {
        }
    }
}
