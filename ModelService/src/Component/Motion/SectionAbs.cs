/*
 * Event arguments and immutable result holders that pass section data between motion sections,
 * plus a bit test that checks a section type against a classification.
 */
using SyneRia.Core;
using ModelService.Calculation.Motion;
using System;

namespace ModelService.Component.Motion
{
    public static class SectionTypeExt
    {
        /// <summary>
        /// True when the two enum values share at least one bit; for example, 0b0110 &amp; 0b0100 =
        /// 4 gives true, and 0b0010 &amp; 0b0100 = 0 gives false.
        /// </summary>
        public static bool IsBelong(this SectionType sectionType, SectionClassify classify)
        {
            return ((int)sectionType & (int)classify) != 0;
        }
    }

    public class SectionChangedEventArgs : EventArgs
    {
        public SectionChangedEventArgs(SectionAbs section)
        {
            Section = section;
        }

        /// <summary>速度を更新したセクション</summary>
        public SectionAbs Section { get; private set; }
    }

    /// <summary>
    /// セクション更新時の結果を表すクラスです。
    /// </summary>
    public class SectionUpdateResult
    {
        /// <summary>
        /// Holds the end speed and the calculation values once a section has been updated, and both
        /// are get-only after construction.
        /// </summary>
        public SectionUpdateResult(StandardValue endSpeed, CalcSectionValue waveFormArg)
        {
            EndSpeed = endSpeed;
            CalcSectionValue = waveFormArg;
        }
        /// <summary>
        /// 現在のセクションの終了速度を返します。
        /// </summary>
        public StandardValue EndSpeed { get; }
        /// <summary>
        /// 現在のセクションの計算に必要な値の情報です。
        /// </summary>
        public CalcSectionValue CalcSectionValue { get; }
    }

    /// <summary>
    /// 各セクションが持つ速度に関わるデータの更新結果を表すクラスです。
    /// </summary>
    public class SpeedRelatedCategoryUpdateResult
    {
        /// <summary>
        /// Same pattern, but carrying the speed-related calculation value.
        /// </summary>
        public SpeedRelatedCategoryUpdateResult(StandardValue endSpeed, IMotionCalcValue calcValue)
        {
            EndSpeed = endSpeed;
            CalcValue = calcValue;
        }
        /// <summary>
        /// 現在のセクションの終了速度を取得します。
        /// </summary>
        public StandardValue EndSpeed { get; }
        /// <summary>
        /// 計算で必要な情報を取得します。
        /// </summary>
        public IMotionCalcValue CalcValue { get; }
    }

    /// <summary>
    /// 直前のセクションからのデータを格納するクラスです。
    /// </summary>
    public class PreviousSectionData
    {
        /// <summary>
        /// Lets a section start from the end speed of the section before it.
        /// </summary>
        public PreviousSectionData(SectionAbs previousSection,StandardValue  endSpeed)
        {
            PreviousSection = previousSection;
            EndSpeed = endSpeed;
        }
        /// <summary>
        /// 直前のセクションを取得
        /// </summary>
        public SectionAbs PreviousSection { get;}
        /// <summary>
        /// 直前のセクションの終了速度を取得します。
        /// </summary>
        public StandardValue EndSpeed { get; }
    }
}
