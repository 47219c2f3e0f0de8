using System.Collections.Generic;
using SyneRia.Core;

namespace ModelService.Component.MModel
{
    /// <summary>
    /// ドライブ製品情報
    /// </summary>
    public interface IDriveProductInfo 
    {
        

        /// <summary>
        /// 名称
        /// (ドライブOption.Nameと一致すること）
        /// </summary>
        string Name { get; }
        

        /// <summary>
        /// シリーズ部分
        /// シリーズとドライブの区別はドライブIDの有無による
        /// シリーズの場合はドライブIDはnull
        /// </summary>
        string Series { get; }

        /// <summary>
        /// ネットワーク通信種別
        /// </summary>
        CommunicationType CommunicationType { get; }

        /// <summary>
        /// 接続可能軸数
        /// </summary>
        int ConnectableMotorCount { get; }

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
        /// ユーザー登録可能ドライブリストに載っているか否か判定するためのフラグ
        /// 多軸ドライブになった場合は正確に判定できないのでこちらを使ってください
        /// </summary>
        bool IsSelectableSingleAxis { get; }

        /// <summary>
        /// ユーザー登録可能ドライブリストに載っているか否か判定するためのフラグ
        /// </summary>
        bool IsSelectableMultiAxisServoAmplifier { get; }

        /// <summary>
        /// ユーザー登録可能ドライブリストに載っているか否か判定するためのフラグ
        /// </summary>
        bool IsSelectableMultiAxisDriveUnit { get; }

        /// <summary>
        /// ユーザー登録可能ドライブリストに載っているか否か判定するためのフラグ
        /// </summary>
        bool IsSelectableRegenerationConverterJ5 { get; }

        /// <summary>
        /// ユーザー登録可能ドライブリストに載っているか否か判定するためのフラグ
        /// </summary>
        bool IsSelectableRegenerationConverter { get; }

        /// <summary>
        /// ユーザー登録可能ドライブリストに載っているか否か判定するためのフラグ
        /// </summary>
        bool IsSelectableSimpleConverter { get; }

        /// <summary>
        /// ユーザー登録可能ドライブリストに載っているか否か判定するためのフラグ[1.060N]
        /// </summary>
        bool IsSelectableBoostTypeSimpleConverter { get; }

        /// <summary>
        /// ユーザー登録可能ドライブリストに載っているか否か判定するためのフラグ[1.030J]
        /// </summary>
        bool IsSelectableMultifunctionConverter { get; }

        /// <summary>
        /// 登録不可負荷機構リスト
        /// </summary>
        IEnumerable<string> UnsupportedLoadMechanism { get; }

        /// <summary>
        /// シリーズ情報リスト
        /// </summary>
        IEnumerable<IDriveSeriesInfo> SeriesList { get; }

        /// <summary>
        /// カスタムデータシートのみ表示させるドライブか否か判定するためのフラグ
        /// </summary>
        bool IsCustomDataSheet { get; }

        /// <summary>
        /// 電源電圧を含んでいるかを取得
        /// </summary>
        /// <param name="voltage"></param>
        /// <returns></returns>
        bool ContainsPowerSupplyVoltage(int voltage);
        /// <summary>
        /// 指定する容量（kW）を含んでいるかを取得
        /// </summary>
        /// <param name="capacity"></param>
        /// <returns></returns>
        bool ContainsCpacitykW(decimal capacity);
        /// <summary>
        /// 指定する容量（A）を含んでいるかを取得
        /// </summary>
        /// <param name="capacity"></param>
        /// <returns></returns>
        bool ContainsCpacityA(decimal capacity);
        /// <summary>
        /// 回生系オプションを含んでいるかを取得
        /// </summary>
        bool ContainsRegenerativeOption(string name);


        /// <summary>
        /// 回生コンバーター型番を含んでいるかを取得
        /// </summary>
        bool ContainsRegenerationConverter(string name);
        /// <summary>
        /// 簡易コンバーターの型番を含んでいるかを取得
        /// </summary>
        bool ContainsSimpleConverter(string name);
        /// <summary>
        /// 汎用周囲温度に対応しているかを取得
        /// </summary>
        bool CanAcceptAmbientTemperature(int temperature);

        /// <summary>
        /// Tells whether the drive can be used at the given altitude, in the same way as the
        /// ambient temperature check above.
        /// </summary>
        bool CanAcceptAltitude(int altitude);
        /// <summary>
        /// 指定するシリアル通信を含んでいるかを取得
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        bool ContainsCommunicationType(string type);

    }
}
