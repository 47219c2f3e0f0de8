/*
 * Wraps the power-supply voltage selection as a serializable, observable object whose serialized
 * equality depends only on the voltage group. On load, OnDeserialized replaces the voltage with a
 * copy of the default voltage condition updated with the stored selection. HandlingExtensionData
 * reads members unknown to this contract into CompatibleData, which the axis and group settings
 * use to derive a missing category.
 */
using System.Linq;
using System.Runtime.Serialization;

using SyneRia;
using SyneRia.Extensions.Object;
using SyneRia.Extensions;
using BrareTraService.MMvvmLight;

using ModelService.Component.MotorDriveSelection;

using ModelService.Component.Project.Compatible;

namespace ModelService.Component.Project
{
    [DataContract]
    public class PowerSupply : SerializableObservableObject, ISerializeDataEquatable
    {
        private const string InitMechName = "BallScrew";
        public PowerSupply(ConditionGroup voltage)
        {
            Voltage = voltage;
        }

        [DataMember(Order = 1)]
        public ConditionGroup Voltage { get; private set; }

        internal Compatible.PowerSupply CompatibleData { get; private set; }

        /// <summary>
        /// Parses the spec name of the first selected voltage option as an integer; for example, a
        /// selected spec named 200 gives 200. It throws if no option is selected or if the name is
        /// not a number.
        /// </summary>
        public int VoltageValue => int.Parse(Voltage.Conditions.First(c => c.Value).Spec.SpecName.ToString());

        public bool EqualSerializeData(object value)
        {
            var other = value as PowerSupply;
            if (other == null)
            {
                return false;
            }
            if (!Voltage.EqualSerializeData(other.Voltage))
            {
                return false;
            }

            return true;
        }

        //--------------------------------------------------------------------------
        // 保存処理、プロジェクトオープン時に実行される処理
        //--------------------------------------------------------------------------
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            var tmpVoltage = ApplicationInfo.GetInitialDriveConditionGroupList(InitMechName).PowerSupplyVoltageCondition.Copy();
            tmpVoltage.UpdateValue(Voltage);
            Voltage = tmpVoltage;
        }

        protected override void HandlingExtensionData()
        {
            var dump = this.SerializeBinary();

            try
            {
                // Round-trips this object through binary serialization into the Compatible type,
                // so extension data becomes readable members.
                CompatibleData = dump.DeserializeBinary<Compatible.PowerSupply>();

                ExtensionData = null;
            }
            catch
            {
                throw;
            }

        }
    }
}
