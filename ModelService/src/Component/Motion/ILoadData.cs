using System;
using System.Collections.Generic;
using System.ComponentModel;
using GalaSoft.MvvmLight;
using SyneRia;
using SyneRia.Core;
using ModelService.Calculation.Motion;
using ModelService.Component.Mechanism;
using ModelService.Component.Unit;

namespace ModelService.Component.Motion
{
    /// <summary>
    /// LoadData間のやりとりを統一化したい
    /// MVVMで使用する
    /// 負荷データを使用する上では必要
    /// </summary>
    public interface ILoadData : ISerializeDataEquatable
    {
        // [1.038O]
        event EventHandler LoadDataChanged;

        /// <summary>
        /// .netathで追加
        /// cpプロパティの初期設定(セクションタイムのデフォルト値作成に必要）
        /// </summary>
        void Initialize(SpecificationType type, Func<StandardValue> sectionTime, Element existing,MechanismType mechanismType);

        /// <summary>
        /// イベント登録解除
        /// </summary>
        void UnregisterEvent();
        
        /// <summary>
        /// LoadData更新時
        /// [1.008B]
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void UpdateTotal(object sender, PropertyChangedEventArgs e);
        
        //[1.032L] ViewModelからここに移動
        Either<MotionCalcError, IMotionCalcValue> Update();

        /// <summary>
        /// Empty when the load has no elements to give back, which is not the same as an empty
        /// list.
        /// </summary>
        Option<IEnumerable<SectionElement>> GetElements();

        /// <summary>
        /// 単位系
        /// </summary>
        UnitUtility.UnitType UnitType { get; }
        
    }
}
