/*
 * Backs the input-support dialog with an InputSupportManager. The constructor initializes the
 * manager for the current axis and takes a binary snapshot before any edit. Add and Remove change
 * the shape list, each guarded by an alert. Apply commits and asks the view to close. On any
 * close, CloseConfirmCommand compares the manager with the snapshot, may ask whether to discard
 * the changes, and restores the snapshot unless the dialog stays open.
 */
namespace Views.InputSupport.ViewModel
{
	using SyneRia.Extensions;
	using BrareTra;
	using BrareTra.UIKit;
	using ModelService;
	using ModelService.Component.InputSupport;
	using ModelService.Component.Project;
	using BrareTraService.MMvvmLight;
	using GalaSoft.MvvmLight;
	using GalaSoft.MvvmLight.Command;
	using GalaSoft.MvvmLight.Messaging;
	using System;
	using System.Collections.Generic;
	using System.Linq;

	public class InputSupportViewModel : SerializableObservableObject
	{
		private const int MaxInertia = 8;

		public InputSupportViewModel(InputSupportManager supportContent, MAxisSetting axisSetting, IMessenger messenger)
		{
			this.SupportContent = supportContent;
			this.SupportContent.Initialize(axisSetting);
			// The snapshot is taken after Initialize, so the axis setup belongs to the baseline
			// and does not count as a modification.
			this.InitialValue = supportContent.SerializeBinary();
			this.Messenger = messenger;
		}

		public static IEnumerable<InertiaAbs> InertiaList => ApplicationInfo.Inertias;

		public InputSupportManager SupportContent { get; }

		public IMessenger Messenger { get; }

		private byte[] InitialValue { get; }

		private bool IsModify => !this.SupportContent.EqualSerializeData(this.InitialValue.DeserializeBinary<InputSupportManager>());

		private bool IsApply { get; set; } = false;


		private bool _isOpen;
		public bool IsOpen
		{
			get { return _isOpen; }
			set { Set(ref _isOpen, value); }
		}

		private RelayCommand<string> _addCommand;
		public RelayCommand<string> AddCommand => _addCommand ?? (
			_addCommand = new RelayCommand<string>(e =>
			{
				this.IsOpen = false;

				// With 8 shapes listed, Count() is 8 >= 8 and the alert replaces the add; with 7
				// the add goes through, so the list never grows past 8 here.
				if (this.SupportContent.InputSupportData.InertiaList.Count() >= MaxInertia)
				{
					Action<string> yes = _ => { };
					AlertMessenger.Show(ModelService.AlertNo.CannotAddShape, yes);
					return;
				}

				this.SupportContent.Add(e);
			}));


		private RelayCommand _removeCommand;
		public RelayCommand RemoveCommand => _removeCommand ?? (
			_removeCommand = new RelayCommand(() =>
			{
				if (this.SupportContent.CanRemove == false) return;

				Action<string> yes = _ => this.SupportContent.Remove();
				Action<string> no = _ => { }; ;
				AlertMessenger.Show(ModelService.AlertNo.ConfirmDeleteShape, yes, no);
			}));


		private RelayCommand _applyCommand;
		public RelayCommand ApplyCommand => _applyCommand ?? (
			_applyCommand = new RelayCommand(() =>
			{
				this.SupportContent.Apply();
				// IsApply must be true before Close, because closing runs CloseConfirmCommand,
				// which would otherwise restore the snapshot over the applied data.
				this.IsApply = true;
				Close(this.Messenger);
			}));

		private System.Func<bool> _closeConfirmCommand;
		public System.Func<bool> CloseConfirmCommand => this._closeConfirmCommand ?? (
			this._closeConfirmCommand = () =>
			{
				if (this.IsApply) return true;

				// The flag is read right after Show returns, so only a no callback invoked before
				// Show returns can keep the dialog open.
				bool close = true;
				if (this.IsModify == true)
				{
					Action<string> yes = _ => { };
					Action<string> no = _ => close = false;
					AlertMessenger.Show(ModelService.AlertNo.ConfirmInputSupportCancel, yes, no);
				}

				if (close)
				{
					this.SupportContent.InputSupportData = this.InitialValue.DeserializeBinary<InputSupportManager>().InputSupportData;
				}

				return close;
			});

		private static void Close(IMessenger messenger)
		{
			messenger.Send(string.Empty, typeof(InputSupportViewModel));
		}
	}
}
