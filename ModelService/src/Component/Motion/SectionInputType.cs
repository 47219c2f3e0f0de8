/*
 * Holds one enum-style input-type value of T together with an enabled flag, and raises a
 * property-change notification whenever either is set. The object-typed get/set methods expose the
 * value through the non-generic ISectionInputType, casting on the way in. Only Type is a data
 * member: the enabled flag is not serialized and is set back to true after deserialization.
 * Serialized-data equality compares Type alone.
 */
using System;
using System.Runtime.Serialization;

namespace ModelService.Component.Motion
{
    /// <summary>
    /// モーションで使用する入力値タイプの基底クラス
    /// </summary>
    /// <typeparam name="T">Enum値</typeparam>
    [Serializable]
    [DataContract(Namespace = "")]
    public class SectionInputType<T> : BrareTraService.MMvvmLight.SerializableObservableObject, SyneRia.ISerializeDataEquatable, ISectionInputType
    {
        /// <summary>
        /// Field initializers do not run when an object is deserialized, so OnDeserialized restores
        /// this flag to true instead.
        /// </summary>
        [NonSerialized]
        private bool _isEnabled = true;

        [DataMember(Order = 1, Name = "Type")]
        private T _type;
        /// <summary>
        /// 入力タイプ
        /// </summary>
        public virtual T Type
        {
            get { return _type; }
            set
            {
                _type = value;
                RaisePropertyChanged("Type");
            }
        }

        /// <summary>
        /// 有効かどうかを取得
        /// </summary>
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                RaisePropertyChanged("IsEnabled");
            }
        }

        /// <summary>
        /// 入力タイプを取得
        /// </summary>
        /// <returns>入力タイプ</returns>
        public object GetInputType()
        {
            return Type;
        }

        /// <summary>
        /// 入力タイプを設定
        /// </summary>
        /// <param name="value">入力タイプ</param>
        public void SetInputType(object value)
        {
            // The cast throws when value is not a T, and also when value is null and T is a value
            // type.
            Type = (T)value;
        }

        /// <summary>
        /// 有効かどうかを取得
        /// </summary>
        /// <returns>有効かどうか</returns>
        public bool GetIsEnabled()
        {
            return IsEnabled;
        }

        /// <summary>
        /// Enumの型を取得
        /// </summary>
        /// <returns>Enumの型</returns>
        public Type GetEnumType()
        {
            // This is the runtime type of the current value, so it depends on what is stored
            // rather than on typeof(T) alone.
            return Type.GetType();
        }

        /// <summary>
        /// シリアライズデータが等しいかどうかを判定
        /// </summary>
        /// <param name="value">比較対象</param>
        /// <returns>等しいかどうか</returns>
        public virtual bool EqualSerializeData(object value)
        {
            // The as cast yields null for any other closed type, for example when a
            // SectionInputType of a different T is passed, so such a comparison returns false.
            var obj = value as SectionInputType<T>;
            if (obj == null) return false;
            // IsEnabled takes no part in the comparison; two instances with equal Type match even
            // if one is disabled.
            return obj.Type.Equals(Type);
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            //有効化
            _isEnabled = true;
        }
    }
}
