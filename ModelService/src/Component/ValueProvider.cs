/*
 * Keeps a number in two linked forms: a standard-unit decimal and display text in the unit
 * supplied through Initialize, with the text rounded to DisplayDecimalScale places. Typed text
 * flows in through DisplayValue, where it is validated, normalized and, if valid, converted into
 * the standard value. Assigning a standard value goes the other way and rebuilds the text. Until
 * Initialize supplies a unit getter and validator, no conversion happens and every text is
 * accepted.
 */
#region using

using SyneRia;
using SyneRia.ComponentModel;
using SyneRia.Extensions;
using ModelService.Component.Unit;
using BrareTra.Input;
using System;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;

#endregion

namespace ModelService.Component
{
    /// <summary>
    ///     간단하게 값 프로바이더 구현을 도와 줍니다.
    /// </summary>
    [DataContract(Namespace = "")]
    public class ValueProvider : ValidatableBase<ErrorInfo>, IValid, ISerializeDataEquatable
    {
        #region 주요 멤버

        [DataMember(Order = 1, Name = "DisplayValue")]
        private string _displayValue;
        [DataMember(Order = 2, Name = "DisplayDecimalScale")]
        private int _displayDecimalScale = 3;
        /// <summary>
        /// Number in the standard unit; the StandardValue property wraps it on each read.
        /// </summary>
        private decimal _innerStandardValue;

        public ValueProvider()
        {
            // Default validator accepts any text until Initialize replaces it.
            Validator = _ => ErrorInfo.Correct;
        }

        public ValueProvider(StandardValue standardValue)
        {
            Validator = _ => ErrorInfo.Correct;
            StandardValue = standardValue;
        }

        #endregion

        #region UnitConvert 관련 프로퍼티

        private Func<IUnit> GetUnit { get; set; }
        private Func<string, ErrorInfo> Validator { get; set; }

        #endregion

        #region 컨트롤 바인딩

        public string DisplayValue
        {
            get { return _displayValue; }
            // The raw text is stored and validated first; invalid text stays visible and the
            // standard value keeps its old number.
            set
            {
                Set(ref _displayValue, value);
                Validate();
                if (HasError == false)
                {
                    // Rewrites _displayValue as parsed text rounded to DisplayDecimalScale places.
                    UpdateDisplayValue(value);
                    // With scale 0 the standard value comes from the rounded whole-number text; at
                    // other scales the raw input keeps its full precision.
                    if (DisplayDecimalScale == 0) value = _displayValue;
                    SetValueToStandardValue(value);
                }
            }
        }

        public int DisplayDecimalScale
        {
            get { return _displayDecimalScale; }
            // The text is regenerated from the standard value only when there is no error, so
            // invalid typed text is left in place.
            set
            {
                _displayDecimalScale = value;
                if (HasError == false)
                    SetStandardValueToValue();
            }
        }

        #endregion

        #region StandardValue 관련 프로퍼티

        /// <summary>
        /// Serialized under the name StandardValue, so the stored number is the standard-unit value
        /// alongside the display text.
        /// </summary>
        [DataMember(Order = 3, Name = "StandardValue")]
        private decimal InnerStandardValue
        {
            get { return _innerStandardValue; }
            set
            {
                _innerStandardValue = value;
                RaisePropertyChanged(() => StandardValue);
            }
        }

        public StandardValue StandardValue
        {
            get { return new StandardValue(InnerStandardValue); }
            set
            {
                // Setting a standard value also rebuilds and rounds the display text in the
                // current unit.
                InnerStandardValue = value.Value;
                SetStandardValueToValue();
            }
        }

        #endregion

        #region 입력 검증 관련 프로퍼티

        public bool HasError
        {
            get { return HasErrors; }
        }

        public object ErrorContent
        {
            // Content of the latest ErrorInfo recorded for DisplayValue; the null-conditional
            // covers GetErrors returning null.
            get { return GetErrors("DisplayValue")?.Cast<ErrorInfo>().LastOrDefault().Content; }
        }


        /// <summary>
        /// StandardValue가 유효한 값인지 검사합니다.
        /// </summary>
        public bool IsValidStandardValue
        {
            // Checks the standard-unit number as invariant text, not the unit-converted display
            // text.
            get { return Validator(InnerStandardValue.ToInvariantString()) == ErrorInfo.Correct; }
        }

        #endregion

        /// <summary>
        ///     단위 객체와 단위 검증기가 외부에서 주입됩니다.
        /// </summary>
        /// <param name="getUnit"></param>
        /// <param name="validator"></param>
        public void Initialize(Func<IUnit> getUnit, Func<string, ErrorInfo> validator)
        {
            GetUnit = getUnit;
            Validator = validator;
        }

        /// <summary>
        /// Change StandardValue, but does not notify.
        /// </summary>
        /// <param name="stdValue"></param>
        public void SetStandardValueNotNotify(StandardValue stdValue)
        {
            // Writes the field directly to skip the StandardValue notification; DisplayValue still
            // raises its own change through UpdateDisplayValue.
            _innerStandardValue = stdValue.Value;
            SetStandardValueToValue();

            Validate();
        }

        /// <summary>
        /// Validates but does not refresh view.
        /// </summary>
        public void Validate()
        {
            // Error counts before and after decide whether HasError changed, so that notification
            // fires only on a transition.
            var tmp = ErrorCount;
            // Anything other than ErrorInfo.Correct from the validator counts as an error on
            // DisplayValue.
            ValidateProperty("DisplayValue", () => Validator(_displayValue), v => v != ErrorInfo.Correct);
            var tmp2 = ErrorCount;
            if (tmp != tmp2) RaisePropertyChanged(nameof(HasError));
            if (HasError) RaisePropertyChanged(nameof(ErrorContent));
        }

        public ErrorInfo ValidationResult(string displayValue)
        {
            return Validator(displayValue);
        }

        public void ClearError()
        {
            // Recording Correct removes the DisplayValue error; HasError is then raised
            // unconditionally.
            ValidateProperty("DisplayValue", () => ErrorInfo.Correct, v => v != ErrorInfo.Correct);
            RaisePropertyChanged(nameof(HasError));
        }

        /// <summary>
        ///     StandardValue를 Value에 대입
        /// </summary>
        public void SetStandardValueToValue(bool round = true)
        {
            var val = InnerStandardValue;
            var unit = GetUnit?.Invoke();
            if (unit != null)
            {
                // Converts to the display unit only when the getter returns a unit; otherwise the
                // standard number is shown as is.
                val = unit.ConvertFromStandardValue(StandardValue);
            }

            UpdateDisplayValue(val.ToInvariantString(), round);
        }

        /// <summary>
        /// 전달한 StandardValue의 단위를 변환한 값을 반환합니다.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="round"></param>
        /// <returns></returns>
        public string ToDisplayValue(StandardValue value, bool round = false)
        {
            // Pure conversion that leaves state untouched; rounding defaults to off, unlike
            // SetStandardValueToValue.
            var unit = GetUnit?.Invoke();
            var val = unit != null ? unit.ConvertFromStandardValue(value) : value.Value;
            if (round)
            {
                return Round(val).ToInvariantString();
            }

            return val.ToInvariantString();
        }

        /// <summary>
        /// Re-normalizes the current text, for example after a scale or unit change, then
        /// revalidates and pushes a valid value back into the standard value.
        /// </summary>
        public void RefreshDisplayValue()
        {
            UpdateDisplayValue(DisplayValue);
            Validate();
            if (HasError == false)
                SetValueToStandardValue(DisplayValue);
        }

        /// <summary>
        ///     Value를 StandardValue에 대입
        /// </summary>

        public void SetValueToStandardValue()
        {
            SetValueToStandardValue(_displayValue);
        }

        /// <summary>
        ///     Value를 StandardValue에 대입
        /// </summary>
        private void SetValueToStandardValue(string value)
        {
            decimal result;
            // Text that fails to parse is silently ignored, leaving the standard value unchanged.
            if (value.TryParseToInvariantDecimal(out result, NumberStyles.Number))
            {
                var unit = GetUnit?.Invoke();
                if (unit != null)
                {
                    // Goes through the StandardValue setter, so the display text is rebuilt from
                    // the converted standard value.
                    StandardValue = unit.ConvertToStandardValue(result);
                }
                else
                    InnerStandardValue = result;
            }
        }

        private void UpdateDisplayValue(string val, bool round = true)
        {
            var chk = val.ParseToInvariantDecimal(NumberStyles.Number);

            if (round)
            {
                // Rounds with RoundType.RoundUp to DisplayDecimalScale places; a scale of 3 keeps
                // three decimals.
                _displayValue = Round(chk).ToInvariantString();
            }
            else
            {
                _displayValue = chk.ToInvariantString();
            }

            RaisePropertyChanged(() => DisplayValue);
        }

        /// <summary>
        ///     사용자가 설정한 범위로 예쁘게 내림
        /// </summary>
        /// <returns></returns>
        private decimal Round(decimal value)
        {
            return value.Round(DecimalExtensions.RoundType.RoundUp, DisplayDecimalScale);
        }

        /// <summary>
        /// Displayvalue를 강제로 비웁니다.
        /// </summary>
        public void ClearDisplayValue()
        {
            // Empties the text without touching the standard value or the error state.
            _displayValue = string.Empty;
            RaisePropertyChanged(() => DisplayValue);
        }

        internal void NotifyDisplayValue()
        {
            RaisePropertyChanged(() => DisplayValue);
        }

        /// <summary>
        /// Two providers match when both their display text and standard value agree; any
        /// non-ValueProvider gives false.
        /// </summary>
        public bool EqualSerializeData(object value)
        {
            var provider = value as ValueProvider;
            var result = provider != null && DisplayValue == provider.DisplayValue &&
                         StandardValue == provider.StandardValue;
            return result;
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
        }
    }
}
