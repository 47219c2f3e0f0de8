using System;
using System.Collections.Generic;
using ModelService.Component.MModel;

namespace ModelService.Component.Catalog
{
    /// <summary>
    /// 回転形サーボモータカタログの1行分のテンプレート
    /// </summary>
    public class RotateSvMotorCatalogTemplate : SvMotorCatalogTemplateAbs<RotateMotorInfo>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RotateSvMotorCatalogTemplate(Func<IEnumerable<RotateMotorInfo>, string> getDisplayData, IList<string> headers)
            : base(getDisplayData, headers)
        {
        }
    }
}
