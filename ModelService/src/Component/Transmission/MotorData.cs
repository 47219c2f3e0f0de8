using System.Linq;
using System.Runtime.Serialization;
using SyneRia.Core;
using SyneRia.Extensions;
using ModelService.Component.Project;
using ModelService.Component.MotorDriveSelection;

namespace ModelService.Component.Transmission
{
    [DataContract(Namespace = "")]
    public class MotorData : TransmissionDataAbs
    {
        /// <summary>
        /// 사용자가 필요한 드라이브 타입을 선택할 수 있음.
        /// </summary>
        private TargetDriveType _targetDriveType;

        /// <summary>
        /// 구동Part 평가 전용
        /// </summary>
        private ConditionGroupList _conditionList;

        /// <summary>
        /// 사용하지 않음
        /// </summary>
        private MotorData() { }

        /// <summary>
        /// 생성자를 호출하지 마십시오. Create를 이용하세요.
        /// </summary>
        /// <returns></returns>
        public static MotorData Create()
        {
            // Instances come from ApplicationInfo under the "Motor" key. The private constructor
            // keeps callers on this path.
            return ApplicationInfo.GetTransmisssionData<MotorData>("Motor");
        }

        /// <summary>
        /// 필요한 파라미터를 초기화함.
        /// </summary>
        /// <param name="shraredSetting"></param>
        public void Initialize(TargetDriveType shraredSetting)
        {
            TargetDriveType = shraredSetting;
        }

        /// <summary>
        /// 구동Part를 평가 하기 위해서 필수로 지정해야함.
        /// </summary>
        /// <param name="conditionList"></param>
        public void SetConditions(ConditionGroupList conditionList)
        {
            // Must be called before evaluation. Until then the group properties return null,
            // SelectedGearRatio is 1 and the display text is "-".
            ConditionList = conditionList;
        }

        /// <summary>
        /// 호환성 확인 시 사용하는 속성
        /// </summary>
        public override AppVersion CompatibleVersion => TransmissionType.GetAttribute<CompatibiltyAttribute>().Version;

        /// <summary>
        /// 사용하지 않음.
        /// </summary>
        public override ElementLight Inertia => new ElementLight(new StandardValue(0));

        /// <summary>
        /// 사용하지 않음
        /// </summary>
        public override ElementLight Ratio => new ElementLight(new StandardValue(1));

        /// <summary>
        /// 사용하지 않음
        /// </summary>
        public override ElementLight Efficiency => new ElementLight(new StandardValue(1));

        /// <summary>
        /// 사용하지 않음
        /// </summary>
        public override ElementLight LossTorque => new ElementLight(new StandardValue(0));
        
        /// <summary>
        /// 사용자가 필요한 드라이브 타입을 선택할 수 있음.
        /// </summary>
        public TargetDriveType TargetDriveType
        {
            get => _targetDriveType;
            // Unlike ConditionList, this setter raises no change notification.
            private set { _targetDriveType = value; }
        }

        /// <summary>
        /// 구동Part 평가 전용
        /// </summary>
        public ConditionGroupList ConditionList
        {
            get => _conditionList;
            private set { Set(ref _conditionList, value); }
        }

        /// <summary>
        /// 구동Part 평가 전용 : GearCondition
        /// </summary>
        public ConditionGroup GearConditionGroup => ConditionList?.GearCondition;

        /// <summary>
        /// 구동Part 평가 전용 : GearTypeCondition
        /// </summary>
        public ConditionGroup GearTypeConditionGroup => ConditionList?.GearTypeCondition ;

        /// <summary>
        /// 구동Part 평가 전용 : GearRatioCondition
        /// </summary>
        public ConditionGroup GearRatioConditionGroup => ConditionList?.GearRatioCondition;

        /// <summary>
        /// 구동Part 평가 전용 : GearRatioByPartnerVendorCondition
        /// </summary>
        public ConditionGroup GearRatioByPartnerVendorCoditionGroup => ConditionList?.GearRatioByPartnerVendorCondition;

        /// <summary>
        /// 구동Part 평가 전용 : 현재 선택된 GearCondition(기어비 평가시 필요함)
        /// </summary>
        public string SelectedGear => GearConditionGroup?.First(condition => condition.Value).Name;

        /// <summary>
        /// 구동Part 평가 전용 : 미쓰비시 기어를 사용하는가?
        /// </summary>
        public bool IsUseMelvirixGear => SelectedGear == "MelvirixReducer";

        /// <summary>
        /// 구동Part 평가 전용 : 선택된 기어비
        /// </summary>
        public decimal SelectedGearRatio
        {
            get
            {
                // Reading SelectedGear needs at least one condition with Value true in a non-null
                // gear group, since First throws otherwise. The reducer check runs before the
                // partner-vendor check. The ratio falls back to 1 when the group is null or the
                // selected spec name does not parse.
                if (IsUseMelvirixGear)
                {
                    return GearRatioConditionGroup?
                        .TryGetSelectedSpecName()
                        .ParseFraction()
                        .GetOr(() => 1M) ?? 1M;
                }

                // Only the partner-vendor gear box reads its own ratio group. Every other gear
                // yields 1.
                if (SelectedGear == Condition.GearBoxByPartnerVendor)
                {
                    return GearRatioByPartnerVendorCoditionGroup?
                        .TryGetSelectedSpecName()
                        .ParseFraction()
                        .GetOr(() => 1M) ?? 1M;
                }

                return 1;
            }
        }

        /// <summary>
        /// UI에 바인딩 하기 위한 기어비
        /// </summary>
        public string SelectedFractionalGearRatio
        {
            get
            {
                var fractionalGearRatio = GetCurrentSpecName();

                // Empty covers gears without a ratio group, a null group and no selected spec.
                return string.IsNullOrEmpty(fractionalGearRatio) ? "-" : fractionalGearRatio;
            }
        }

        /// <summary>
        /// GearTypeCondition Condition 객체를 가져오기 위함.
        /// </summary>
        /// <param name="specName"></param>
        /// <returns></returns>
        public Condition GetGearTypeCondition(string specName)
        {
            // Not null-guarded like the other accessors, so SetConditions must come first.
            return GearTypeConditionGroup.GetCondition(specName);
        }

        public override bool EqualSerializeData(object value)
        {
            // Only the type is checked, so any two MotorData instances compare equal whatever
            // their settings.
            return value is MotorData;
        }

        /// <summary>
        /// Keeps the same branch order as SelectedGearRatio, so the shown text and the numeric
        /// ratio come from the same group.
        /// </summary>
        private string GetCurrentSpecName()
        {
            if (IsUseMelvirixGear)
            {
                return GearRatioConditionGroup?.TryGetSelectedSpecName();
            }
            if (SelectedGear == Condition.GearBoxByPartnerVendor)
            {
                return GearRatioByPartnerVendorCoditionGroup?.TryGetSelectedSpecName();
            }

            return string.Empty;
        }
    }
}
