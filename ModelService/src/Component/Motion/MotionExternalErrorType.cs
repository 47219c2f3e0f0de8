using System.Xml.Serialization;
using SyneRia;

namespace ModelService.Component.Motion
{
    /// <summary>
    /// 外部から与えられるエラー
    /// </summary>
    public enum MotionExternalErrorType
    {
        /// <summary>
        /// 機構計算でのエラー
        /// </summary>
        ErrorMechanismRange,
        
        /// <summary>
        /// モーターの単位系が設定されていない場合のエラー
        /// </summary>
        ErrorMotorUnit
    }
}
