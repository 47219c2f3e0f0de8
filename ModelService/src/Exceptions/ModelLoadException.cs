using System;

namespace ModelService.Exceptions
{
    /// <summary>
    /// プロジェクトのモデル（軸やグループの画面モデル）の読込に失敗した例外
    /// ModelType is the number of the model that failed, so load errors can be shown in model order.
    /// </summary>
    public class ModelLoadException : MApplicationException
    {
        public ModelLoadException(int modelType, string message, Exception inner)
            : base(message, inner)
        {
            ModelType = modelType;
        }

        public int ModelType { get; }
    }
}
