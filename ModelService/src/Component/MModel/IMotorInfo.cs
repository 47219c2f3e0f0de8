/*
 * Read-only motor data for the catalog window. Name, output, rated speed, inertia, rated torque
 * and rated current are given as decimals, along with a Temperature value and a brake flag.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using GalaSoft.MvvmLight;
using SyneRia;
using SyneRia.Core;

namespace ModelService.Component.MModel
{
    /// <summary>
    /// IMotorInfo はカタログウィンドウに表示するモーター情報のインターフェース
    /// ※カタログウィンドウでモーター情報を利用するために定義
    /// </summary>
    public interface IMotorInfo
    {
        string Name { get; }
        decimal Output { get; }
        decimal RatedSpeed { get; }
        decimal MotorInertia { get; }
        decimal RatedTorque { get; }
        decimal RatedCurrent { get; }
        Temperature Temperature { get; }
        bool HasBrake { get; }
    }
}
