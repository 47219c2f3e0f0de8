using System;
using System.Collections.Generic;
using ModelService.Component.MModel;

namespace ModelService.Component.Catalog
{
    /// <summary>
    /// サーボモータ減速機カタログの1行分のテンプレート
    /// The cell function gets the motor, its reducer series and one reducer of that series.
    /// </summary>
    public class SvReducerCatalogTemplate
    {
        private readonly Func<RotateMotorInfo, ReducerSeries, Reducer, string> _getDisplayData;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="getDisplayData">モータ・減速機の表示文字列を返す関数</param>
        /// <param name="headers">見出し（大見出し、小見出し、単位）</param>
        public SvReducerCatalogTemplate(Func<RotateMotorInfo, ReducerSeries, Reducer, string> getDisplayData, IList<string> headers)
        {
            this._getDisplayData = getDisplayData;
            this.Headers = headers;
        }

        /// <summary>
        /// 見出し
        /// </summary>
        public IList<string> Headers { get; }

        /// <summary>
        /// モータ・減速機の表示文字列
        /// </summary>
        public string GetDisplayData(RotateMotorInfo motor, ReducerSeries reducerSeries, Reducer reducer)
        {
            return this._getDisplayData(motor, reducerSeries, reducer);
        }
    }
}
