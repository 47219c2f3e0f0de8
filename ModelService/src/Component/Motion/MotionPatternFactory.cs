/*
 * Picks the motion pattern for a mechanism. A non-null pattern passed in is returned as it is,
 * without reading the mechanism. Only otherwise is a new one built from the mechanism: a
 * WinderMotionPattern for winder/unwinder mechanisms and a plain MotionPattern for every other
 * type.
 */
using ModelService.Component.Mechanism;

namespace ModelService.Component.Motion
{
    public static class MotionPatternFactory
    {
        /// <summary>
        /// パターンインスタンスがnullなら新規に作成、nullでないならそのパターンを返す
        /// </summary>
        /// <param name="selectedMechanism">パターンの新規作成及びWinder判別のため</param>
        /// <param name="otherMotionPattern"></param>
        /// <returns></returns>
        public static MotionPattern CreateOrKeepInstance(LoadMechanism selectedMechanism, MotionPattern otherMotionPattern)
        {
            if (otherMotionPattern == null)
            {
                if (selectedMechanism.MechType == MechanismType.WinderUnwinder)
                {
                    return new WinderMotionPattern(selectedMechanism);
                }
                else
                {
                    return new MotionPattern(selectedMechanism);
                }
            }
            else
            {
                return otherMotionPattern;
            }
        }
    }
}
