/*
 * Holds the front module name, the relay module name and the relay module count as an immutable
 * serializable record.
 */
namespace ModelService.Component.MModel
{
    using System.Runtime.Serialization;

    /// <summary>
    /// 品名
    /// </summary>
    [DataContract( Namespace = "" )]
    public class PurchaseName
    {
        #region Public Constructors

        public PurchaseName( string frontModule, string relayModule, int relayModuleNumber )
        {
            // Serialization follows the Order values, so RelayModule (2) is written before
            // RelayModuleNumber (3) even though the count is declared first.
            FrontModule = frontModule;
            RelayModule = relayModule;
            RelayModuleNumber = relayModuleNumber;
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Not serialized; always one more than RelayModuleNumber, so 3 relay modules give 4.
        /// </summary>
        public int ConnectionNumber { get => RelayModuleNumber + 1; }

        /// <summary>
        /// フロントモジュール
        /// </summary>
        [DataMember( Order = 1 )]
        public string FrontModule { get; private set; }

        /// <summary>
        /// リレーモジュール個数
        /// </summary>
        [DataMember( Order = 3 )]
        public int RelayModuleNumber { get; private set; }

        /// <summary>
        /// リレーモジュール
        /// </summary>
        [DataMember( Order = 2 )]
        public string RelayModule { get; private set; }

        #endregion Public Properties
    }
}
