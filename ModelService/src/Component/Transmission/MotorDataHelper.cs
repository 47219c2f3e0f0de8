/*
 * Reads named condition groups from a MotorData's ConditionList, and for Gear, GearType and
 * ShaftDirection also a single named condition within the group. Each group getter returns null
 * when ConditionList is null, because of the null-conditional call. Each specName overload
 * resolves its group through the matching group getter and then calls GetCondition on that group.
 */
using ModelService.Component.MModel;
using ModelService.Component.MotorDriveSelection;

namespace ModelService.Component.Transmission
{
    /// <summary>
    /// 伝達効ファイルの取り扱いをヘルプする、拡張クラスです。
    /// </summary>
    public static class MotorDataHelper
    {
        /// <summary>
        /// 機構系条件「Gear」を取得します。
        /// </summary>
        /// <param name="self">本オブジェクトです。</param>
        /// <returns>機構系条件「Gear」です。</returns>
        public static ConditionGroup Gear(this MotorData self)
        {
            // The ?. guards only ConditionList: a null self still throws NullReferenceException
            // when ConditionList is read. What comes back for a group absent from the list is
            // decided by GetConditionGroup.
            return self.ConditionList?.GetConditionGroup(ConditionGroup.Gear);
        }

        /// <summary>
        /// 機構系条件「Gear」の指定の仕様項目を取得します。
        /// </summary>
        /// <param name="self">本オブジェクトです。</param>
        /// <param name="specName">仕様項目名です。</param>
        /// <returns>機構系条件「Gear」の指定の仕様項目です。</returns>
        public static Condition Gear(this MotorData self, string specName)
        {
            // This looks up the Gear group through the overload above, then the specName entry in
            // it. The null guard exists only in that overload, not on this GetCondition call.
            return Gear(self).GetCondition(specName);
        }

        /// <summary>
        /// 機構系条件「GearType」を取得します。
        /// </summary>
        /// <param name="self">本オブジェクトです。</param>
        /// <returns>機構系条件「GearType」です。</returns>
        public static ConditionGroup GearType(this MotorData self)
        {
            // This is the same lookup as Gear, keyed by ConditionGroup.GearType, and it returns
            // null when ConditionList is null.
            return self.ConditionList?.GetConditionGroup(ConditionGroup.GearType);
        }

        /// <summary>
        /// 機構系条件「GearType」の指定の仕様項目を取得します。
        /// </summary>
        /// <param name="self">本オブジェクトです。</param>
        /// <param name="specName">仕様項目名です。</param>
        /// <returns>機構系条件「GearType」の指定の仕様項目です。</returns>
        public static Condition GearType(this MotorData self, string specName)
        {
            // It resolves the group first and then the named condition, as the Gear overload does.
            return GearType(self).GetCondition(specName);
        }

        /// <summary>
        /// 機構系条件「ShaftDirection」を取得します。
        /// </summary>
        /// <param name="self">本オブジェクトです。</param>
        /// <returns>機構系条件「ShaftDirection」です。</returns>
        public static ConditionGroup ShaftDirection(this MotorData self)
        {
            // This is keyed by ConditionGroup.ShaftDirection and returns null in the same way when
            // ConditionList is missing.
            return self.ConditionList?.GetConditionGroup(ConditionGroup.ShaftDirection);
        }

        /// <summary>
        /// 機構系条件「ShaftDirection」の指定の仕様項目を取得します。
        /// </summary>
        /// <param name="self">本オブジェクトです。</param>
        /// <param name="specName">仕様項目名です。</param>
        /// <returns>機構系条件「ShaftDirection」の指定の仕様項目です。</returns>
        public static Condition ShaftDirection(this MotorData self, string specName)
        {
            // It resolves the ShaftDirection group, then specName within it.
            return ShaftDirection(self).GetCondition(specName);
        }

        /// <summary>
        /// 機構系条件「GearRatio」を取得します。
        /// </summary>
        /// <param name="self">本オブジェクトです。</param>
        /// <returns>機構系条件「GearRatio」です。</returns>
        public static ConditionGroup GearRatio(this MotorData self)
        {
            // Unlike the other three groups, GearRatio has no specName overload here. The group is
            // returned as is, or null when ConditionList is null.
            return self.ConditionList?.GetConditionGroup(ConditionGroup.GearRatio);
        }

    }
}
