/*
 * Serializable base record holding one feature image path, set at construction.
 */
namespace ModelService.Component.MModel
{
    using System.Runtime.Serialization;

    /// <summary>
    /// The KnownType attributes let DataContractSerializer accept MotorFeature and DriveFeature
    /// instances wherever a Feature is declared; without them, deserializing those instances fails.
    /// </summary>
    [DataContract( Namespace = "" )]
    [KnownType( typeof( ModelService.Component.MModel.MotorFeature ) )]
    [KnownType( typeof( ModelService.Component.MModel.DriveFeature ) )]
    public class Feature
    {
        #region Public Constructors

        public Feature( string imagePath )
        {
            ImagePath = imagePath;
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// 特長画像 
        /// </summary>
        [DataMember( Order = 1 )]
        public string ImagePath { get; private set; }

        #endregion Public Properties
    }
}
