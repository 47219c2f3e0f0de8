namespace ModelService.Component.Project
{
    /// <summary>
    /// Has no description; it lists the parent types, which match some of the MultiAxisType
    /// converter members.
    /// </summary>
    public enum ParentType
    {
        None,
        PowerRegenerationConverterJ5,
        SimpleConverter,
        BoostTypeSimpleConverter,
        /// <summary>
        /// コンバータ
        /// </summary>
        Converter,
        /// <summary>
        /// 機構の親
        /// </summary>
        MechanismParent,
        /// <summary>
        /// 多軸の親
        /// </summary>
        MultiAxisParent,
        /// <summary>
        /// 駆動伝達の親
        /// </summary>
        DriveTransmissionParent,
        /// <summary>
        /// マニピュレータ軸
        /// </summary>
        ManipulatorAxes,
    }
}
