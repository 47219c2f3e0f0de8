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
    }
}
