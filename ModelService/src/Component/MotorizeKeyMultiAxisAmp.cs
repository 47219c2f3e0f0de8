/*
 * Key for a multi-axis amplifier built from several servo keys. Its model name is a display name
 * formed from those keys. Output, unknown-model state and regenerative data all come from the one
 * servo key chosen by GetMaxOutputMotorizeKey. Each servo key is rebuilt with the same
 * regenerative option names. AddRegenerativeOption returns a new key and leaves the existing one
 * as it is.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using SyneRia.Core;
using SyneRia.Extensions;
using SyneRia.Extensions.Object;
using ModelService.Calculation;
using ModelService.Component.MModel;
using ModelService.Component.Result;

namespace ModelService.Component
{
    [DataContract(Namespace = "")]
    public class MotorizeKeyMultiAxisAmp : MotorizeGroupKeyAbs
    {
        public MotorizeKeyMultiAxisAmp(IEnumerable<MotorizeKeyServo> infos, params string[] regenerativeOptionNames) :
            base(MotorizeKeyHelper.GetMultiAxisAmpDisplayName(infos))
        {
            // Select is deferred, so this property is a query over infos. Each enumeration builds
            // fresh MotorizeKeyServo copies with the given regenerative option names.
            MotorizeKeys = infos.Select(
                info => new MotorizeKeyServo(
                    (MotorInfoAbs) (object) info.MotorInfo,
                    (AmpInfo) (object) info.DriveInfo,
                    (MotorSeriesAbs) (object) info.MotorSeries,
                    (MotorSeriesCollection) (object) info.MotorProduct,
                    info.DriveSeries,
                    info.ReducerKey,
                    info.ValidAmpType,
                    info.UseBrake,
                    info.MotorCapacityUnit,
                    info.DriveCapacityUnit,
                    info.IsMultiAxisAmp,
                    info.ConnectableMotorCount,
                    info.UseOilSeal,
                    info.IsConnectedToBoostTypeSimpleconveter,
                    regenerativeOptionNames
                ));
        }


        [DataMember(Order = 2)]
        public IEnumerable<MotorizeKeyServo> MotorizeKeys { get; private set; }

        /// <summary>
        /// Chosen again on every access, so its instance is not kept between calls.
        /// </summary>
        public MotorizeKeyServo TargetAmpKey => MotorizeKeys.GetMaxOutputMotorizeKey();

        public Option<IEnumerable<decimal>> ReverseEfficiencies =>
            MotorizeKeys.Select(key => key.GetReverseMotorEfficiency()).AsOption();

        public override decimal RatedOutput => MotorizeKeys.GetMaxOutputMotorizeKey().MotorInfo.Output;

        public override bool HasUnknownModel => TargetAmpKey.HasUnknownModel;

        /// <summary>
        /// True when the target key has no regenerative name. Otherwise its drive's SupportOptions
        /// must hold an option with exactly that name. For example, the name "R1" passes only if
        /// some supported option is named "R1".
        /// </summary>
        public bool CanCalculate =>
            TargetAmpKey.RegenerativeName.IsNullOrEmpty() ||
            ((object) TargetAmpKey.DriveInfo).Cast<AmpInfo>().SupportOptions.Any(
                r => r.Name == TargetAmpKey.RegenerativeName);

        public string SelectedRegenerativeName => TargetAmpKey.RegenerativeName;

        /// <summary>
        /// Ok only when every key matches the target's DriveTypeName and has the same ModelSymbols
        /// in the same order. Any mismatch gives Warning. A single key always gives Ok.
        /// </summary>
        public Result.Result GetResultSameDriveModelName()
        {
            var target = TargetAmpKey;
            var supportSymbol = TargetAmpKey.ValidAmpType.ModelSymbols;
            if (
                MotorizeKeys.All(
                    key => key.DriveTypeName == target.DriveTypeName && key.ValidAmpType.ModelSymbols.SequenceEqual(supportSymbol)))
                return Result.Result.Ok;
            return Result.Result.Warning;
        }

        /// <summary>
        /// The current servo keys are copied again, carrying only the given option name.
        /// </summary>
        public MotorizeKeyMultiAxisAmp AddRegenerativeOption(string regenerativeOptionName)
        {
            return new MotorizeKeyMultiAxisAmp(MotorizeKeys, regenerativeOptionName);
        }

        /// <summary>
        /// Two keys match when their display names and their target keys' regenerative names are
        /// equal.
        /// </summary>
        public override bool EqualSerializeData(object value)
        {
            var m = value as MotorizeKeyMultiAxisAmp;
            return (object) m != null &&
                   base.EqualSerializeData(value) &&
                   TargetAmpKey.RegenerativeName == m.TargetAmpKey.RegenerativeName;
        }
    }
}
