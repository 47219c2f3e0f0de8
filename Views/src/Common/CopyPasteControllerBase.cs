/*
 * Base for copy, cut and paste controllers that keep their data in a keyed clipboard area and
 * track a pending cut by a Guid. Cut creates a fresh ID through CreateCutID and hands it to OnCut;
 * Paste hands the current ID, or None after a Copy, to OnPaste and then clears it. Whenever an ID
 * is dropped, by a new Copy or Cut, a finished paste or the clipboard losing this key's data,
 * OnCutRelease receives it first. Subclasses supply the actions and the Can flags, and can hook
 * OnTargetPropertyChanged to refresh those flags.
 */
using GalaSoft.MvvmLight;
using SyneRia.Core;

using BrareTra.Clipboard;
using System;
using System.Windows;

namespace Views.Common
{
    public abstract class CopyPasteControllerBase<T> : ObservableObject, ICopyPasteController
    {
        /// <summary>
        /// Stops a second paste from starting while OnPaste is still running; the finally block
        /// clears it even if OnPaste throws.
        /// </summary>
        private bool pasting;

        protected CopyPasteControllerBase(string key)
        {
            Key = key;

            // Every clipboard change re-reads CanPaste, and a pending cut is released once the
            // clipboard no longer holds data under Key.
            ClipboardNotification.Register(this, _ => OnClipboardChanged());

            ResetCutID();
        }

        protected virtual void OnClipboardChanged()
        {
            RaisePropertyChanged(nameof(CanPaste));
            if (!ContainsData(this.Key))
            {
                ResetCutID();
            }
        }

        /// <summary>
        /// Cutによる貼り付けを識別する為のID
        /// </summary>
        public Option<Guid> CutID { get; set; }

        protected string Key { get; }

        protected Guid CreateCutID()
        {
            Guid cutID = Guid.NewGuid();
            CutID = new Option<Guid>(cutID);
            return cutID;
        }

        protected void ResetCutID()
        {
            // Releasing the old ID before clearing it lets the subclass undo any cut marking; when
            // the ID is None, nothing is called.
            this.CutID.Match(() => { }, cutID => OnCutRelease(cutID));
            this.CutID = Option<Guid>.None;
        }

        public void Copy()
        {
            if (!CanCopy)
            {
                return;
            }

            ResetCutID();
            OnCopy();
        }

        public void Cut()
        {
            if (!CanCut)
            {
                return;
            }

            ResetCutID();
            OnCut(CreateCutID());
        }

        public void Paste()
        {
            if (!CanPaste || pasting)
            {
                return;
            }

            pasting = true;
            try
            {
                // If OnPaste throws, ResetCutID is skipped, so the cut ID survives for another
                // paste attempt.
                OnPaste(CutID);
                ResetCutID();
            }
            finally
            {
                pasting = false;
            }
        }

        /// <summary>
        /// コピー対象をキーで指定した領域に保存する
        /// </summary>
        protected static void StoreCopyData(string key, T content)
        {
            MClipboard.SetData(key, content);
        }

        /// <summary>
        /// 指定したキーからコピー対象を開く
        /// </summary>
        protected static Option<T> RestoreCopyData(string key)
        {
            return MClipboard.GetData<T>(key);
        }

        protected static string GetClipboardString(string key)
        {
            return MClipboard.GetStringData(key);
        }

        /// <summary>
        /// クリップボードにコピー対象が含まれるかどうか
        /// </summary>
        protected static bool ContainsData(string key)
        {
            return MClipboard.ContainsData(key);
        }

        protected virtual void OnTargetPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(CanCopy));
            RaisePropertyChanged(nameof(CanCut));
            RaisePropertyChanged(nameof(CanPaste));
        }

        /// <summary>
        /// Copyコマンド実行時の処理を取得する
        /// </summary>
        protected abstract Action OnCopy { get; }

        /// <summary>
        /// Cutコマンド実行時の処理を取得する
        /// </summary>
        protected abstract Action<Guid> OnCut { get; }

        /// <summary>
        /// Pasteコマンド実行時の処理を取得する
        /// </summary>
        protected abstract Action<Option<Guid>> OnPaste { get; }

        /// <summary>
        /// Cut実行後の解除処理
        /// クリップボードにCutデータが残っている間に再びCutが行われた場合に呼ぶ
        /// </summary>
        protected abstract Action<Guid> OnCutRelease { get; }

        /// <summary>
        /// コピーが可能かを取得する
        /// </summary>
        public abstract bool CanCopy { get; }

        /// <summary>
        /// 削除が可能かを取得する
        /// </summary>
        public abstract bool CanCut { get; }

        /// <summary>
        /// ペーストが可能かを取得する
        /// </summary>
        public abstract bool CanPaste { get; }
    }
}
