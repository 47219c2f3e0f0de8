/*
 * An attribute that tags a motion item with either a fixed MotionItemType or a MotionItemSubType;
 * each constructor sets one of them and leaves the other None. GetMotionItemType returns the fixed
 * type when one was given, and otherwise maps this sub-type together with the parent's sub-types
 * through MotionItemHelper.ToMotionItemType.
 */
using System;
using System.Collections.Generic;

namespace ModelService.Component.Motion
{
    public sealed class MotionItemPropertyAttribute : Attribute
    {
        #region プロパティ
        private MotionItemType Type { get; }

        public MotionItemSubType SubType { get; }
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MotionItemPropertyAttribute(MotionItemType type)
        {
            this.Type = type;
            this.SubType = MotionItemSubType.None;
        }

        public MotionItemPropertyAttribute(MotionItemSubType subType)
        {
            this.Type = MotionItemType.None;
            this.SubType = subType;
        }

        /// <summary>
        /// MotionItemSubTypeのリストからMotionItemTypeを取得する
        /// </summary>
        public MotionItemType GetMotionItemType(IEnumerable<MotionItemSubType> parentSubTypes)
        {
            if (this.Type != MotionItemType.None)
            {
                return this.Type;
            }
            // The HashSet drops duplicates, so a parent list that already contains this sub-type
            // yields the same set as one that does not.
            var subTypes = new HashSet<MotionItemSubType>(parentSubTypes) { this.SubType };

            var motionItemType = MotionItemHelper.ToMotionItemType(subTypes);
            if (motionItemType != MotionItemType.None)
            {
                return motionItemType;
            }

            return MotionItemType.None;
        }
    }
}
