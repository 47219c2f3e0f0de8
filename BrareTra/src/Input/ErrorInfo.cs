namespace BrareTra.Input
{
    using System;

    /// <summary>
    /// エラー情報を表すクラスです。
    /// </summary>
    public class ErrorInfo
    {
        /// <summary>
        /// 正しい入力であるかを示す値です。
        /// </summary>
        private readonly bool isValid;

        /// <summary>
        /// 表示用のコンテンツを取得するデリゲートです。
        /// </summary>
        private readonly Func<object> getContent;

        /// <summary>
        /// コンテンツを取得します。
        /// </summary>
        public object Content => this.getContent();

        /// <summary>
        /// 正しい入力を表す値を取得します。
        /// </summary>
        public static readonly ErrorInfo Correct = new ErrorInfo();

        /// <summary>
        /// 正しい値を表す値を初期化するコンストラクタです。
        /// </summary>
        private ErrorInfo()
        {
            // Correct has no content delegate. Reading Content on it calls a null delegate, so
            // read content only through Macth's onInvalid branch.
            this.isValid = true;
            this.getContent = null;
        }

        /// <summary>
        /// エラー情報を初期化します。
        /// </summary>
        /// <param name="getContent"></param>
        public ErrorInfo(Func<object> getContent)
            : this(false, getContent)
        {
        }

        /// <summary>
        /// エラー情報を初期化します。
        /// </summary>
        /// <param name="isValid"></param>
        /// <param name="getContent"></param>
        public ErrorInfo(bool isValid, Func<object> getContent)
        {
            this.isValid = isValid;
            this.getContent = getContent;
        }

        /// <summary>
        /// パターンマッチを行います。
        /// これはインスタンスに正しい入力であることを示すかどうかで、実行するか関数を分けます。
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="onCorrect"></param>
        /// <param name="onInvalid"></param>
        /// <returns></returns>
        public T Macth<T>(Func<T> onCorrect, Func<ErrorInfo, T> onInvalid)
        {
            // Exactly one delegate runs. onInvalid receives this instance so that it can read
            // Content.
            return this.isValid ? onCorrect() : onInvalid(this);
        }
    }
}
