using ModelService.Component.Unit;

namespace ModelService.Component.Motion
{
    /// <summary>
    /// 初期セクションの取得
    /// </summary>
    public delegate SectionAbs InitSectionGetter(SectionType sectionType, UnitUtility.UnitType speedUnitType, UnitUtility.UnitType massUnitType, UnitUtility.UnitType trustUnitType);
}
