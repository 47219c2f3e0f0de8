/*
 * Turns a motion calculation error into a section error that holds a section-specific error kind,
 * the affected index range and an option string, and then into a warning message. The constructor
 * maps each MotionCalcErrorType to a SectionErrorType. For time-range errors, the mapping depends
 * on the section's concrete type and on whether the failing index lies beyond the edited section.
 * ReduceSectionOverlap removes errors whose range lies inside another error's range. ToMessage
 * builds a translation key from "MSG_" plus the enum name and adds arguments that depend on the
 * error kind.
 */
using SyneRia.Extensions;
using BrareTra.Input;
using BrareTraService.Localization;
using System.Collections.Generic;
using System.Linq;
using System;
using ModelService.Calculation.Motion;

namespace ModelService.Component.Motion
{
    /// <summary>
    /// 配置系モーションのエラー情報
    /// </summary>
    public class SectionError
    {
        public SectionError(MotionCalcError error, SectionAbs section, int index, int editSectionIndex)
        {
            // The section may be null, as CreateAllSectionError passes; in that case SectionType
            // keeps its default value.
            this.ErrorType = GetSectionErrorType(error.ErrorType, section, index, editSectionIndex);
            if (section != null)
            {
                this.SectionType = section.SectionType;
            }
            // BeginIndex is the smaller of the two indices. With edit index 2 and failing index 5
            // the range is 2 to 5; with edit index 5 and failing index 3 it is 3 to 3.
            this.BeginIndex = editSectionIndex < index ? editSectionIndex : index;
            this.EndIndex = index;
            this.MessageOption = error.Option;
        }

        /// <summary>
        /// エラー配置系モーション種類
        /// </summary>
        public SectionErrorType ErrorType { get; }
        public SectionType SectionType { get; }

        /// <summary>
        /// 開始エラーIndex
        /// 編集中のセクションIndexより小さい番号ならそのIndexを格納する。
        /// 編集中のセクションIndexが先に見つかったのならそのIndexを格納する。
        /// </summary>
        public int BeginIndex { get; }

        /// <summary>
        /// 終了エラーIndex
        /// </summary>
        public int EndIndex { get; }

        /// <summary>
        /// 付与するオプション情報
        /// </summary>
        public string MessageOption { get; }

        /// <summary>
        /// 全体エラー情報を作成する
        /// </summary>
        public static SectionError CreateAllSectionError(MotionCalcError error, int sectionCount)
        {
            // A null section, failing index sectionCount - 1 and edit index 0 give a range over
            // every section; 4 sections give 0 to 3. With a null section, ErrorTimeOutOfRange maps
            // to ErroNone.
            return new SectionError(error, null, sectionCount - 1, 0);
        }

        /// <summary>
        /// モーション演算エラー種類から配置系エラー種類に変換する
        /// </summary>
        private static SectionErrorType GetSectionErrorType(MotionCalcErrorType errorType, SectionAbs section, int index,
            int editSectionIndex)
        {
            switch (errorType)
            {
                case MotionCalcErrorType.ErrorArgTime:
                    return SectionErrorType.ErrorTsaTsd;

                case MotionCalcErrorType.ErrorRange:
                    return SectionErrorType.ErrorRange;

                case MotionCalcErrorType.ErrorCalcOverRun:
                    return SectionErrorType.ErrorTrapezoidOverrun;

                case MotionCalcErrorType.ErrorCanNotCalculateSpeed:
                    return SectionErrorType.ErrorTrapezoidCanNotCalculateSpeed;

                case MotionCalcErrorType.ErrorCalcDivideByZero:
                case MotionCalcErrorType.ErrorCalcImaginaryPart:
                case MotionCalcErrorType.ErrorCalcOverflow:
                    return SectionErrorType.ErrorMotionException;

                case MotionCalcErrorType.ErrorTimeOutOfRange:
                    {
                        // For a trapezoid section, an error past the edited section maps to
                        // ErrorTrapezoidMultiSection. Otherwise the input type decides: SpeedTime
                        // gives ErrorTrapezoidSpeed, FeedSpeed gives ErrorTrapezoidFeedSpeed, and
                        // any other type gives ErrorTrapezoidFeed.
                        if (section is TrapezoidSectionBase trapezoid)
                        {
                            if (editSectionIndex < index)
                            {
                                return SectionErrorType.ErrorTrapezoidMultiSection;
                            }
                            return (trapezoid.Base.InputType.Type == TrapezoidSectionInputType.SpeedTime)
                                ? SectionErrorType.ErrorTrapezoidSpeed
                                : (trapezoid.Base.InputType.Type == TrapezoidSectionInputType.FeedSpeed)
                                ? SectionErrorType.ErrorTrapezoidFeedSpeed
                                : SectionErrorType.ErrorTrapezoidFeed;
                        }
                        if (section is WinderSection)
                        {
                            return SectionErrorType.ErrorTsaTsd_WinderUnwinder;
                        }
                        // Every other section type, and a null section, gives ErroNone.
                        return SectionErrorType.ErroNone;
                    }

                case MotionCalcErrorType.ErrorMotionPatternCount:
                    return SectionErrorType.ErrorMotionPatternCount;

                default:
                    return SectionErrorType.ErroNone;
            }
        }
    }

    public static class SectionErrorHelper
    {
        /// <summary>
        /// エラー位置が重なるものを除外したコレクションを返す
        /// </summary>
        public static IEnumerable<SectionError> ReduceSectionOverlap(this IEnumerable<SectionError> self)
        {
            // Each error is checked against all the others, so the work grows with the square of
            // the count, and the source sequence is enumerated again for each item.
            var workList = new List<SectionError> ();
            foreach (var item in self)
            {
                if (!IncludedIn(item, self))
                {
                    workList.Add(item);
                }
            }
            return workList;
        }

        private static bool IncludedIn(this SectionError self, IEnumerable<SectionError> others)
        {
            // SectionError does not override Equals, so only the same instance is skipped. At
            // least one end must be strictly inside: with A at 0 to 5 and B at 2 to 5, B is
            // dropped and A is kept. Two errors with the same range, such as 2 to 5 and 2 to 5,
            // are both kept.
            foreach (var item in others.Where((o) => !o.Equals(self)))
            {
                if ((item.BeginIndex <= self.BeginIndex && self.EndIndex < item.EndIndex)
                     || (item.BeginIndex < self.BeginIndex && self.EndIndex <= item.EndIndex))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// IErrorMessage型に変換する
        /// </summary>
        public static IErrorMessage ToMessage(this SectionError self)
        {
            // Every section error becomes a message with the warning icon.
            return new ErrorMessage(ErrorMessageIcon.Warning, self.GetMessageKey());
        }

        /// <summary>
        /// エラー種別に対応したエラーメッセージ翻訳キーを取得する
        /// </summary>
        private static string GetMessageKey(this SectionError self)
        {
            // The key is "MSG_" followed by the enum name, so ErrorRange uses "MSG_ErrorRange".
            var msgKey = "MSG_" + self.ErrorType.GetEnumName();

            switch (self.ErrorType)
            {
                case SectionErrorType.ErrorRange:
                    // The arguments are the end index and the option, which is marked for
                    // translation.
                    return msgKey.ToTransOption().ConvertArgumentFormat(self.EndIndex.ToString(), self.MessageOption.ToTransOption());

                case SectionErrorType.ErrorTsaTsd:
                case SectionErrorType.ErrorTrapezoidOverrun:
                case SectionErrorType.ErrorTrapezoidCanNotCalculateSpeed:
                    return msgKey.ToTransOption().ConvertArgumentFormat(self.EndIndex.ToString());

                case SectionErrorType.ErrorTrapezoidSpeed:
                case SectionErrorType.ErrorTrapezoidFeed:
                case SectionErrorType.ErrorTrapezoidFeedSpeed:
                    // The section type name is passed as a translatable argument next to the end
                    // index.
                    return msgKey.ToTransOption().ConvertArgumentFormat(self.EndIndex.ToString(), self.SectionType.GetEnumName().ToTransOption());

                case SectionErrorType.ErrorTrapezoidMultiSection:
                    // The end index is passed twice, first as the failing section and again as the
                    // end of the range after BeginIndex.
                    return msgKey.ToTransOption().ConvertArgumentFormat(
                        self.EndIndex.ToString(), self.SectionType.GetEnumName().ToTransOption(),
                        self.BeginIndex.ToString(), self.EndIndex.ToString());

                case SectionErrorType.ErrorMotionPatternCount:
                    // The option is passed as it is, without being marked for translation.
                    return msgKey.ToTransOption().ConvertArgumentFormat(self.MessageOption);

                case SectionErrorType.ErrorTsaTsd_WinderUnwinder:
                case SectionErrorType.ErrorMotionException:
                    // These kinds return the bare key with no arguments.
                    return msgKey;

                default:
                    // Any other kind, including ErroNone, gives an empty string.
                    return string.Empty;
            }
        }
    }
}
