/*
 * Base class for import settings. It builds 1-based column numbers from the headers and routes
 * every ImportSettingChanged to the callback passed in. It also supplies handlers that subclasses
 * attach to value and unit providers, so edits raise that event and a HasError notification.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using SyneRia.Extensions;
using ModelService.Component.Unit;

namespace ModelService.Component.Motion.Import
{
    public abstract class ImportSettingAbs
    {
        /// <summary>
        /// Default text for new value elements, made from 1m by ToInvariantString.
        /// </summary>
        protected static readonly string DefaultValue = 1m.ToInvariantString();

        protected ImportSettingAbs(IEnumerable<string> columnHeaders, Action<ImportSettingChangeEventArgs> settingChangedAction)
        {
            // Column numbers are 1-based: three headers give 1, 2, 3.
            ColumnsNo = Enumerable.Range(1, columnHeaders.Count()).Select(i => i);

            // Each raise of ImportSettingChanged calls settingChangedAction with the event args.
            ImportSettingChanged += (s, e) => settingChangedAction(e);
        }

        /// <summary>
        /// グラフ作成に使用する列の番号を取得
        /// </summary>
        public IEnumerable<int> ColumnsNo { get; protected set; }

        /// <summary>
        /// <see cref="Element"/> における<see cref="ValueProvider"/>の値変更イベントハンドラ
        /// </summary>
        protected void ElementValueChanged(object sender, PropertyChangedEventArgs e)
        {
            var source = (ValueProvider) sender;

            // Invalid input still refreshes HasError but raises no import change; only a valid
            // StandardValue change does.
            if (!source.HasError && e.PropertyName == nameof(ValueProvider.StandardValue))
            {
                OnImportSettingChanged();
            }

            OnPropertyChanged(nameof(HasError));
        }

        /// <summary>
        /// <see cref="Element"/> における<see cref="UnitTypeProvider"/>値変更イベントハンドラ
        /// </summary>
        protected void ElementUnitChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of the selected unit counts as an import change, though HasError is
            // refreshed either way.
            if (e.PropertyName == nameof(UnitTypeProvider.SelectedUnit))
            {
                OnImportSettingChanged();
            }

            OnPropertyChanged(nameof(HasError));
        }

        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new(name));
        }

        protected void OnImportSettingChanged()
        {
            ImportSettingChanged?.Invoke(this, new(this));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler<ImportSettingChangeEventArgs> ImportSettingChanged;

        /// <summary>
        /// エラーがあるかどうか
        /// </summary>
        public abstract bool HasError { get; }
    }
}
