using SyneRia;

namespace ModelService.Component.Motion
{
    /// <summary>
    /// モーションパターン画面におけるコンポーネントの種類
    /// </summary>
    public enum MotionCategoryType
    {
        /// <summary>ベース</summary>
        Base,
        /// <summary>加速度のみ</summary>
        AccelDecel,
        /// <summary>余裕度/ブレーキ</summary>
        Extension,
        /// <summary>負荷データ</summary>
        Load,
        
    }
}
