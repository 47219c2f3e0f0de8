/*
 * Shows alert dialogs in response to AlertMessage messages. Initialize prepares a lazily loaded
 * alert table from the profile's XML file and registers Show with the alert messenger against the
 * given window. Show picks an owner window, returns early when an alert view is already open, and
 * otherwise builds the dialog from the table entry for the message's alert number.
 */
using System;
using System.ServiceProcess;
using System.Windows;
using System.Linq;
using GalaSoft.MvvmLight.Messaging;
using SyneRia.Extensions;
using SyneRia.Extensions.Object;
using BrareTra.UIKit;

namespace Views
{
    /// <summary>
    /// アラートを制御するクラスです。
    /// </summary>
    public static class AlertController
    {
        /// <summary>
        /// アラート情報を保持する変数です。
        /// </summary>
        private static Lazy<AlertInfos> alerts;

        /// <summary>
        /// メインウインドウを初期化します。
        /// </summary>
        /// <param name="wnd">メインウインドウ</param>
        public static void Initialize(Window wnd)
        {
            // Deserialization waits until the first alert is shown, so a missing or unreadable
            // file is only noticed then.
            alerts = new Lazy<AlertInfos>(() => RuntimeSerializationExtensions.Deserialize<AlertInfos>(ModelService.ApplicationInfo.ProfilePath + @"Alert/AlertInfos.xml"));

            ((Messenger)AlertMessenger.Default).Register<AlertMessage>(wnd, msg => Show(msg));
        }

        /// <summary>
        /// アラートダイアログを表示します。
        /// </summary>
        /// <param name="msg">アラートデータ</param>
        private static void Show(AlertMessage msg)
        {
            var wnds =
                new System.Collections.Generic.List<Window>(Application.Current.Windows.OfType<Window>());

            var ownerWindow = wnds.Any(w => w.IsActive) ? wnds.Single((Window w) => w.IsActive) : wnds.First();
            // While an alert view is open, a new message is dropped rather than queued.
            if (wnds.Any(w => w is AlertView))
            {
                return;
            }

            AlertViewer alert = new AlertViewer(ownerWindow, alerts.Value[msg.AlertNo].Copy(), msg.SysMessage, msg.Option);
            alert.Show(msg.Commands?.ToArray());
        }
    }
}
