using System.Runtime.Serialization;

namespace ModelService.Component.MotorDriveSelection
{
    /// <summary>
    /// 条件の仕様（絞り込みに使う値の文字列）
    /// </summary>
    [DataContract(Namespace = "")]
    public class Specification
    {
        /// <summary>
        /// Every caller passes null as the second argument; only the spec name is kept.
        /// </summary>
        public Specification(string specName, string unit)
        {
            SpecName = specName;
        }

        [DataMember(Order = 1)]
        public string SpecName { get; private set; }
    }
}
