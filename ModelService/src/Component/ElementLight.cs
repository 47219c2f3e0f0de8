/*
 * Carries a single StandardValue that is fixed at construction.
 */
namespace ModelService.Component
{
    /// <summary>
    /// 単位・検証を持たない、値だけの入力項目です。
    /// </summary>
    public class ElementLight
    {
        public ElementLight(StandardValue standardValue)
        {
            StandardValue = standardValue;
        }

        public StandardValue StandardValue { get; }
    }
}
