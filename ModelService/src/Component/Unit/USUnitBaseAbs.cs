namespace ModelService.Component.Unit
{
    /// <summary>
    /// アメリカ単位系の単位の基底クラス
    /// A value in this unit times StandardFactor gives the standard value. Units that are not a
    /// plain factor (such as ℉) override the conversions instead of the factor.
    /// </summary>
    public abstract class USUnitBaseAbs : IUnit
    {
        public abstract string Text { get; }

        public virtual decimal StandardFactor
        {
            get { return 1m; }
        }

        public virtual StandardValue ConvertToStandardValue(decimal value)
        {
            return new StandardValue(value * StandardFactor);
        }

        public virtual decimal ConvertFromStandardValue(StandardValue value)
        {
            return value.Value / StandardFactor;
        }
    }
}
