namespace ModelService.Component.Mechanism
{
    /// <summary> [1.036M] </summary>
    public enum WinderType
    {
        /// <summary>
        /// The two directions of a winder and unwinder section.
        /// </summary>
        Winder, Unwinder
    }
}
