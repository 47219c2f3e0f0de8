/*
 * A tree-node view model for choosing output targets from a multi-axis structure. Each node wraps
 * an MAxisAbs and tracks an enabled and a checked state. Check changes travel down through
 * OnPropertyChanged to UpdateChildStatus. They travel up through the PropertyChanged subscription
 * that AddChild places on each child, which leads to UpdateParentStatus. The
 * IsNotifyPropertyChanged flag stops each direction from starting the other. UpdateIsEnabled
 * recomputes enabled states bottom-up for an OutputTarget. Checked nodes then supply a
 * GroupComposition tree through Convert and command interface names through CmdInterfaceList.
 */
using BrareTra;
using ModelService.Calculation;
using ModelService.Component.Project;
using ModelService.Component.Result;
using ModelService.Component.Tools.SelectionTool;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Views.MainFrame.ViewModel;
using Views.Project;
using SelectionToolHelper = ModelService.Component.Tools.SelectionTool.SelectionToolHelper;

namespace Views.Tools.ViewModel
{
   public class TargetSelectorSource : INotifyPropertyChanged
   {
      public event PropertyChangedEventHandler PropertyChanged;
      /// <summary>
      /// Both values are read from the result item once, at construction, and are never refreshed.
      /// </summary>
      private readonly bool _isMultiAmp;
      private readonly IEnumerable<string> _cmdInterfaceList;
      /// <summary>
      /// While false, a change to IsChecked neither pushes the value down to the children nor is
      /// handled by the parent's child listener.
      /// </summary>
      private bool IsNotifyPropertyChanged = true;
      private bool _isCheked;
      private bool _isEnabled;
      private TargetSelectorSource _parent;

      public TargetSelectorSource(MAxisAbs source, ResultItemAbs resultItem)
      {
         // Nodes of type None start checked. All other nodes start unchecked.
         _isCheked = source.SystemType == MultiAxisType.None;
         // This is only the starting value. UpdateIsEnabled later replaces it based on the output
         // target and the tree.
         _isEnabled = source.IsComplete;
         IsExpanded = source.HasChildren;
         Source = source;
         _isMultiAmp = SelectionToolHelper.IsMultiAmp(resultItem);
         _cmdInterfaceList = SelectionToolHelper.GetCommandInterfaceList(resultItem);
         Children = new ObservableCollection<TargetSelectorSource>();
         MotorKind = SelectionToolHelper.GetMotorkind(resultItem);
         IsCompleted = source.IsComplete;
      }

      #region Properties

      public bool IsEnabled
      {
         get => _isEnabled;
         private set
         {
            _isEnabled = value;
            OnPropertyChanged("IsEnabled");
         }
      }

      public bool IsChecked
      {
         get
         {
            // A disabled node reports false but keeps _isCheked, so its stored value comes back if
            // it is enabled again.
            if (IsEnabled)
            {
               // The top None node ignores its stored value and is checked only while every child
               // is checked. This keeps it from being unchecked on its own.
               if (Parent == null && Source.SystemType == MultiAxisType.None)
               {
                  // Treeビューの一番上のアイテムはチェックを外せないようにする
                  return Children.All(child => child.IsChecked);
               }
               return _isCheked;
            }
            else
            {
               return false;
            }
         }
         set
         {
            // The setter notifies even when the value is unchanged, and that notification can
            // cascade to the children.
            _isCheked = value;
            OnPropertyChanged("IsChecked");
         }
      }
      public bool IsExpanded { get; }
      public MAxisAbs Source { get; }
      /// <summary>
      /// An unchecked node yields nothing. A checked node yields its own list, and when it is not
      /// multi-amp and has children it also adds each child's list. Unchecked children add nothing.
      /// Example: a checked group with lists {A}, a checked child {B} and an unchecked child {C}
      /// yields A, B.
      /// </summary>
      public IEnumerable<string> CmdInterfaceList => 
         IsChecked ?
         !_isMultiAmp && Children.Any() ?
         _cmdInterfaceList.Concat(Children.SelectMany(child => child.CmdInterfaceList)) :
         _cmdInterfaceList :
         Enumerable.Empty<string>();
      public string Name => Source.Name;
     
      public TargetSelectorSource Parent
      {
         get => _parent;
         private set
         {
            _parent = value;
            OnPropertyChanged("Parent");
         }
      }
      public ObservableCollection<TargetSelectorSource> Children { get; }
      public MotorKind MotorKind { get; }
      public bool IsValidMotorKind => MotorKind != MotorKind.None;
      public bool IsSelectedPartnerGearBox => Source.IsSelectedPartnerGearBox;

      private bool IsCompleted { get; }
      #endregion
      #region Methods

      /// <summary>
      /// Parent is set and the subscription made before the child is added. The final step then
      /// recomputes this node's check from all its children and climbs toward the root.
      /// </summary>
      public void AddChild(TargetSelectorSource child)
      {
         child.Parent = this;
         child.PropertyChanged += OnChildPropertyChanged;
         Children.Add(child);

         UpdateParentStatus();
      }

      /// <summary>
      /// Only checked children are included, recursively. The node itself is always included,
      /// whatever its own check state.
      /// </summary>
      public GroupComposition Convert() =>
         new(Name, Children.Where(child => child.IsChecked).Select(child => child.Convert()));

      public void UpdateIsEnabled(OutputTarget outputTarget)
      {
         // Children are updated first, so the Any and All tests below see their new enabled
         // states.
         foreach (var child in Children)
         {
            child.UpdateIsEnabled(outputTarget);
         }

         if (Source is MAxis)
         {
            if (Source.SystemType == MultiAxisType.None)
            {
               IsEnabled = IsCompleted;
            }
            else
            {
               // A non-None axis also needs a motor kind that fits the target and a complete root,
               // found by walking up from the parent.
               IsEnabled = IsCompleted && CanOutputAxis(outputTarget) && GetIsCompleted(Parent);
            }
         }
         else
         {
            // マルチアンプとサーボアンプが1個のみのサーボアンプ軸であれば、配下に軸があるか否かで有効を判定
            if (Source.SystemType == MultiAxisType.None || Source.SystemType == MultiAxisType.MultiAxisServoAmp)
            {
               // At least one enabled child is needed, so a group with no children is disabled.
               IsEnabled = Children.Any(child => child.IsEnabled);
            }
            else
            {
               // All over no children is true, so a complete group with no children is enabled.
               IsEnabled = IsCompleted && Children.All(child => child.IsEnabled);
            }
         }
      }

      /// <summary>
      /// A Servo target accepts only Servo motors. Any other target accepts Inverter or
      /// SensorLessServo motors.
      /// </summary>
      private bool CanOutputAxis(OutputTarget outputTarget)
      {
         if (outputTarget == OutputTarget.Servo)
         {
            return MotorKind == MotorKind.Servo;
         }
         else
         {
            return MotorKind == MotorKind.Inverter || MotorKind == MotorKind.SensorLessServo;
         }
      }

      /// <summary>
      /// This walks up to the root. A MultiAxisServoAmp root counts as complete. Any other root
      /// uses its own IsCompleted.
      /// </summary>
      private static bool GetIsCompleted(TargetSelectorSource parent)
      {
         if (parent.Parent == null)
         {
            if (parent.Source.SystemType == MultiAxisType.MultiAxisServoAmp)
            {
               return true;
            }
            else
            {
               return parent.IsCompleted;
            }
         }
         else
         {
            return GetIsCompleted(parent.Parent);
         }
      }

      /// <summary>
      /// A None node stops the cascade, so neither it nor anything below it changes.
      /// </summary>
      public void UpdateIsChecked(bool isChecked)
      {
         if (Source.SystemType != MultiAxisType.None)
         {
            // This setter can also push the node's effective value down through UpdateChildStatus,
            // before the explicit recursion below reaches the same children.
            IsChecked = isChecked;
            foreach (var child in Children)
            {
               child.UpdateIsChecked(isChecked);
            }
         }
      }

      #endregion

      #region PrivateMethods

      /// <summary>
      /// Each child is set to this node's effective IsChecked, which is false while this node is
      /// disabled. The child's flag is off during the set, so neither the child nor this node's
      /// listener cascades again, and the recursion is done here instead.
      /// </summary>
      private void UpdateChildStatus()
      {
         foreach (var child in Children)
         {
            child.IsNotifyPropertyChanged = false;
            child.IsChecked = IsChecked;
            child.UpdateChildStatus();
            child.IsNotifyPropertyChanged = true;
         }
      }

      /// <summary>
      /// The result is true only when there is at least one child and every enabled child is
      /// checked. Disabled children are ignored. If every child is disabled, the result is true,
      /// because All over an empty set is true.
      /// </summary>
      private void UpdateParentStatus()
      {
         // 親チェックボックスのイベントでの子チェックボックスの処理を行わせないようにする
         IsNotifyPropertyChanged = false;

         IsChecked =
            Children.Any() &&
            Children.Where(child => child.IsEnabled).All(child => child.IsChecked);

         // Each ancestor recomputes its own check in turn, up to the root.
         if (Parent != null)
            Parent.UpdateParentStatus();

         IsNotifyPropertyChanged = true;
      }

      private void OnChildPropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         // Children whose flag is off, because they are being set from above, are ignored, so a
         // downward cascade does not bounce back up.
         if (sender is TargetSelectorSource child && Children.Contains(child) && child.IsNotifyPropertyChanged)
         {
            if (e.PropertyName == nameof(IsChecked))
               UpdateParentStatus();
         }
      }

      private void OnPropertyChanged(string name)
      {
         // With no subscribers this returns before UpdateChildStatus runs. A node therefore pushes
         // its check to its children only while something is listening to it.
         if (PropertyChanged == null)
         {
            return;
         }

         if (name == nameof(IsChecked) && IsNotifyPropertyChanged)
         {
            UpdateChildStatus();
         }

         PropertyChanged(this, new PropertyChangedEventArgs(name));
      }

      #endregion
   }
}
