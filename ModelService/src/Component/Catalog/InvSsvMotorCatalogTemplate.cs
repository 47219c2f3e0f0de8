/*
 * Pairs the header strings of one catalogue row with the function that gives that row's cell for
 * one inverter motor; CreateCatalogDataTable writes Headers into the leading columns and calls
 * GetDisplayData once per motor column.
 */
using System;
using System.Collections.Generic;
using ModelService.Component.MModel;

namespace ModelService.Component.Catalog
{
    /// <summary>
    /// インバータ・センサレスサーボモータカタログの1行分のテンプレート
    /// </summary>
    public class InvSsvMotorCatalogTemplate
    {
        private readonly Func<InvMotorInfo, string> _getDisplayData;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="getDisplayData">モータの表示文字列を返す関数</param>
        /// <param name="headers">見出し（大見出し、小見出し、単位）</param>
        public InvSsvMotorCatalogTemplate(Func<InvMotorInfo, string> getDisplayData, IList<string> headers)
        {
            this._getDisplayData = getDisplayData;
            // Needs at least as many entries as the first template's Headers, since that first
            // count sets the number of header columns.
            this.Headers = headers;
        }

        /// <summary>
        /// 見出し
        /// </summary>
        public IList<string> Headers { get; }

        /// <summary>
        /// モータの表示文字列
        /// </summary>
        public string GetDisplayData(InvMotorInfo motor)
        {
            return this._getDisplayData(motor);
        }
    }
}
