/*
 * Abstract base for the view models of each selection step. Subclasses name their step and may
 * override the defaults: no required settings, settings complete, never modified, and no reaction
 * to a loaded project. The messaging methods forward to MsgInstance only when it is assigned.
 * Sends and registrations made before assignment are dropped silently. MsgInstance therefore has
 * to be set before a subclass registers for messages.
 */
namespace Views.Common
{
    using System;
    using System.Runtime.Serialization;
    using System.Windows.Controls;
    using GalaSoft.MvvmLight.Command;
    using GalaSoft.MvvmLight.Messaging;
    using ModelService.Component.Project;
    using BrareTra.ComponetModel;
    using BrareTraService.MMvvmLight;

    /// <summary>
    /// Under DataContract, only members marked DataMember are serialized, so the properties
    /// declared here are not. The KnownType list lets the serializer handle these concrete step
    /// view models where a SubViewModelBase is declared.
    /// </summary>
    [DataContract(Namespace = "")]
    [KnownType(typeof(Mechanism.ViewModel.MechanismViewModel))]
    [KnownType(typeof(Transmission.ViewModel.TransmissionViewModel))]
    [KnownType(typeof(Motion.ViewModel.MotionPatternViewModel))]
    [KnownType(typeof(MotorSelection.ViewModel.MotorSelectionViewModel))]
    [KnownType(typeof(DriveSelection.ViewModel.DriveSelectionViewModel))]
    [KnownType(typeof(Result.ViewModel.ResultListViewModel))]
    [KnownType(typeof(Result.ViewModel.ResultDetailViewModel))]
    [KnownType(typeof(Result.ViewModel.GroupResultListViewModel))]
    [KnownType(typeof(Result.ViewModel.GroupResultDetailViewModel))]
    public abstract class SubViewModelBase : SerializableObservableObject, IDisplayString
    {
        /// <summary>選択ステップの種別を返却。</summary>
        public abstract SelectionStep SelectionStep { get; }

        /// <summary>メッセージサービスインスタンスを取得または設定します。</summary>
        public IMessenger MsgInstance { get; set; }

        /// <summary>サムネイルイメージのデータを取得または設定します。</summary>
        public string ImageData { get; set; }

        /// <summary>コンボボックスの表示用文字列を取得または設定します。</summary>
        public string DisplayString { get; set; }

        #region メソッド

        /// <summary>必須設定項目の有無を返却。</summary>
        public virtual bool IsRequiredSetting => false;

        /// <summary>設定の完了状況を返却。</summary>
        public virtual bool IsSettingComplete => true;

        /// <summary>現在のインスタンスと比較元のインスタンスの状態から変更の有無を返却する。</summary>
        public virtual bool IsModify(SubViewModelBase preValue) => false;

        /// <summary>プロジェクトファイルの読み込み完了により取得した情報をセットする。</summary>
        /// <param name="info">読み込み完了プロパティ。</param>
        public virtual void ProjectLoadCompleted(LoadCompleteInfo info)
        {
        }

        #endregion

        #region 通信メソッド

        /// <summary>
        /// Recipients are selected by the message type T, and nothing happens while MsgInstance is
        /// null.
        /// </summary>
        public void Send<T>(T message)
        {
            if (MsgInstance != null)
            {
                this.MsgInstance.Send(message);
            }
        }

        /// <summary>
        /// Only recipients registered with an equal token receive this message.
        /// </summary>
        public void Send<T>(T message, object token)
        {
            if (MsgInstance != null)
            {
                this.MsgInstance.Send(message, token);
            }
        }

        /// <summary>
        /// A registration attempted while MsgInstance is null is lost, and assigning a messenger
        /// later does not restore it.
        /// </summary>
        public void Register<T>(object recipient, Action<T> action)
        {
            if (MsgInstance != null)
            {
                this.MsgInstance.Register<T>(recipient, action);
            }
        }

        public void Register<T>(object recipient, object token, Action<T> action)
        {
            if (MsgInstance != null)
            {
                this.MsgInstance.Register<T>(recipient, token, action);
            }
        }

        /// <summary>
        /// Removes every registration of the recipient on the current messenger only. Registrations
        /// made on an earlier messenger instance remain.
        /// </summary>
        public void Unregister(object recipient)
        {
            if (MsgInstance != null)
            {
                this.MsgInstance.Unregister(recipient);
            }
        }

        #endregion
    }

    /// <summary>
    /// 読み込み完了のためのプロパティを定義する。
    /// </summary>
    public class LoadCompleteInfo
    {
        /// <summary>プロジェクトのファイルパス。</summary>
        public string FilePath { get; set; }
        /// <summary>OSのインストーラー言語。</summary>
        public System.Globalization.CultureInfo OSInstalledCulture { get; set; }
    }
}
