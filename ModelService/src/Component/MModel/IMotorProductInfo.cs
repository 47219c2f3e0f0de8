using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using GalaSoft.MvvmLight;
using SyneRia.Core;

namespace ModelService.Component.MModel
{
    /// <summary>
    /// モーター製品情報
    /// </summary>
    public interface IMotorProductInfo  
    {
        /// <summary>
        /// 名称
        /// (モーターIDと一致すること）
        /// </summary>
        string Name { get; }
        
        /// <summary>
        /// モーター種類
        /// </summary>
        MotorType MotorType { get; }

        /// <summary>
        /// グループ種類
        /// </summary>
        MotorDriveSelection.GroupType GroupType { get; }

        /// <summary>
        /// メーカー名
        /// </summary>
        string CompanyName { get; }

        /// <summary>
        /// 独自に変更した言語リストを取得します
        /// </summary>
        IEnumerable<string> PrivateLocale { get; }

        /// <summary>
        /// 機能フィーチャー
        /// </summary>
        Feature Feature { get;}

        /// <summary>
        /// ユーザー登録可能モーターリストに載っているか否か判定するためのフラグ
        /// </summary>
        bool IsSelectableSingleAxis { get; }

        /// <summary>
        /// ユーザー登録可能モーターリストに載っているか否か判定するためのフラグ
        /// </summary>
        bool IsSelectableMultiAxisServoAmp { get; }

        /// <summary>
        /// ユーザー登録可能モーターリストに載っているか否か判定するためのフラグ
        /// </summary>
        bool IsSelectableMultiAxisDriveUnit { get; }

        /// <summary>
        /// ユーザー登録可能モーターリストに載っているか否か判定するためのフラグ
        /// </summary>
        bool IsSelectableRegenerationConverterJ5 { get; }

        /// <summary>
        /// ユーザー登録可能モーターリストに載っているか否か判定するためのフラグ
        /// </summary>
        bool IsSelectableRegenerationConverter { get; }

        /// <summary>
        /// ユーザー登録可能モーターリストに載っているか否か判定するためのフラグ
        /// </summary>
        bool IsSelectableSimpleConverter { get; }

        /// <summary>
        /// ユーザー登録可能モーターリストに載っているか否か判定するためのフラグ[1.060N]
        /// </summary>
        bool IsSelectableBoostTypeSimpleConverter { get; }

        /// <summary>
        /// ユーザー登録可能モーターリストに載っているか否か判定するためのフラグ[1.030J]
        /// </summary>
        bool IsSelectableMultifunctionConverter { get; }

        /// <summary>
        /// 登録不可負荷機構リスト
        /// </summary>
        IEnumerable<string> UnsupportLoadMechanism { get; }

        /// <summary>
        /// A product can hold several series, each with its own voltage and rated speed.
        /// </summary>
        IEnumerable<IMotorSeriesInfo> SeriesList { get; }

        /// <summary>
        /// カスタムデータシートのみ表示させるモーターか否か判定するためのフラグ
        /// </summary>
        bool IsCustomDataSheet { get; }

        /// <summary>
        /// 指定する容量（kW）を含んでいるかを取得
        /// </summary>
        bool ContainsCpacitykW(decimal capacity);
        /// <summary>
        /// 指定する容量（A）を含んでいるかを取得
        /// </summary>
        bool ContainsCpacityA(decimal capacity);
        /// <summary>
        /// 指定する容量（N・m）を含んでいるかを取得
        /// </summary>
        bool ContainsCpacityNm(decimal capacity);
        /// <summary>
        /// 指定する容量（N）を含んでいるかを取得
        /// </summary>
        bool ContainsCpacityN(decimal capacity);
        /// <summary>
        /// 指定するギア比を含んでいるかを取得
        /// </summary>
        bool ContainsNominalGearRatio(string ratio);
        /// <summary>
        /// 汎用周囲温度に対応しているかを取得
        /// </summary>
        bool CanAcceptAmbientTemperature(int temperature);

        /// <summary>
        /// Tells whether the motor can be used at the given altitude, in the same way as the
        /// ambient temperature check above.
        /// </summary>
        bool CanAcceptAltitude(int altitude);
    }
}
