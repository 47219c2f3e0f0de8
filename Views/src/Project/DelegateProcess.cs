using SyneRia.Core;

namespace Views.Project
{
    /// <summary>
    /// パラメータを受け取り、結果またはエラー一覧を返す処理
    /// </summary>
    public delegate Either<WrongCollection, TReturn> DelegateProcess<T, TReturn>(T param) where T : BaseParameter;
}
