namespace BrareTra.Exceptions
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// 言語が二つ以上登録されている時の例外です。
    /// </summary>
    [Serializable]
    public class MultiResourcesException : Exception
    {
        /// <summary>
        /// <see cref="MultiResourcesException"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public MultiResourcesException()
        {
        }

        /// <summary>
        /// <see cref="MultiResourcesException"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="message">メッセージ</param>
        public MultiResourcesException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// <see cref="MultiResourcesException"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="message">メッセージ</param>
        /// <param name="innerException">内部例外</param>
        public MultiResourcesException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// <see cref="MultiResourcesException"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="info">オブジェクト</param>
        /// <param name="context">コンテキスト</param>
        protected MultiResourcesException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
