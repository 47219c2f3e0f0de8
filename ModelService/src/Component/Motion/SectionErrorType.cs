/*
 * Errors a load or motion-pattern section calculation can report. They cover the speed range, rise
 * and fall times, trapezoid solving, overrun, section count limits and exceptions.
 */
using System.Xml.Serialization;
using SyneRia;

namespace ModelService.Component.Motion
{
    /// <summary>
    /// 負荷計算過程におけるエラー
    /// </summary>
    public enum SectionErrorType
    {
        /// <summary>
        /// ErroNone is explicitly zero, so it is also the default value. The later members count up
        /// from it, so ErrorRange is 1, ErrorTsaTsd is 3 and ErrorMotionException is 11.
        /// </summary>
        ErroNone = 0,
        /// <summary>
        /// 条件付最大モーター回転速度を超えています
        /// </summary>
        ErrorRange,
        
        /// <summary>立ち上がり時間と立ち下がり時間が負荷の巻き取り時間を超えています</summary> 
        ErrorTsaTsd_WinderUnwinder,
        
        /// <summary> 立ち上がり時間と立ち下がり時間の和が定速部分の時間を超えています</summary> 
        ErrorTsaTsd,
        
        /// <summary>台形の速度を求めることが出来ませんでした</summary> 
        ErrorTrapezoidSpeed,
        
        /// <summary>台形の移動量を求めることが出来ませんでした</summary> 
        ErrorTrapezoidFeed,
        
        /// <summary>台形の速度と移動量を求めることが出来ませんでした</summary> 
        ErrorTrapezoidFeedSpeed,
        
        /// <summary>モーションパターンの区間数が上限値以上になりました</summary> 
        ErrorTrapezoidMultiSection,
        
        /// <summary>計算が終了時刻を超えてしまいました</summary> 
        ErrorTrapezoidOverrun,
        
        /// <summary>速度を求めることが出来ませんでした</summary> 
        ErrorTrapezoidCanNotCalculateSpeed,
        
        /// <summary>モーションパターンの区間数が上限値を超えています</summary> 
        ErrorMotionPatternCount,

        /// <summary>モーションパターンの計算中に例外が発生しました</summary> 
        ErrorMotionException
    }
}
