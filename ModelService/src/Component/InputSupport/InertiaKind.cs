/*
 * Lists the output-shaft inertia kinds, and every member carries the same Compatibilty version
 * tag.
 */
using System.Xml.Serialization;
using SyneRia;

namespace ModelService.Component.InputSupport
{
    /// <summary>
    ///　出力軸イナーシャの種類
    /// </summary>
    public enum InertiaKind
    {
        [Compatibilty("1.000A")]SolidCylinder,
        [Compatibilty("1.000A")]HollowCylinder,
        [Compatibilty("1.000A")]Disk,
        [Compatibilty("1.000A")]Rectangular,
        [Compatibilty("1.000A")]TruncatedCone,
        [Compatibilty("1.000A")]Sphere,
        /// <summary>
        /// Generic is the one member not named after a geometric shape.
        /// </summary>
        [Compatibilty("1.000A")]Generic,
    }
}
