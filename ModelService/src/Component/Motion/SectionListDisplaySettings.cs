/*
 * Keeps the section-list visibility settings as a dictionary from motion category to
 * SectionListDisplaySetting, together with a flag for showing only inputtable items, and merges
 * their changes into one SettingChanged event. Child settings are wired to
 * OnChangedCategorySetting only in OnDeserialized, so forwarding of per-category changes depends
 * on the instance having been deserialized. Reset copies values from
 * ApplicationInfo.InitialSectionListDisplaySettings with notifications suppressed, so the
 * per-category events it triggers are swallowed and a single event with isReset true follows.
 */
using BrareTraService.MMvvmLight;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ModelService.Component.Motion
{
    /// <summary>
    /// 表示条件一覧 表示設定を保有するクラス 
    /// </summary>
    [DataContract(Namespace = "")]
    public class SectionListDisplaySettings : SerializableObservableObject
    {

        #region event
        public event EventHandler<SettingChangedEventArgs> SettingChanged;
        #endregion

        #region property

        public IEnumerable<SectionListDisplaySetting> DisplaySettings => _sectionListDisplaySettings.Values;

        #endregion

        #region DataMember
        [DataMember(Order = 1, Name = "DisplaySettings")]
        private IDictionary<MotionCategoryType, SectionListDisplaySetting> _sectionListDisplaySettings = new Dictionary<MotionCategoryType, SectionListDisplaySetting>();
        [DataMember(Order = 2, Name = "DisplayOnlyInputtableItems")]
        public bool DisplayOnlyInputtableItems
        {
            get { return _displayOnlyInputtableItems; }
            set { Set(ref _displayOnlyInputtableItems, value, nameof(DisplayOnlyInputtableItems)); NotifiyChangedEvent(); }
        }
        private bool _displayOnlyInputtableItems = false;
        #endregion

        #region behavior
        public bool GetVisiblity(MotionItemType itemType)
        {
            // The item type is mapped to its category first; the dictionary indexer throws
            // KeyNotFoundException when that category has no entry.
            return _sectionListDisplaySettings[MotionItemHelper.GetCategoryType(itemType)].IsVisible;
        }
        public void Reset()
        {
            StopNotifiyAndInvoke(ResetAction);
            // This is raised after the suppression scope ends, so listeners see one reset event
            // instead of one per changed value.
            NotifiyChangedEvent(isReset: true);
        }

        private void ResetAction()
        {
            var settings = ApplicationInfo.InitialSectionListDisplaySettings;
            DisplayOnlyInputtableItems = settings.DisplayOnlyInputtableItems;
            foreach (var eachSetting in settings.DisplaySettings)
            {
                // Only categories present in the initial settings are updated, and each of them
                // must already exist in this dictionary or the indexer throws.
                this._sectionListDisplaySettings[eachSetting.CategoryType].IsVisible = eachSetting.IsVisible;
            }
        }
        #endregion

        #region private
        private bool isStoppingNotification = false;

        private void NotifiyChangedEvent(bool isReset = false)
        {
            if (isStoppingNotification)
            {
                return;
            }

            this.SettingChanged?.Invoke(this, new SettingChangedEventArgs(isReset));
        }
        private void OnChangedCategorySetting(object sender, SettingChangedEventArgs e)
        {
            NotifiyChangedEvent();
        }

        private void StopNotifiyAndInvoke(Action action)
        {
            try
            {
                // The finally block clears the flag even if the action throws, so later changes
                // are not dropped.
                isStoppingNotification = true;
                action();
            }
            finally
            {
                isStoppingNotification = false;
            }
        }


        #endregion

        #region Deserialize
        [OnDeserialized]
        void OnDeserialized(StreamingContext context)
        {
            this.isStoppingNotification = false;
            foreach (var categorySettings in this._sectionListDisplaySettings.Values)
            {
                categorySettings.SettingChanged += this.OnChangedCategorySetting;
            }
        }
        #endregion 
    }
}
