/*
 * Condition group for a combo box that also accepts typed text, holding the typed or chosen string
 * in Combo next to the conditions kept by ConditionGroup. The constructor passes the category
 * twice and a fixed false into the base, in the slot that the other groups fill with isShareAxis.
 * UpdateValue copies Combo before the base copies the rest, and EqualSerializeData adds Combo to
 * the base comparison, so Combo takes part in both copying and equality.
 */
using BrareTraService.MMvvmLight;
using SyneRia;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace ModelService.Component.MotorDriveSelection
{
  /// <summary>
  /// ヒントによるコンボボックス形式の選択ハードコンディショングループクラス
  /// テキスト入力とコンボボックス共存のため必要な固有情報を持つ
  /// 
  /// 【補足】
  /// 継承先の型での文字列入力可コンボ
  /// HintComboBoxGroup
  /// 文字列入力可コンボ + 指定の文字以外を入力した場合に確認メッセージを出すコンボ
  /// HintConfirmationComboBoxGroup
  /// int入力かつ、最大値最小値の設定が可能
  /// IntHintComboBoxGroup
  /// </summary>
  [DataContract (Namespace = "")]
  public class HintComboBoxGroup : ConditionGroup
  {
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="controlName">UI部品の名前</param>
    /// <param name="isOptionSetting">条件設定画面の「標準」か「オプション」の表示位置切り替え判定</param>
    /// <param name="hintDescription">ヒント情報</param>
    /// <param name="isEnabled">有効かどうか</param>
    public HintComboBoxGroup(ControlType controlName,
      GroupNameInfos groupNameInfos,
      string category, 
      bool isOptionSetting,
      string hintDescription,
      ObservableCollection<Condition> condition,
      IEnumerable<ConditionGroup> optionSettings,
      bool isEnabled = true)
      : base(
        controlName,
        groupNameInfos,
        category, 
        category,
        isOptionSetting,
        hintDescription,
        condition,
        optionSettings,
        false,
        isEnabled)
    { }

    /// <summary>
    /// Backing field for Combo, serialized through the property's DataMember.
    /// </summary>
    private string _combo;
    [DataMember(Order = 1)]
    public string Combo
    {
      get { return _combo; }
      set
      {
        Set(ref _combo, value);
        RaisePropertyChanged(Combo);
      }
    }

    #region ComparableGroup メンバー

    /// <summary>
    /// The other group must be a HintComboBoxGroup, because the result of the as cast is read
    /// without a null check.
    /// </summary>
    public override void UpdateValue(ConditionGroup other)
    {
      var group = other as HintComboBoxGroup;
      Combo = group.Combo;
      base.UpdateValue(group);
    }

    /// <summary>
    /// Equal only when the base data match and both Combo strings are equal by ordinal string
    /// comparison.
    /// </summary>
    public override bool EqualSerializeData(object value)
    {
      var g = value as HintComboBoxGroup;
      return base.EqualSerializeData(g) && Combo == g.Combo;
    }

    #endregion
  }
}
