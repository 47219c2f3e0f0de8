/*
 * Errors from editing motion-pattern sections, such as adding points or sections beyond their
 * limits, or pasting across unit systems or winder sections.
 */
namespace ModelService.Component.Motion
{
    /// <summary>
    /// モーションパターン入力操作におけるエラー
    /// </summary>
    public enum SectionOperationErrorType
    {
        None,
        /// <summary>指定した時刻の点を追加できませんでした(既に同じ時刻の点が存在する）</summary>
        ErrorCanNotAddExistsPointDataSection,
        /// <summary>モーションパターンの区間数が上限値を超えています</summary>
        ErrorCanNotAddMaxSection,
        /// <summary>単位系が異なる為、貼り付けに失敗しました</summary>
        ErrorCanNotPasteUnitTypeDiff,
        /// <summary>ポイント上限数を超えたため追加できません</summary>
        ErrorCanNotAddExceededPointLimit,
        /// <summary>
        /// A paste involving a winder/unwinder section was refused.
        /// </summary>
        CanNotPasteWinderUnwinderSection,
        /// <summary>巻き取りと巻き出しの箇所を入れ替えることで用途を保証できませんので貼り付けに失敗しました</summary>
        CanNotPasteSectionToWinderUnwinder,
        /// <summary>
        /// A winder/unwinder section could not be added because a count limit was reached.
        /// </summary>
        CanNotAddWinderUnwinderSectionMaxCount,
    }
}
