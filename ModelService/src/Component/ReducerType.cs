/*
 * Holds two enums: reducer types, including gear heads and inverter geared-motor variants, and the
 * names of reducer kinds.
 */
namespace ModelService.Component
{
    public enum ReducerType
    {
        None,
        GearedMotor,
        G0,
        G1,
        G5,
        G7,
        PartnerGearBox,
        // Reducers of the inverter geared motors
        Standard_Type_Standard,
        Wide_Type_Standard,
        Non_GIM_Standard,
        Standard_Type_Depth_Standard,
        Wide_Type_Depth_Standard,
        Standard_Type_Depth_Reverse,
        Wide_Type_Depth_Reverse,
        Standard_Type_High_Accuracy,
    }

    /// <summary>
    /// ReducerTypeName is a separate list. It shares only the None and PartnerGearBox names with
    /// ReducerType, and the numbers differ: PartnerGearBox is 6 in ReducerType but 4 here.
    /// </summary>
    public enum ReducerTypeName
    {
        None,
        GenIndMach,
        PrecisionWFlange,
        PrecisionWShaft,
        PartnerGearBox
    }
}
