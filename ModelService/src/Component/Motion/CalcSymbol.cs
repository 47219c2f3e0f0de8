/*
 * Short symbols for the quantities in a motion-pattern calculation. They cover total travel and
 * time, rise and fall values, start and end values, and the limits set by the mechanism or by a
 * generic load.
 */
using System.Xml.Serialization;
using SyneRia;

namespace ModelService.Component.Motion
{
    /// <summary>
    /// 計算記号のタイプ
    /// </summary>
    public enum CalcSymbol
    {
        /// <summary>
        /// None is the zero value, so an unset symbol reads as None. Member names are lower case to
        /// match the symbols. Values are implicit, so each member's number is its position in the
        /// list, and inserting a member shifts every later value.
        /// </summary>
        None,
        /// <summary>総移動量</summary>
        l,
        /// <summary>総移動時間</summary>
        t,
        /// <summary>定速部分の速度</summary>
        v,
        /// <summary>加速度</summary>
        a,
        /// <summary>立ち上がり時間</summary>
        tsa,
        /// <summary>立ち下がり時間</summary>
        tsd,
        /// <summary>立ち上がり時加速度</summary>
        asa,
        /// <summary>立ち下がり時加速度</summary>
        asd,
        /// <summary>定速部分の時間</summary>
        tw,
        /// <summary>0から定速までの移動量</summary>
        r,
        /// <summary>始点の速度</summary>
        v0,
        /// <summary>終端の速度</summary>
        v1,
        /// <summary>始点の時間</summary>
        t0,
        /// <summary>終端の時間</summary>
        t1,
        /// <summary>始点の位置・位相</summary>
        p0,
        /// <summary>終端の位置・位相</summary>
        p1,
        /// <summary>負荷機構による最大速度[1.029I]</summary>
        mt,
        /// <summary>負荷機構による最大加速度[1.029I]</summary>
        ma,
        /// <summary>汎用負荷による時間制限値[1.029I]</summary>
        ht,
        /// <summary>汎用負荷による加速度制限値[1.029I]</summary>
        ha,
        /// <summary>汎用負荷による加速時間制限値[1.029I]</summary>
        htsa,
        /// <summary>汎用負荷による減速時間制限値[1.029I]</summary>
        htsd,
        /// <summary>トータル移動量[1.032L]</summary>
        sall,
    }
}
