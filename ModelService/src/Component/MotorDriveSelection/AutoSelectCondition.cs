/*
 * Declares a data-contract Condition subtype whose constructor passes the spec, name and boolean
 * value straight to the base class.
 */
using System.Runtime.Serialization;

namespace ModelService.Component.MotorDriveSelection {
   /// <summary>
   /// 形式による絞り込み条件を表すオブジェクト(フィルタリング結果には存在しない)
   /// </summary>
   [DataContract(Namespace = "")]
   public class AutoSelectCondition : Condition {
      public AutoSelectCondition(Specification spec, string name, bool value) : base(spec, name, value) {
      }
   }
}
