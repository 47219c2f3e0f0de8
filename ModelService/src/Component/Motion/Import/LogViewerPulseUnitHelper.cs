using ModelService.Component.Unit;

namespace ModelService.Component.Motion.Import
{
    /// <summary>
    /// LogViewer の [pulse/s] 単位の補助
    /// A pulse unit converts with an auxiliary object (the movement per pulse, or the decimal
    /// point setting); other units ignore it.
    /// </summary>
    public static class LogViewerPulseUnitHelper
    {
        public static bool IsPulsePerS(IUnit unit)
        {
            return unit is LogViewerPulseUnitAbs;
        }

        public static void SetAuxiliaryObject(IUnit unit, object auxiliaryObject)
        {
            var pulseUnit = unit as LogViewerPulseUnitAbs;
            if (pulseUnit != null)
            {
                pulseUnit.AuxiliaryObject = auxiliaryObject;
            }
        }

        /// <summary>
        /// 表示用の単位文字列
        /// </summary>
        public static string GetUnitText(IUnit unit)
        {
            return unit?.Text ?? string.Empty;
        }
    }

    /// <summary>
    /// LogViewer のパルス単位の基底クラス
    /// </summary>
    public abstract class LogViewerPulseUnitAbs : ExtendUnitBaseAbs
    {
        /// <summary>
        /// 換算に使う補助オブジェクト
        /// </summary>
        public object AuxiliaryObject { get; set; }
    }
}
