/*
 * Kinds of transmission element: motor, coupling, gearbox, pulley and sprocket. Each carries the
 * same Compatibilty version tag.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using SyneRia;

namespace ModelService.Component.Transmission
{
    /// <summary>
    /// 伝達容量の種類
    /// </summary>
    public enum TransmissionType
    {
        [Compatibilty("1.000A")] Motor,
        [Compatibilty("1.000A")] Coupling,
        [Compatibilty("1.000A")] GearBox,
        [Compatibilty("1.000A")] Pulley,
        [Compatibilty("1.000A")] Sprocket,
    }
}
