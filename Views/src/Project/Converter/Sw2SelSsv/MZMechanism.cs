/*
 * Copies mechanism parameters from a converted Sw2SelSsv project into the load-mechanism entries
 * of a mechanism view model. The public entry point picks a per-mechanism routine from the
 * project's basic-setting mechanism kind, and for the generic kind also from the caller's name.
 * Each routine reads element-setting values by position, scales or combines some of them, and
 * writes the results under fixed string keys into vm.SelectedLoadMechanism. After the chosen
 * routine has run, every entry is validated, so validation sees the whole new set of values.
 */
using Views.Mechanism.ViewModel;
using System.Linq;
using Views.Project.Converter.Helper;
using SyneRia;
using SyneRia.Math;
using ModelService.Component;
using SyneRia.Extensions;

namespace Views.Project.Converter.Sw2SelSsv
{
    /// <summary>
    /// Holds no state: everything it works on is passed in, and its only effects are the SetValue
    /// and Validate calls on the supplied view model.
    /// </summary>
    public static class MZMechanism
    {
        /// <summary>
        /// The routine picked here writes into vm.SelectedLoadMechanism by key, so that collection
        /// is meant to hold the keys of the same mechanism kind that content.BasicSettingData
        /// reports.
        /// </summary>
        public static void EditParameter(MechanismViewModel vm, Sw2SelSsvProject content, string mechaName)
        {
            // A kind with no matching case writes nothing, but the validation below still runs on
            // the entries as they stand.
            switch (content.BasicSettingData.MechanismNumber)
            {
                case MechanismKind.BallScrewHrz:
                    EditParameterForBallScrewHrz(vm, content);
                    break;
                case MechanismKind.BallScrewVert:
                    EditParameterForBallScrewVert(vm, content);
                    break;
                case MechanismKind.RackAndPinion:
                    EditParameterForRackAndPinion(vm, content);
                    break;
                case MechanismKind.RollFeed:
                    EditParameterForRollFeed(vm, content);
                    break;
                case MechanismKind.RotaryTable:
                    EditParameterForRotaryTable(vm, content);
                    break;
                case MechanismKind.Cart:
                    EditParameterForCart(vm, content);
                    break;
                case MechanismKind.Elevator:
                    EditParameterForElevator(vm, content);
                    break;
                case MechanismKind.Conveyor:
                    EditParameterForConveyor(vm, content);
                    break;
                case MechanismKind.Generic:
                    // This is an exact, case-sensitive comparison, so any other name, including
                    // null, falls through to the rotary routine.
                    if(mechaName == "GenericLinear")
                    {
                        EditParameterForGenericLinear(vm, content);
                    }
                    else
                    {
                        EditParameterForGenericRotary(vm, content);
                    }
                    break;
            }

            // This runs after the switch, so each value provider validates the values just written
            // rather than a partly updated set.
            vm.SelectedLoadMechanism.ForEach(elm => elm.ValueProvider.Validate());
        }

        #region 容積型サーボモータ

        // ボールねじ(横)による直線駆動
        private static void EditParameterForBallScrewHrz(MechanismViewModel vm, Sw2SelSsvProject content)
        {
            // Values are taken by position, so ElementSettingData must follow the order this
            // routine expects. Elements 4 to 6 are not read here. ElementAt throws if the sequence
            // is shorter than the highest index used, which is 12.
            vm.SelectedLoadMechanism["WT"].SetValue(content.ElementSettingData.ElementAt(0).StandardValue);//WT、テーブル質量
            vm.SelectedLoadMechanism["WL"].SetValue(content.ElementSettingData.ElementAt(1).StandardValue);//WL、ワーク質量
            vm.SelectedLoadMechanism["FC"].SetValue(content.ElementSettingData.ElementAt(2).StandardValue);//FC、クランプ力
            // The result is element 3 times element 12, the same value that is written to μ below.
            // For example, 100 × 0.1 gives 10.
            vm.SelectedLoadMechanism["FF"].SetValue(content.ElementSettingData.ElementAt(3).StandardValue * content.ElementSettingData.ElementAt(12).StandardValue);//FF、フィーディング力
            // Inertia inputs are scaled by 0.0001, so a stored 5 becomes 0.0005. Lengths are
            // scaled by 0.001, so a stored 10 becomes 0.01.
            vm.SelectedLoadMechanism["JOM"].SetValue(content.ElementSettingData.ElementAt(7).StandardValue * 0.0001m);//JOM、モータ軸慣性
            vm.SelectedLoadMechanism["PB"].SetValue(content.ElementSettingData.ElementAt(8).StandardValue * 0.001m);//PB、ボールねじピッチ
            // The result is 24504.48 × (element 10 × 0.001) / 32 × (element 9 × 0.001)^4. For
            // example, elements 9 = 20 and 10 = 500 give 382.8825 × 1.6e-7, which is about
            // 6.126e-5.
            vm.SelectedLoadMechanism["JB"].SetValue(24504.4800m * (content.ElementSettingData.ElementAt(10).StandardValue * 0.001m) / 32 * MathEx.Pow((content.ElementSettingData.ElementAt(9).StandardValue * 0.001m).Value, 4));//JB、ボールネジ慣性
            vm.SelectedLoadMechanism["ηL"].SetValue(content.ElementSettingData.ElementAt(11).StandardValue);//ηL、ボールねじの伝達効率
            vm.SelectedLoadMechanism["μ"].SetValue(content.ElementSettingData.ElementAt(12).StandardValue);//μ、テーブル滑面の摩擦係数
        }

        // ボールねじ(縦)による垂直駆動
        private static void EditParameterForBallScrewVert(MechanismViewModel vm, Sw2SelSsvProject content)
        {
            // The layout is shifted one place from the horizontal routine because element 2 holds
            // the counterweight here. Elements 5 to 7 are not read.
            vm.SelectedLoadMechanism["WT"].SetValue(content.ElementSettingData.ElementAt(0).StandardValue);//WT、テーブル質量
            vm.SelectedLoadMechanism["WL"].SetValue(content.ElementSettingData.ElementAt(1).StandardValue);//WL、ワーク質量
            vm.SelectedLoadMechanism["WCW"].SetValue(content.ElementSettingData.ElementAt(2).StandardValue);//WCW、カウンターウエイト質量
            // Element 14 is read only in this subtraction. For example, 50 − 20 gives FC = 30.
            vm.SelectedLoadMechanism["FC"].SetValue(content.ElementSettingData.ElementAt(3).StandardValue - content.ElementSettingData.ElementAt(14).StandardValue);//FC、クランプ力
            // As in the horizontal routine, the multiplier is the element also written to μ, here
            // element 13.
            vm.SelectedLoadMechanism["FF"].SetValue(content.ElementSettingData.ElementAt(4).StandardValue * content.ElementSettingData.ElementAt(13).StandardValue);//FF、フィーディング力
            vm.SelectedLoadMechanism["JOM"].SetValue(content.ElementSettingData.ElementAt(8).StandardValue * 0.0001m);//JOM、モータ軸慣性
            vm.SelectedLoadMechanism["PB"].SetValue(content.ElementSettingData.ElementAt(9).StandardValue * 0.001m);//PB、ボールねじピッチ
            vm.SelectedLoadMechanism["JB"].SetValue(24504.4800m * (content.ElementSettingData.ElementAt(11).StandardValue * 0.001m) / 32 * MathEx.Pow((content.ElementSettingData.ElementAt(10).StandardValue * 0.001m).Value, 4));//JB、ボールネジ慣性
            vm.SelectedLoadMechanism["ηL"].SetValue(content.ElementSettingData.ElementAt(12).StandardValue);//ηL、ボールねじの伝達効率
            vm.SelectedLoadMechanism["μ"].SetValue(content.ElementSettingData.ElementAt(13).StandardValue);//μ、テーブル滑面の摩擦係数
            // The angle is fixed and does not depend on any element value.
            vm.SelectedLoadMechanism["θ"].SetValue(new StandardValue(1.5708m));//θ、角度 90.0度(固定)
        }

        // ラックピニオンによる直線駆動
        private static void EditParameterForRackAndPinion(MechanismViewModel vm, Sw2SelSsvProject content)
        {
            // Elements 3 to 5 are not read by this routine.
            vm.SelectedLoadMechanism["WR"].SetValue(content.ElementSettingData.ElementAt(0).StandardValue);//WR、ラック質量
            vm.SelectedLoadMechanism["WL"].SetValue(content.ElementSettingData.ElementAt(1).StandardValue);//WL、ワーク質量
            vm.SelectedLoadMechanism["FC"].SetValue(content.ElementSettingData.ElementAt(2).StandardValue);//FC、クランプ力
            vm.SelectedLoadMechanism["JOM"].SetValue(content.ElementSettingData.ElementAt(6).StandardValue * 0.0001m);//JOM、モータ軸慣性
            vm.SelectedLoadMechanism["DP"].SetValue(content.ElementSettingData.ElementAt(7).StandardValue * 0.001m);//DP、ピニオン歯車ピッチ円直径
            // Element 7 supplies both DP above and the diameter raised to the fourth power here.
            // Element 8 takes the place of the length factor, and the result follows the same
            // formula as the ball-screw JB.
            vm.SelectedLoadMechanism["JP"].SetValue(24504.4800m * (content.ElementSettingData.ElementAt(8).StandardValue * 0.001m) / 32 * MathEx.Pow((content.ElementSettingData.ElementAt(7).StandardValue * 0.001m).Value, 4m));//JP、ピニオンギヤの慣性モーメント
            vm.SelectedLoadMechanism["ηL"].SetValue(content.ElementSettingData.ElementAt(9).StandardValue);//ηL、ラック＆ピニオンの伝達効率
            vm.SelectedLoadMechanism["μ"].SetValue(content.ElementSettingData.ElementAt(10).StandardValue);//μ、テーブル滑面の摩擦係数
        }

        // ロールフィード
        private static void EditParameterForRollFeed(MechanismViewModel vm, Sw2SelSsvProject content)
        {
            // Elements 1 to 3 are not read by this routine.
            vm.SelectedLoadMechanism["FT"].SetValue(content.ElementSettingData.ElementAt(0).StandardValue);//FT、移送力
            vm.SelectedLoadMechanism["JOM"].SetValue(content.ElementSettingData.ElementAt(4).StandardValue * 0.0001m);//JOM、モータ軸慣性
            // DRA and DRB both come from element 5, and JRA and JRB both come from element 6, so
            // the upper and lower values are always equal.
            vm.SelectedLoadMechanism["DRA"].SetValue(content.ElementSettingData.ElementAt(5).StandardValue * 0.001m);//DRA、フィード側ロール上軸径
            vm.SelectedLoadMechanism["DRB"].SetValue(content.ElementSettingData.ElementAt(5).StandardValue * 0.001m);//DRB、フィード側ロール下軸径
            vm.SelectedLoadMechanism["JRA"].SetValue(content.ElementSettingData.ElementAt(6).StandardValue * 0.0001m);//JRA、フィード側ロール上慣性
            vm.SelectedLoadMechanism["JRB"].SetValue(content.ElementSettingData.ElementAt(6).StandardValue * 0.0001m);//JRB、フィード側ロール下慣性
            vm.SelectedLoadMechanism["ηL"].SetValue(content.ElementSettingData.ElementAt(7).StandardValue);//ηL、従動軸の伝達効率
            vm.SelectedLoadMechanism["μ"].SetValue(content.ElementSettingData.ElementAt(8).StandardValue);//μ、ワークー軸間の摩擦係数
            vm.SelectedLoadMechanism["FN"].SetValue(content.ElementSettingData.ElementAt(9).StandardValue);//FN、押し力
            // Both drive-shaft entries come from element 10, each scaled by 0.001.
            vm.SelectedLoadMechanism["DBA"].SetValue(content.ElementSettingData.ElementAt(10).StandardValue * 0.001m);//DBA、フィード側ロール駆動軸径
            vm.SelectedLoadMechanism["DBB"].SetValue(content.ElementSettingData.ElementAt(10).StandardValue * 0.001m);//DBB、フィード側ロール駆動軸径
        }

        // 回転テーブル，往復台
        private static void EditParameterForRotaryTable(MechanismViewModel vm, Sw2SelSsvProject content)
        {
            // Elements 8 to 10 are not read by this routine.
            vm.SelectedLoadMechanism["WT"].SetValue(content.ElementSettingData.ElementAt(0).StandardValue);//WT、テーブル質量
            vm.SelectedLoadMechanism["WL"].SetValue(content.ElementSettingData.ElementAt(1).StandardValue);//WL、ワーク質量
            vm.SelectedLoadMechanism["R"].SetValue(content.ElementSettingData.ElementAt(2).StandardValue * 0.001m);//R、取付半径
            // The result is the sum of two parts. The first is the same 24504.48 formula, with
            // element 7 as the length factor and element 6 raised to the fourth power. The second
            // is element 3 × 0.0001.
            vm.SelectedLoadMechanism["JOL"].SetValue(24504.4800m * (content.ElementSettingData.ElementAt(7).StandardValue * 0.001m) / 32 * MathEx.Pow((content.ElementSettingData.ElementAt(6).StandardValue * 0.001m).Value, 4m) + content.ElementSettingData.ElementAt(3).StandardValue * 0.0001m);//JOL、ワーク等の慣性モーメント
            vm.SelectedLoadMechanism["DSP"].SetValue(content.ElementSettingData.ElementAt(4).StandardValue * 0.001m);//DSP、スリップクラッチの内径
            vm.SelectedLoadMechanism["DT"].SetValue(content.ElementSettingData.ElementAt(5).StandardValue * 0.001m);//DT、伝達軸の直径（入力軸）
            vm.SelectedLoadMechanism["JOM"].SetValue(content.ElementSettingData.ElementAt(11).StandardValue * 0.0001m);//JOM、モータ軸慣性
            vm.SelectedLoadMechanism["μ"].SetValue(content.ElementSettingData.ElementAt(12).StandardValue);//μ、ワークー軸間の摩擦係数
            vm.SelectedLoadMechanism["ηL"].SetValue(content.ElementSettingData.ElementAt(13).StandardValue); //ηL、テーブル駆動系の伝達効率 
        }

        // 搬送台車
        private static void EditParameterForCart(MechanismViewModel vm, Sw2SelSsvProject content)
        {
            // Elements 5 to 7 are not read by this routine.
            vm.SelectedLoadMechanism["WCart"].SetValue(content.ElementSettingData.ElementAt(0).StandardValue);//WCart、搬送台車の質量
            vm.SelectedLoadMechanism["WL"].SetValue(content.ElementSettingData.ElementAt(1).StandardValue);//WL、負荷物の質量
            vm.SelectedLoadMechanism["DWh"].SetValue(content.ElementSettingData.ElementAt(2).StandardValue * 0.001m);//DWh、車輪の直径
            // The result is element 3 × (element 2 × 0.001)² / 8 × element 4. For example, 10, 200
            // and 4 give 10 × 0.04 / 8 × 4 = 0.2. Element 2 also supplies DWh above.
            vm.SelectedLoadMechanism["JWh"].SetValue(content.ElementSettingData.ElementAt(3).StandardValue * MathEx.Pow((content.ElementSettingData.ElementAt(2).StandardValue * 0.001m).Value, 2) / 8 * content.ElementSettingData.ElementAt(4).StandardValue);//JWh、車輪の慣性モーメント
            vm.SelectedLoadMechanism["JOM"].SetValue(content.ElementSettingData.ElementAt(8).StandardValue * 0.0001m);//JOM、モータ軸慣性
            vm.SelectedLoadMechanism["μ"].SetValue(content.ElementSettingData.ElementAt(9).StandardValue);//μ、ワークー軸間の摩擦係数
            vm.SelectedLoadMechanism["ηL"].SetValue(content.ElementSettingData.ElementAt(10).StandardValue);//ηL、車輪駆動部分の伝達効率
        }

        // エレベータ(ブレーキあり)
        private static void EditParameterForElevator(MechanismViewModel vm, Sw2SelSsvProject content)
        {
            // Elements 5 to 7 and 13 are not read by this routine. FC is derived as in the
            // vertical ball screw, as element 3 minus element 14.
            vm.SelectedLoadMechanism["WH"].SetValue(content.ElementSettingData.ElementAt(0).StandardValue);//WH、ホイスト質量
            vm.SelectedLoadMechanism["WL"].SetValue(content.ElementSettingData.ElementAt(1).StandardValue);//WL、ワーク質量
            vm.SelectedLoadMechanism["WCW"].SetValue(content.ElementSettingData.ElementAt(2).StandardValue);//WCW、カウンターウエイト質量
            vm.SelectedLoadMechanism["FC"].SetValue(content.ElementSettingData.ElementAt(3).StandardValue - content.ElementSettingData.ElementAt(14).StandardValue);//FC、クランプ力
            vm.SelectedLoadMechanism["WCh"].SetValue(content.ElementSettingData.ElementAt(4).StandardValue);//WCh、チェーンの単位長さ当たりの重量
            vm.SelectedLoadMechanism["JOM"].SetValue(content.ElementSettingData.ElementAt(8).StandardValue * 0.0001m);//JOM、モータ軸慣性
            vm.SelectedLoadMechanism["DS"].SetValue(content.ElementSettingData.ElementAt(9).StandardValue * 0.001m);//DS、スプロケットの直径
            // The result is the ball-screw inertia formula (length from element 10, diameter from
            // element 9) multiplied by element 11. Element 9 is also written to DS above.
            vm.SelectedLoadMechanism["JS"].SetValue(24504.4800m * (content.ElementSettingData.ElementAt(10).StandardValue * 0.001m) / 32 * MathEx.Pow((content.ElementSettingData.ElementAt(9).StandardValue * 0.001m).Value, 4m) * content.ElementSettingData.ElementAt(11).StandardValue);//JS、スプロケットの慣性モーメント
            vm.SelectedLoadMechanism["ηL"].SetValue(content.ElementSettingData.ElementAt(12).StandardValue);//ηL、機構駆動部の伝達効率
        }

        // コンベア
        private static void EditParameterForConveyor(MechanismViewModel vm, Sw2SelSsvProject content)
        {
            // Elements 2 to 4 are not read by this routine.
            vm.SelectedLoadMechanism["WB"].SetValue(content.ElementSettingData.ElementAt(0).StandardValue);//WB、搬送するベルトの質量
            vm.SelectedLoadMechanism["WL"].SetValue(content.ElementSettingData.ElementAt(1).StandardValue);//WL、負荷物の合計の質量
            vm.SelectedLoadMechanism["JOM"].SetValue(content.ElementSettingData.ElementAt(5).StandardValue * 0.0001m);//JOM、モータ軸慣性
            vm.SelectedLoadMechanism["DR"].SetValue(content.ElementSettingData.ElementAt(6).StandardValue * 0.001m);//DR、ローラの直径（芯金の直径）
            // The result is element 8 × element 7 × 0.0001. For example, 2 × 3 gives 0.0006.
            vm.SelectedLoadMechanism["JR"].SetValue(content.ElementSettingData.ElementAt(8).StandardValue * content.ElementSettingData.ElementAt(7).StandardValue * 0.0001m);//JR、ローラの慣性モーメント
            vm.SelectedLoadMechanism["ηL"].SetValue(content.ElementSettingData.ElementAt(9).StandardValue);//ηL、ベルト駆動部分の伝達効率
            vm.SelectedLoadMechanism["μ"].SetValue(content.ElementSettingData.ElementAt(10).StandardValue);//μ、ローラベルト駆動部分の摩擦係数
            // The input is multiplied by 0.017453333…, so 180 becomes 3.1416. By the same factor,
            // 90 gives the 1.5708 that is fixed in the vertical ball-screw routine.
            vm.SelectedLoadMechanism["θ"].SetValue(content.ElementSettingData.ElementAt(11).StandardValue * 0.0174533333333333333333333333m);//θ、ローラ周りのベルト角度
        }

        // 汎用回転
        private static void EditParameterForGenericRotary(MechanismViewModel vm, Sw2SelSsvProject content)
        {
            // Elements 4 to 6 are not read by this routine.
            vm.SelectedLoadMechanism["TCM"].SetValue(content.ElementSettingData.ElementAt(0).StandardValue);//TCM、モータ軸上換算の静的トルク
            // The result is the sum of elements 1 and 2. For example, 3 + 2 gives 5.
            vm.SelectedLoadMechanism["TC"].SetValue(content.ElementSettingData.ElementAt(1).StandardValue + content.ElementSettingData.ElementAt(2).StandardValue);//TC、チャック部クランプトルク
            vm.SelectedLoadMechanism["JL"].SetValue(content.ElementSettingData.ElementAt(3).StandardValue * 0.0001m);//JL、機械系の慣性モーメント
            vm.SelectedLoadMechanism["JOM"].SetValue(content.ElementSettingData.ElementAt(7).StandardValue * 0.0001m);//JOM、モータ軸慣性
            // The rotary stroke uses the 0.017453333… factor, while the linear routine below
            // scales its stroke by 0.001, even though both read element 8.
            vm.SelectedLoadMechanism["ΔSL"].SetValue(content.ElementSettingData.ElementAt(8).StandardValue * 0.0174533333333333333333333333m);//ΔSL、ストローク
            vm.SelectedLoadMechanism["ηL"].SetValue(content.ElementSettingData.ElementAt(9).StandardValue);//ηL、位置決め・クランプ装置の伝達効率
        }

        // 汎用リニア
        private static void EditParameterForGenericLinear(MechanismViewModel vm, Sw2SelSsvProject content)
        {
            // This routine reads only elements 0, 7, 8 and 9. It writes neither TC nor JL, unlike
            // the rotary variant.
            vm.SelectedLoadMechanism["TCM"].SetValue(content.ElementSettingData.ElementAt(0).StandardValue);//TCM、モータ軸上換算の静的トルク
            vm.SelectedLoadMechanism["JOM"].SetValue(content.ElementSettingData.ElementAt(7).StandardValue * 0.0001m);//JOM、モータ軸慣性
            vm.SelectedLoadMechanism["ΔSL"].SetValue(content.ElementSettingData.ElementAt(8).StandardValue * 0.001m);//ΔSL、ストローク
            vm.SelectedLoadMechanism["ηL"].SetValue(content.ElementSettingData.ElementAt(9).StandardValue);//ηL、位置決め・クランプ装置の伝達効率
            // μ is written as an explicit zero whatever the input, so any earlier value in that
            // entry is replaced.
            vm.SelectedLoadMechanism["μ"].SetValue(new StandardValue(0m));//μ、仕様上使用しない
        }
        #endregion 容積型サーボモータ

        // リニアサーボモータ
        private static void EditParameterForLinearServo(MechanismViewModel vm, Sw2SelSsvProject content)
        {
            // Elements 0 to 4 are passed through unscaled. FF here is element 3 alone, unlike the
            // ball-screw routines, which multiply it by the friction element.
            vm.SelectedLoadMechanism["WT"].SetValue(content.ElementSettingData.ElementAt(0).StandardValue);//WT、テーブル質量
            vm.SelectedLoadMechanism["WL"].SetValue(content.ElementSettingData.ElementAt(1).StandardValue);//WL、ワーク質量
            vm.SelectedLoadMechanism["FC"].SetValue(content.ElementSettingData.ElementAt(2).StandardValue);//FC、クランプ力
            vm.SelectedLoadMechanism["FF"].SetValue(content.ElementSettingData.ElementAt(3).StandardValue);//FF、フィーディング力
            vm.SelectedLoadMechanism["μ"].SetValue(content.ElementSettingData.ElementAt(4).StandardValue);//μ、テーブル滑面の摩擦係数
        }
    }
}
