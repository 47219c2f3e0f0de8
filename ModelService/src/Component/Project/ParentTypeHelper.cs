/*
 * Converts between ParentType and MultiAxisType for the three converter kinds whose member names
 * match in both enums. Any other value maps to None. For those three kinds, a conversion and its
 * reverse return the starting value.
 */
namespace ModelService.Component.Project
{
    /// <summary>
    /// ParentType と MultiAxisType の変換
    /// </summary>
    public static class ParentTypeHelper
    {
        /// <summary>
        /// 親の種類を、同じ名前の複数軸構成の種類に変換します。
        /// </summary>
        public static MultiAxisType ConvertToMultiAxisType(this ParentType parentType)
        {
            switch (parentType)
            {
                case ParentType.PowerRegenerationConverterJ5:
                    return MultiAxisType.PowerRegenerationConverterJ5;
                case ParentType.SimpleConverter:
                    return MultiAxisType.SimpleConverter;
                case ParentType.BoostTypeSimpleConverter:
                    return MultiAxisType.BoostTypeSimpleConverter;
                // ParentType.None and any other value give MultiAxisType.None.
                default:
                    return MultiAxisType.None;
            }
        }

        /// <summary>
        /// 複数軸構成の種類を、子のグループから見た同じ名前の親の種類に変換します。
        /// </summary>
        public static ParentType ConvertToParentType(this MultiAxisType multiAxisType)
        {
            switch (multiAxisType)
            {
                case MultiAxisType.PowerRegenerationConverterJ5:
                    return ParentType.PowerRegenerationConverterJ5;
                case MultiAxisType.SimpleConverter:
                    return ParentType.SimpleConverter;
                case MultiAxisType.BoostTypeSimpleConverter:
                    return ParentType.BoostTypeSimpleConverter;
                // Types that cannot be parents, such as PowerRegenerationCommonConverter, give
                // ParentType.None.
                default:
                    return ParentType.None;
            }
        }
    }
}
