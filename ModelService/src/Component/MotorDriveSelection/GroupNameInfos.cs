/*
 * Holds the name of an on-screen block that condition groups belong to; the constructor sets it
 * once and it is the only serialized member.
 */
using System.Runtime.Serialization;

namespace ModelService.Component.MotorDriveSelection
{
    /// <summary>
    /// 条件グループが属する画面上のまとまりの名前
    /// </summary>
    [DataContract(Namespace = "")]
    public class GroupNameInfos
    {
        public GroupNameInfos(string name)
        {
            Name = name;
        }

        [DataMember(Order = 1)]
        public string Name { get; private set; }
    }
}
