/*
 * Links a drive series name to the upper width limit allowed for it, as an immutable serializable
 * pair.
 */
namespace ModelService.Component.MModel
{
    using System.Runtime.Serialization;

    /// <summary>
    /// ドライブ対象となるモータ（サーボモータ）と共通土台の寸法(幅)上限値のデータ構造
    /// </summary>
    [DataContract( Namespace = "" )]
    public class PermissibleDriveUnitWidth
    {
        #region Public Constructors

        /// <summary>
        /// Neither argument is validated; DataContractSerializer does not run this constructor when
        /// deserializing and fills the private setters directly.
        /// </summary>
        public PermissibleDriveUnitWidth( string driveSeriesName, decimal width )
        {
            DriveSeriesName = driveSeriesName;
            Width = width;
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// ドライブシリーズ シリーズ名称
        /// </summary>
        [DataMember( Order = 1 )]
        public string DriveSeriesName { get; private set; }

        /// <summary>
        /// 許容幅上限
        /// </summary>
        [DataMember( Order = 2 )]
        public decimal Width { get; private set; }

        #endregion Public Properties
    }
}
