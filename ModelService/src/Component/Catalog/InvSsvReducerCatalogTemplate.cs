using System;
using System.Collections.Generic;
using ModelService.Component.MModel;

namespace ModelService.Component.Catalog
{
    /// <summary>
    /// インバータ・センサレスサーボモータ減速機カタログの1行分のテンプレート
    /// The cell function gets the motor and one of its gears.
    /// </summary>
    public class InvSsvReducerCatalogTemplate
    {
        private readonly Func<InvMotorInfo, MassGear, string> _getDisplayData;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="getDisplayData">モータ・ギヤの表示文字列を返す関数</param>
        /// <param name="headers">見出し（大見出し、小見出し、単位）</param>
        public InvSsvReducerCatalogTemplate(Func<InvMotorInfo, MassGear, string> getDisplayData, IList<string> headers)
        {
            this._getDisplayData = getDisplayData;
            this.Headers = headers;
        }

        /// <summary>
        /// 見出し
        /// </summary>
        public IList<string> Headers { get; }

        /// <summary>
        /// モータ・ギヤの表示文字列
        /// </summary>
        public string GetDisplayData(InvMotorInfo motor, MassGear reducer)
        {
            return this._getDisplayData(motor, reducer);
        }
    }
}
