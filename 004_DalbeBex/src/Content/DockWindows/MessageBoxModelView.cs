/*
 * View model of an in-window message box: it holds a title and text and fills a bottom menu bar
 * with buttons matching a MessageBoxButton value. Each button runs a DelegateCommand that raises
 * ButtonAction with its MessageBoxResult, and Cancel runs the closest existing button, so closing
 * the window still reports a result. Subclasses change the outcome by overriding ButtonExecute or
 * CanButtonExecute.
 */
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Content.DockWindows.MenuBar;
using DalbeBex.Content.DockWindows.MenuBar.MenuItems;
using DalbeBex.Resources.Lang;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Windows;

namespace DalbeBex.Content.DockWindows {
	public class MessageBoxModelView : BindableBase, IControlContent, IControlContentEvent, IControlCommand {
		#region Properties

		private string title;
		/// <summary>
		/// Ordinal comparison treats a value that differs only in case as a change, which raises a
		/// notification.
		/// </summary>
		public string Title { get => title; protected set { if (string.Equals(title, value, StringComparison.Ordinal)) return; SetProperty(ref title, value); } }

		private string text;
		public string Text { get => text; protected set { if (string.Equals(text, value, StringComparison.Ordinal)) return; SetProperty(ref text, value); } }

		private DelegateCommand _ButtonCommandOK;
		private DelegateCommand _ButtonCommandYes;
		private DelegateCommand _ButtonCommandNo;
		private DelegateCommand _ButtonCommandCancel;

		/// <summary>
		/// Only the button constructor sets these commands; a null command marks an absent button,
		/// and Cancel relies on that.
		/// </summary>
		protected DelegateCommand ButtonCommandOK { get => _ButtonCommandOK; set { if (Equals(_ButtonCommandOK, value)) { return; } _ButtonCommandOK = value; OnPropertyChanged(); } }
		protected DelegateCommand ButtonCommandYes { get => _ButtonCommandYes; set { if (Equals(_ButtonCommandYes, value)) { return; } _ButtonCommandYes = value; OnPropertyChanged(); } }
		protected DelegateCommand ButtonCommandNo { get => _ButtonCommandNo; set { if (Equals(_ButtonCommandNo, value)) { return; } _ButtonCommandNo = value; OnPropertyChanged(); } }
		protected DelegateCommand ButtonCommandCancel { get => _ButtonCommandCancel; set { if (Equals(_ButtonCommandCancel, value)) { return; } _ButtonCommandCancel = value; OnPropertyChanged(); } }

		/// <inheritdoc/>
		public MenuBarModelView TopMenuBar => null;

		private MenuBarModelView _BottomMenuBar;
		/// <inheritdoc/>
		public MenuBarModelView BottomMenuBar {
			get => _BottomMenuBar;
			protected set { if (Equals(_BottomMenuBar, value)) { return; } _BottomMenuBar = value; OnPropertyChanged(); }
		}

		private IDockWindowController _Controller;
		/// <inheritdoc/>
		public IDockWindowController Controller { get => _Controller; internal set { if (Equals(_Controller, value)) { return; } _Controller = value; OnPropertyChanged(); } }

		/// <inheritdoc/>
		public event EventHandler<MessageBoxResult> ButtonAction;
		#endregion

		#region Constructors
		/// <summary>
		/// Creates a box without buttons: the bar stays empty and Cancel finds no command to run.
		/// </summary>
		public MessageBoxModelView(string text, string caption) {
			this.BottomMenuBar = new MenuBarModelView();
			this.Title = caption;
			this.Text = text;
		}
		public MessageBoxModelView(string text) : this(text, null) { }
		/// <summary>
		/// Adds the buttons in a fixed order, all centered: OK, then Yes and No, then Cancel. For
		/// example YesNoCancel gives Yes, No, Cancel, and OKCancel gives OK, Cancel.
		/// </summary>
		public MessageBoxModelView(string text, string caption, MessageBoxButton button) : this(text, caption) {
			MessageBoxButton _msgButton = button;
			// Replaces the bar made by the chained constructor, so only the buttons added below
			// appear.
			this.BottomMenuBar = new MenuBarModelView();
			if (_msgButton == MessageBoxButton.OK || _msgButton == MessageBoxButton.OKCancel) {
				ButtonCommandOK = new DelegateCommand(() => ButtonExecute(MessageBoxResult.OK), () => CanButtonExecute(MessageBoxResult.OK));
				// Captions come from the language dictionary, so they follow the current language.
				BottomMenuBar.AddItem(new ButtonItem() { Text = Resources.Lang.TextDict.LanguageDict.GetText("txt.DalbeBex.Control.MessageBox.ButtonOK"), Command = ButtonCommandOK }, MenuPositionEnum.Center);

			}
			if (_msgButton == MessageBoxButton.YesNo || _msgButton == MessageBoxButton.YesNoCancel) {
				ButtonCommandYes = new DelegateCommand(() => ButtonExecute(MessageBoxResult.Yes), () => CanButtonExecute(MessageBoxResult.Yes));
				ButtonCommandNo = new DelegateCommand(() => ButtonExecute(MessageBoxResult.No), () => CanButtonExecute(MessageBoxResult.No));

				BottomMenuBar.AddItem(new ButtonItem() { Text = Resources.Lang.TextDict.LanguageDict.GetText("txt.DalbeBex.Control.MessageBox.ButtonYes"), Command = ButtonCommandYes }, MenuPositionEnum.Center);
				BottomMenuBar.AddItem(new ButtonItem() { Text = Resources.Lang.TextDict.LanguageDict.GetText("txt.DalbeBex.Control.MessageBox.ButtonNo"), Command = ButtonCommandNo }, MenuPositionEnum.Center);
			}
			if (_msgButton == MessageBoxButton.OKCancel || _msgButton == MessageBoxButton.YesNoCancel) {
				ButtonCommandCancel = new DelegateCommand(() => ButtonExecute(MessageBoxResult.Cancel), () => CanButtonExecute(MessageBoxResult.Cancel));
				BottomMenuBar.AddItem(new ButtonItem() { Text = Resources.Lang.TextDict.LanguageDict.GetText("txt.DalbeBex.Control.MessageBox.ButtonCancel"), Command = ButtonCommandCancel }, MenuPositionEnum.Center);

			}

		}
		#endregion

		#region IControlCommand implementation
		/// <inheritdoc/>
		public virtual void Cancel() {
			// Prefers Cancel, then No, then OK: a YesNo box reports No and an OK box reports OK.
			if (ButtonCommandCancel != null) {
				ButtonCommandCancel.Execute();
				return;
			}
			if (ButtonCommandNo != null) {
				ButtonCommandNo.Execute();
				return;
			}

			if (ButtonCommandOK != null) {
				ButtonCommandOK.Execute();
				return;
			}
		}
		/// <inheritdoc/>
		protected virtual void ButtonExecute(MessageBoxResult result) {
			// Listeners get this instance as sender; with no listener attached, a click has no
			// effect.
			ButtonAction?.Invoke(this, result);
		}
		/// <inheritdoc/>
		protected virtual bool CanButtonExecute(MessageBoxResult sender) {
			// Every button is enabled here; an override can disable a result by returning false.
			return true;
		}
		#endregion

		#region IControlCommand, IControlContentEvent implementation
		private object _Parameter;
		/// <summary>
		/// Holds any caller data that goes with the box; assigning an equal value raises no change
		/// notice.
		/// </summary>
		public object Parameter { get => _Parameter; set { if (Equals(_Parameter, value)) { return; } SetProperty(ref _Parameter, value); } }
		#endregion

		#region interfaces
		/// <inheritdoc/>
		public void Initialize() { }
		/// <inheritdoc/>
		public void RefreshData() { }
		/// <inheritdoc/>
		public void RefreshContent() { }
		#endregion

	}
}
