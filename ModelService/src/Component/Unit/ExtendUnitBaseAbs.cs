using System.Runtime.Serialization;

namespace ModelService.Component.Unit
{
    /// <summary>
    /// 拡張単位（距離/回転や極数によって換算係数が変わる単位）の基底クラス
    /// Subclasses override StandardFactor; this base factor of 1 is what they fall back to while
    /// the values their factor depends on are not set.
    /// </summary>
    [DataContract(Namespace = "")]
    public abstract class ExtendUnitBaseAbs : IUnit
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
