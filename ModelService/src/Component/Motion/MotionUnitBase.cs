/*
 * Shared base for the motion speed units. It keeps an optional distance per revolution and an
 * optional pole count, and raises RequestConvert when either one changes, unless
 * IsStopRequestConvert suppresses it. Derived units build their StandardFactor from these two
 * values and use the shared unit texts declared here.
 */
using System;
using System.ComponentModel;
using GalaSoft.MvvmLight.Command;
using ModelService;
using ModelService.Component.Unit;
using SyneRia.Core;
using System.Runtime.Serialization;

namespace ModelService.Component.Motion
{
     [DataContract(Namespace = "")]
    public abstract class MotionUnitBase : ExtendUnitBaseAbs, IUnitRequestConvert, IUnit
    {
        /// <summary>
        /// These fields carry no DataMember, so they are not serialized; OnDeserialized resets them
        /// to None.
        /// </summary>
        private Option<decimal> _distancePerRevolution;
        private Option<int> _pole;

        public abstract String CaptionDetail { get; }

        public event EventHandler<RequestConvertEventArgs> RequestConvert;
        public bool IsStopRequestConvert { get; set; }

        public Option<decimal> DistancePerRevolution 
        {
            get { return _distancePerRevolution; }
            set
            {
                // Only a real change does anything; a new DistancePerRevolution value raises
                // RequestConvert only when it has a value, while Pole below raises it even when
                // cleared to None.
                if (!this._distancePerRevolution.Equals(value, (s, o) => s == o))
                {
                    this._distancePerRevolution = value;

                    if(this._distancePerRevolution.HasValue && !this.IsStopRequestConvert)
                    {
                        RequestConvert?.Invoke(this, new RequestConvertEventArgs(this, "DistancePerRevolution"));
                    }
                }
            }
        }

        public Option<int> Pole
        {
            get { return _pole; }
            set
            {
                if (!this._pole.Equals(value, (s, o) => s== o))
                {
                    this._pole = value;

                    if(!this.IsStopRequestConvert)
                    {
                        RequestConvert?.Invoke(this, new RequestConvertEventArgs(this, "Pole"));
                    }
                }
            }
        }
        
     

        #region シリアライズ関連

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // Conversion requests are enabled again after loading, and both inputs start as None,
            // so StandardFactor uses the base value until they are set.
            IsStopRequestConvert = false;
            this._distancePerRevolution = Option<decimal>.None;
            this._pole = Option<int>.None;
        }

        #endregion
        #region IUnit インターフェース

        public UnitConvertDirection ConvertDirection { get; set; } = UnitConvertDirection.StandardValueToValue;

        #endregion

        public static readonly string UnitTextHz = "Hz";
        public static readonly string UnitTextRPerMin = "r/min";

        public static readonly string UnitCategoryTextHz = "OperatingFrequency";
        public static readonly string UnitCategoryTextRPerMin = "MotorEnd";
    }
}
