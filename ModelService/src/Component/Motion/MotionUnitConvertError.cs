using System.Xml.Serialization;
using SyneRia;

namespace ModelService.Component.Motion
{
    /// <summary>
    /// モーターの単位系が設定されていない場合のエラーの種類
    /// </summary>
    public enum MotionUnitConvertError
    {
        /// <summary>
        /// Hz単位系に変更できないエラー
        /// </summary>
        CanNotChangeToHz,
        /// <summary>
        /// 物理量1回転当たりの量が設定されていない場合のエラー
        /// </summary>
        NotSetDistancePerRev
    }

}
