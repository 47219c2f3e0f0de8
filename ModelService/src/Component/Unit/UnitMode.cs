using GalaSoft.MvvmLight;

namespace ModelService.Component.Unit
{
    /// <summary>
    /// 単位系の種類
    /// </summary>
    public enum UnitMode
    {
        /// <summary>SI:国際単位系</summary>
        SI,
        /// <summary>アメリカ単位系</summary>
        US
    }
}
