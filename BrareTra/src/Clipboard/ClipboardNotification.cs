/*
 * Relays Windows clipboard-change messages for one window to registered listeners. Start hooks the
 * window's message loop and adds it as a clipboard format listener. Each WM_CLIPBOARDUPDATE is
 * marked handled and sent through a private messenger carrying the window handle, which Register
 * subscribers receive as an IntPtr. Stop removes the listener and the hook and disposes the
 * source.
 */
using System;
using System.Windows.Interop;
using GalaSoft.MvvmLight.Messaging;

namespace BrareTra.Clipboard
{
	public sealed class ClipboardNotification
	{
		/// <summary>
		/// Single static instance; Stop acts on whichever instance the latest Start created.
		/// </summary>
		private static ClipboardNotification _clipboardNotification;

		private readonly IntPtr _handle;

		public static void Start(IntPtr handle)
		{
			_clipboardNotification = new ClipboardNotification(handle);
		}

		public static void Stop()
		{
			_clipboardNotification.Dispose();
		}

		public static void Register(object rep, Action<IntPtr> action)
		{
			messenger.Register(rep, action);
		}
		/// <summary>
		/// Private to this class, so only handlers added through Register receive these handle
		/// messages.
		/// </summary>
		static GalaSoft.MvvmLight.Messaging.Messenger messenger = new GalaSoft.MvvmLight.Messaging.Messenger();

		private HwndSource hwndSource = null;

		private ClipboardNotification(IntPtr handle)
		{
			_handle = handle;
			hwndSource = HwndSource.FromHwnd(handle);
			hwndSource.AddHook(WndProc);
			NativeMethods.AddClipboardFormatListener(handle);
		}

		private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
		{
			if (msg == NativeMethods.WM_CLIPBOARDUPDATE)
			{
				OnClipboardUpdated();
				handled = true;
			}
			// Returns zero for all messages; messages other than clipboard updates stay unhandled
			// and continue to normal window processing.
			return IntPtr.Zero;
		}

		private void OnClipboardUpdated()
		{
			messenger.Send(_handle);
		}

		private void Dispose()
		{
			NativeMethods.RemoveClipboardFormatListener(_handle);
			hwndSource.RemoveHook(WndProc);
			hwndSource.Dispose();
		}
	}
}
