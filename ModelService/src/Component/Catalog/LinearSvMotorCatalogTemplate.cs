using System;
using System.Collections.Generic;
using ModelService.Component.MModel;

namespace ModelService.Component.Catalog
{
    /// <summary>
    /// リニアサーボモータカタログの1行分のテンプレート
    /// </summary>
    public class LinearSvMotorCatalogTemplate : SvMotorCatalogTemplateAbs<LinearMotorInfo>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LinearSvMotorCatalogTemplate(Func<IEnumerable<LinearMotorInfo>, string> getDisplayData, IList<string> headers)
            : base(getDisplayData, headers)
        {
        }
    }
}
