/*
 * Plus and Minus give the sign of an additional load or force.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using SyneRia;

namespace ModelService.Component.InputSupport
{
    /// <summary>
    /// 荷重と負荷の種類
    /// </summary>
    public enum AdditionalType
    {
        Plus,
        Minus
    }
}
