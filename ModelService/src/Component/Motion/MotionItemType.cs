/*
 * Identifies each input on the motion-pattern screen: the base start and end checks, the
 * acceleration-only inputs, and the margin or brake detail entries.
 */
using System.Xml.Serialization;
using SyneRia;

namespace ModelService.Component.Motion
{
    /// <summary>
    /// モーションパターン画面におけるコンポーネントの種類
    /// </summary>
    public enum MotionItemType
    {
        /// <summary>
        /// None is the zero value and names no item. Values are implicit, so each member's number
        /// is its position in the list: Type is 1, Dwell is 8 and AddThrust is 16. Inserting a
        /// member would renumber every member after it.
        /// </summary>
        None,
        /// <summary>ベース(始点)</summary>
        Type,
        /// <summary>ベース(始点)入力CHK</summary>
        InputType,
        /// <summary>ベース(始点)総送りCHK</summary>
        Feed,
        /// <summary>ベース(始点)速度CHK</summary>
        Speed,
        /// <summary>ベース(終端)最終速度CHK</summary>
        FinalVelocity,
        /// <summary>ベース(終端)加速度CHK</summary>
        Acceleration,
        /// <summary>ベース(終端)時間CHK</summary>
        Time,
        /// <summary>ベース(終端)整定CHK</summary>
        Dwell,
        /// <summary>加速度のみの入力CHK</summary>
        AccDecInputType,
        /// <summary>加速度のみの入力時始点の加速度CHK</summary>
        Accel,
        /// <summary>加速度のみの入力時終点の加速度CHK</summary>
        Decel,
        /// <summary>加速度のみの入力時始点の加速時間</summary>
        AccelTime,
        /// <summary>加速度のみの入力時終点の減速時間</summary>
        DecelTime,
        /// <summary>余裕度余裕度/ブレーキCHK</summary>
        ProcessingChanged,
        /// <summary>余裕度/ブレーキ詳細表[荷重(+)]CHK</summary>
        AddMass,
        /// <summary>余裕度/ブレーキ詳細表[押当力(+)]CHK</summary>
        AddThrust,
    }
}
