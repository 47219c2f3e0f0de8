using System;
using System.Runtime.Serialization;
using ModelService.Component.Unit;

namespace ModelService.Component.Motion.Import
{
    /// <summary>
    /// 取込み設定の入力項目（開始行、時間間隔、カットオフ周波数など）
    /// Saved with the import user settings.
    /// </summary>
    [DataContract(Namespace = "")]
    public class ImportSettingElement : Element
    {
        public ImportSettingElement(UnitUtility.UnitType unitType)
            : base(unitType)
        {
        }

        /// <summary>
        /// The value in the selected unit, rounded to the display scale.
        /// </summary>
        public decimal GetDecimalScaleValue()
        {
            return Math.Round(ConvertFromStandardValue(StandardValue), ValueProvider.DisplayDecimalScale);
        }

        /// <summary>
        /// Replaces the valid range and validates the value again.
        /// </summary>
        public void SetValidationInfoAndValidate(decimal min, decimal max)
        {
            ValidationProvider = new ValidationProvider(new ElementValidationInfo(min, max));
        }
    }
}
