using System;
using System.Collections.Generic;
using ModelService.Component.MModel;

namespace ModelService.Component.Catalog
{
    /// <summary>
    /// サーボモータカタログの1行分のテンプレート
    /// Pairs the header strings of one catalogue row (heading, subheading, unit or label) with the
    /// function that gives the cell for one group of same-named motors.
    /// </summary>
    /// <typeparam name="T">モータ情報の型</typeparam>
    public abstract class SvMotorCatalogTemplateAbs<T> where T : MotorInfoAbs
    {
        private readonly Func<IEnumerable<T>, string> _getDisplayData;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="getDisplayData">モータグループの表示文字列を返す関数</param>
        /// <param name="headers">見出し（大見出し、小見出し、単位）</param>
        protected SvMotorCatalogTemplateAbs(Func<IEnumerable<T>, string> getDisplayData, IList<string> headers)
        {
            this._getDisplayData = getDisplayData;
            this.Headers = headers;
        }

        /// <summary>
        /// 見出し
        /// </summary>
        public IList<string> Headers { get; }

        /// <summary>
        /// モータグループの表示文字列
        /// </summary>
        public string GetDisplayData(IEnumerable<T> groupedMotor)
        {
            return this._getDisplayData(groupedMotor);
        }
    }
}
