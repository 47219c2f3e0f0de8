using System.Runtime.Serialization;
using BrareTraService.MMvvmLight;

namespace Views.Common
{
    /// <summary>
    /// 画面の状態（列幅、ウインドウ位置など）を保持するクラスの基底クラスです。
    /// ViewStateManager に保持され、終了時に保存されます。
    /// </summary>
    [DataContract(Namespace = "")]
    public abstract class ViewStateAbs : SerializableObservableObject
    {
        /// <summary>
        /// 状態を初期値に戻します。
        /// </summary>
        public abstract void Reset();
    }
}
