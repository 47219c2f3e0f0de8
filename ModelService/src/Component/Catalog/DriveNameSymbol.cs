namespace ModelService.Component.Catalog
{
    /// <summary>
    /// ドライブ形名の記号（容量記号と機種記号）
    /// For example "10A" splits into the capacity symbol "10" and the model symbol "A".
    /// </summary>
    public class DriveNameSymbol
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DriveNameSymbol(string capacitySymbol, string modelSymbol)
        {
            this.CapacitySymbol = capacitySymbol;
            this.ModelSymbol = modelSymbol;
        }

        /// <summary>
        /// 容量記号
        /// </summary>
        public string CapacitySymbol { get; }

        /// <summary>
        /// 機種記号
        /// </summary>
        public string ModelSymbol { get; }
    }
}
