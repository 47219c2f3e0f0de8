using System.Runtime.Serialization;

namespace ModelService.Component.SecretFunction
{
    /// <summary>
    /// 有効にした特殊機能
    /// A volatile entry holds only for the running session and is not saved.
    /// </summary>
    [DataContract(Namespace = "")]
    public class SecretFunctionInfo
    {
        public SecretFunctionInfo(Code secretFunctionCode, bool isVolatile)
        {
            SecretFunctionCode = secretFunctionCode;
            IsVolatile = isVolatile;
        }

        [DataMember(Order = 1)]
        public Code SecretFunctionCode { get; private set; }

        public bool IsVolatile { get; private set; }
    }
}
