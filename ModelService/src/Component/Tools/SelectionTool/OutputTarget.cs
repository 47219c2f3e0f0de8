/*
 * Marks which output target the selection tool uses: servo, or inverter and sensorless servo.
 */
namespace ModelService.Component.Tools.SelectionTool
{
    /// <summary>
    /// 選定ツールの出力先を特定する際に使用するフラグ
    /// </summary>
    public enum OutputTarget
    {
        Servo,
        InverterSensorlessServo,
    }        
}
