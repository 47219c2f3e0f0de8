namespace ModelService.Component.Project
{
    /// <summary>
    /// ParentType のヘルパー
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
                default:
                    return MultiAxisType.None;
            }
        }
    }
}
