/*
 * Drives the sending step of a license order and swaps what the bookmark displays according to the
 * outcome. The Send and offline commands lock the other order bookmarks and start a background job
 * through LicenseStatusVM.Model with a callback. Job notifications set the saved and sent flags,
 * and at TaskEnd they choose the success, verify-file or error content, or re-enable sending.
 * While the job runs, process notices are collected in SendNotices. After an online identifiers
 * order succeeds, a status refresh is queued that reports whether new licenses arrived.
 * CheckPossibilityToClose uses the same flags to pick a close prompt, and that prompt's buttons
 * close the content or only the prompt window.
 */
using DalbeBex.Common;
using DalbeBex.Content.DockWindows;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Content.DockWindows.Selectors;
using DalbeBex.Content.DockWindows.View;
using BridaZa.ElementySystemu.License.Status;
using BridaZa.MainContentGov.Ustawienia.Licenses.Newer.Controller;
using BridaZa.MainContentGov.Ustawienia.Licenses.Newer.View;
using Prism.Commands;
using Prism.Mvvm;
using System;

using System.Windows;
using System.Windows.Threading;

namespace BridaZa.MainContentGov.Ustawienia.Licenses.Newer.ViewModel
{
	public class LicenseOrderSendBookmarkVM : BindableBase, IBookmark, IContent, IControl, IControlCommand, IContentView
	{
		private readonly IOrderController _controller;

		public const string STATE_INFO_DEFAULT = "Zamówienie jest gotowe do wysłania.";

		private bool _isActive;

		/// <summary>
		/// Starts as this instance, so the bookmark shows LicenseOrderSendView through
		/// InnerTemplateSelector until a job result assigns one of the nested result view models.
		/// </summary>
		private IContentView _content;

		private string _stateInfoText;

		private string _stateErrorText;

		private bool _sendWasPressed;

		private string _sendNotices;

		private string _finalErrorMessage;

		public bool WasSavedToHistory { get; private set; }

		public bool WasSended { get; private set; }

		public bool DontShowCloseMessage { get; private set; }

		public ElementySystemu.License.Order.LicenseOrder Order => _controller.Order;

		public bool IsIdentifiersOrder => Order.OrderData.isIdentifiersOrder;

		public DelegateCommand SendCommand { get; set; }

		public DelegateCommand CloseCommand { get; set; }

		public DelegateCommand InternetNotAvailableCommand { get; set; }

		/// <summary>
		/// SendCommand and InternetNotAvailableCommand both observe this flag, so setting it to
		/// false disables both buttons while a job is starting or running.
		/// </summary>
		private bool _canPressSend = true;

		public bool CanPressSend
		{
			get
			{
				return _canPressSend;
			}
			private set
			{
				if (_canPressSend != value)
				{
					SetProperty(ref _canPressSend, value, "CanPressSend");
				}
			}
		}

		public bool SendWasPressed
		{
			get
			{
				return _sendWasPressed;
			}
			private set
			{
				if (_sendWasPressed != value)
				{
					SetProperty(ref _sendWasPressed, value, "SendWasPressed");
				}
			}
		}

		public string StateInfoText
		{
			get
			{
				return _stateInfoText;
			}
			private set
			{
				if (!string.Equals(_stateInfoText, value, StringComparison.Ordinal))
				{
					SetProperty(ref _stateInfoText, value, "StateInfoText");
				}
			}
		}

		public string StateErrorText
		{
			get
			{
				return _stateErrorText;
			}
			private set
			{
				if (!string.Equals(_stateErrorText, value, StringComparison.Ordinal))
				{
					SetProperty(ref _stateErrorText, value, "StateErrorText");
				}
			}
		}

		public string SendNotices
		{
			get
			{
				return _sendNotices;
			}
			private set
			{
				if (!string.Equals(_sendNotices, value, StringComparison.Ordinal))
				{
					SetProperty(ref _sendNotices, value, "SendNotices");
				}
			}
		}

		public string FinalErrorMessage
		{
			get
			{
				return _finalErrorMessage;
			}
			private set
			{
				if (!string.Equals(_finalErrorMessage, value, StringComparison.Ordinal))
				{
					SetProperty(ref _finalErrorMessage, value, "FinalErrorMessage");
				}
			}
		}

		/// <summary>
		/// Set by any LicensesUpdated notice during the refresh and read at TaskEnd; it is never
		/// reset, so one refresh per instance is assumed.
		/// </summary>
		private bool _wasNewLicense;

		private string _updateingStatusText = "...";

		public string UpdateingStatusText
		{
			get
			{
				return _updateingStatusText;
			}
			private set
			{
				if (!string.Equals(_updateingStatusText, value, StringComparison.Ordinal))
				{
					SetProperty(ref _updateingStatusText, value, "UpdateingStatusText");
				}
			}
		}

		public DockWindowContentSelector InnerTemplateSelector { get; }

		public LicenseOrderSendBookmarkVM(IOrderController controller)
		{
			_controller = controller;
			_content = this;
			SendCommand = new DelegateCommand(SendExecute).ObservesCanExecute(() => CanPressSend);
			CloseCommand = new DelegateCommand(CloseExecute);
			InternetNotAvailableCommand = new DelegateCommand(InternetNotAvailableExecute).ObservesCanExecute(() => CanPressSend);
			// The controller's outer selector maps this type to the inner host, which then uses
			// InnerTemplateSelector to pick a view for the current Content.
			controller.DataTemplateSelector.AddDataTemplate(typeof(LicenseOrderSendBookmarkVM), typeof(BCC_IContentHostInnerSelector));
			// Each type that Content can hold needs an entry here, or the inner host has no view
			// for it.
			InnerTemplateSelector = new DockWindowContentSelector();
			InnerTemplateSelector.AddDataTemplate(typeof(LicenseOrderSendBookmarkVM), typeof(LicenseOrderSendView));
			InnerTemplateSelector.AddDataTemplate(typeof(SendSuccessVM), typeof(OrderSendSuccessView));
			InnerTemplateSelector.AddDataTemplate(typeof(SendErrorVM), typeof(OrderSendErrorView));
			InnerTemplateSelector.AddDataTemplate(typeof(IdentifiersSendSuccessVM), typeof(IdentifiersOrderSendSuccessView));
			InnerTemplateSelector.AddDataTemplate(typeof(IdentifiersSaveVerifyFileVM), typeof(IdentifiersOrderSaveVerifyFileView));
			StateInfoText = "Zamówienie jest gotowe do wysłania.";
		}

		public void SendExecute()
		{
			SaveOrderToDatabaseRunThread(false);
		}

		private void InternetNotAvailableExecute()
		{
			SaveOrderToDatabaseRunThread(true);
		}

		/// <summary>
		/// Commands are disabled and the other bookmarks locked before the job starts, so the order
		/// cannot be edited or started twice. If AddOrderAndSendThread returns false, a retry
		/// message is shown and sending is enabled again. SendWasPressed stays true and no unlock
		/// call is made here.
		/// </summary>
		private void SaveOrderToDatabaseRunThread(bool offline)
		{
			CanPressSend = false;
			SendWasPressed = true;
			_controller.LockEditAndSummaryBookmark();
			LicenseJobCallback licenseJobCallback = new LicenseJobCallback();
			licenseJobCallback.OnJobNotify += ShowSendStatus_OnJobNotify;
			if (_controller.LicenseStatusVM.Model.AddOrderAndSendThread(Order.OrderData, offline, licenseJobCallback))
			{
				// Removing the handler before adding it keeps repeated attempts from subscribing
				// twice, which would append every notice twice.
				_controller.LicenseStatusVM.OnProcessNotice -= ShowSendStatus_OnProcessNotice;
				_controller.LicenseStatusVM.OnProcessNotice += ShowSendStatus_OnProcessNotice;
				StateInfoText = (IsIdentifiersOrder ? "Zapisywanie..." : "Wysyłanie...");
				StateErrorText = null;
				SendNotices = null;
			}
			else
			{
				MessageBox.Show("Proszę, odczekaj minutkę i spróbuj jeszcze raz.\n\nTrwa próba nawiązania połączenia z serwerem.", "Prośba", MessageBoxButton.OK, MessageBoxImage.Exclamation);
				CanPressSend = true;
			}
		}

		private void CloseExecute()
		{
			_controller.CloseOrder();
		}

		/// <summary>
		/// Saved and Sended only set flags that CheckPossibilityToClose reads later. Started and
		/// SavedAfterSend are ignored, and ImportantMessage is both stored and shown in a message
		/// box.
		/// </summary>
		private void ShowSendStatus_OnJobNotify(object sender, LicenseJobCallback.JobEventArg e)
		{
			if (e.JobNotified == LicenseStatusJobNotify.Started)
			{
				return;
			}
			if (e.JobNotified == LicenseStatusJobNotify.Saved)
			{
				WasSavedToHistory = true;
				return;
			}
			if (e.JobNotified == LicenseStatusJobNotify.Sended)
			{
				WasSended = true;
				return;
			}
			if (e.JobNotified == LicenseStatusJobNotify.SavedAfterSend)
			{
				return;
			}
			if (e.JobNotified == LicenseStatusJobNotify.ImportantMessage)
			{
				FinalErrorMessage = e.Message;
				MessageBox.Show(e.Message, "Uwaga", MessageBoxButton.OK, MessageBoxImage.Exclamation);
				return;
			}
			if (e.JobNotified == LicenseStatusJobNotify.TaskEnd)
			{
				// Unsubscribing here stops later notices from LicenseStatusVM from being appended
				// to this bookmark.
				_controller.LicenseStatusVM.OnProcessNotice -= ShowSendStatus_OnProcessNotice;
				// A TaskEnd notification is expected to carry a JobResultEventArg; if it does not,
				// the cast throws.
				if (((LicenseJobCallback.JobResultEventArg)e).JobResult == LicenseStatusJobResult.Finished)
				{
					// An offline identifiers order gets the verify-file content and no refresh. An
					// online identifiers order gets the success content and a status refresh. Any
					// other order gets SendSuccessVM.
					if (IsIdentifiersOrder)
					{
						if (Order.OrderData.offline)
						{
							Content = new IdentifiersSaveVerifyFileVM(this);
							return;
						}
						Content = new IdentifiersSendSuccessVM(this);
						// Queuing at Background priority runs the refresh only after the
						// dispatcher has handled higher-priority work. If there is no current
						// Application, the null-conditional skips the call.
						Application.Current?.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)RefreshLicensesState);
					}
					else
					{
						Content = new SendSuccessVM(this);
					}
					return;
				}
				StateInfoText = null;
				// When the saved order was aborted, the error content is shown and the close
				// prompt is suppressed. Otherwise an error text is shown and Send is enabled again
				// for a retry.
				if (((LicenseStatus)e.NotifiedBy).CurrentSavedOrder?.IsAborted() ?? false)
				{
					DontShowCloseMessage = true;
					Content = new SendErrorVM(this);
				}
				else
				{
					StateErrorText = "Wystąpił błąd, spróbuj wysłać ponownie.";
					CanPressSend = true;
				}
			}
		}

		/// <summary>
		/// Each non-empty notice is appended with a newline. For example, starting from null, the
		/// notices "A" and then "B" give "A" + NewLine + "B" + NewLine.
		/// </summary>
		private void ShowSendStatus_OnProcessNotice(object sender, ProcessNoticeEventArgs e)
		{
			if (!string.IsNullOrEmpty(e.Notice))
			{
				SendNotices = SendNotices + e.Notice + Environment.NewLine;
			}
			_ = e.StartedAction;
		}

		private void RefreshLicensesState()
		{
			// The refresh starts only if the wait for a running status update returns true within
			// the 3000 limit; otherwise nothing is started and UpdateingStatusText keeps "...".
			if (_controller.LicenseStatusVM.Model.WaitForUpdateStatusTaskEnd(3000L))
			{
				LicenseJobCallback licenseJobCallback = new LicenseJobCallback();
				licenseJobCallback.OnJobNotify += FinishUpdateStatus_OnJobNotify;
				_controller.LicenseStatusVM.Model.UpdateStatusThread(null, licenseJobCallback, false, false);
			}
		}

		/// <summary>
		/// Started shows the checking text, and LicensesUpdated sets the flag and shows the
		/// downloaded text. At TaskEnd the not-downloaded text is shown only if no update arrived,
		/// and every other notice is ignored.
		/// </summary>
		private void FinishUpdateStatus_OnJobNotify(object sender, LicenseJobCallback.JobEventArg e)
		{
			if (e.JobNotified == LicenseStatusJobNotify.Started)
			{
				UpdateingStatusText = "Sprawdzam czy są licencje do pobrania...";
				return;
			}
			if (e.JobNotified == LicenseStatusJobNotify.LicensesUpdated)
			{
				_wasNewLicense = true;
				UpdateingStatusText = "Nowe licencje zostały pobrane.";
				return;
			}
			if (e.JobNotified == LicenseStatusJobNotify.Sended || !(e.JobNotified == LicenseStatusJobNotify.TaskEnd))
			{
				return;
			}
			if (!_wasNewLicense)
			{
				UpdateingStatusText = "Nowe licencje nie zostały pobrane.";
			}
		}

		/// <summary>
		/// Returning null lets the bookmark close without a prompt. With DontShowCloseMessage set,
		/// or when the order was saved and sent with no update running, the result is null. An
		/// unsaved order gets a Yes/No cancel prompt. A saved order with a running update gets a
		/// wait message. If the order was saved but not sent, a message about the saved order
		/// replaces that wait message, and DontShowCloseMessage is set so the next close goes
		/// through silently.
		/// </summary>
		public IControlContent CheckPossibilityToClose()
		{
			MessageBoxVM messageBoxVM = null;
			if (!DontShowCloseMessage)
			{
				if (WasSavedToHistory)
				{
					if (_controller.LicenseStatusVM.Model.IsUpdateStatusTaskdRunning())
					{
						messageBoxVM = new MessageBoxVM("Poczekaj, wysyłanie zamówienia w toku.", "Informacja", MessageBoxButton.OK);
					}
					if (!WasSended)
					{
						DontShowCloseMessage = true;
						if (Content is IdentifiersSaveVerifyFileVM)
						{
							messageBoxVM = new MessageBoxVM("Zamówienie zostało zapisane do historii zamówień i będzie czekać, do czasu wgrania pliku licencyjnego.\n\nJeśli odzyskasz dostęp do Internetu możesz spróbować wysłać je ponownie przyciskając akcję 'Wyślij ponownie'", "Informacja", MessageBoxButton.OK);
						}
						else
						{
							messageBoxVM = new MessageBoxVM("Zamówienie zostało zapisane do historii zamówień.\n\nJeśli odzyskasz odstęp do Internetu spróbuj wysłać je ponownie przyciskając akcję 'Wyślij ponownie'.\nMożesz także zapisać plik weryfikacyjny i skorzystać z aktywacji offline.", "Informacja", MessageBoxButton.OK);
						}
					}
				}
				else
				{
					messageBoxVM = new MessageBoxVM("Czy na pewno chcesz anulować składanie zamówienia?", "Składanie zamówienia", MessageBoxButton.YesNo);
				}
			}
			if (messageBoxVM != null)
			{
				messageBoxVM.ButtonAction += MsgBox_ButtonAction;
			}
			return messageBoxVM;
		}

		private void MsgBox_ButtonAction(object sender, MessageBoxResultReturn e)
		{
			// The handler only acts when the controller is a DockWindowBookmarksController. OK or
			// Yes suppresses further prompts and closes the whole content; any other result, such
			// as No, closes only the inner prompt window.
			if (!(_controller is DockWindowBookmarksController dockWindowBookmarksController))
			{
				return;
			}
			switch (e.Result)
			{
			case MessageBoxResult.OK:
			case MessageBoxResult.Yes:
				DontShowCloseMessage = true;
				dockWindowBookmarksController.CloseContent();
				return;
			}
			dockWindowBookmarksController.InnerWindowClose();
		}

		public string Title => "Wysyłanie";

		private string _description;

		public string Description
		{
			get
			{
				return _description;
			}
			set
			{
				if (!string.Equals(_description, value, StringComparison.Ordinal))
				{
					SetProperty(ref _description, value, "Description");
				}
			}
		}

		public bool BookmarkIsActive
		{
			get
			{
				return _isActive;
			}
			set
			{
				if (_isActive != value)
				{
					SetProperty(ref _isActive, value, "BookmarkIsActive");
				}
			}
		}

		public IContentView Content
		{
			get
			{
				return _content;
			}
			private set
			{
				if (!object.Equals(_content, value))
				{
					SetProperty(ref _content, value, "Content");
				}
			}
		}

		/// <summary>
		/// The getter reads the controller's style. The setter stores nothing and only raises a
		/// change notice when the value differs from the controller's.
		/// </summary>
		StyleResourcesType IContent.CurrentStyleType
		{
			get
			{
				return _controller.CurrentStyleType;
			}
			set
			{
				if (((IContent)this).CurrentStyleType != value)
				{
					OnPropertyChanged("CurrentStyleType");
				}
			}
		}

		/// <summary>
		/// The nested result view models keep Parent so their views can bind back to this
		/// bookmark's state and order.
		/// </summary>
		public class SendSuccessVM : IContentView
		{
			public LicenseOrderSendBookmarkVM Parent { get; }

			public SendSuccessVM(LicenseOrderSendBookmarkVM parent)
			{
				Parent = parent;
			}
		}

		public class IdentifiersSendSuccessVM : IContentView
		{
			public LicenseOrderSendBookmarkVM Parent { get; }

			public IdentifiersSendSuccessVM(LicenseOrderSendBookmarkVM parent)
			{
				Parent = parent;
			}
		}

		/// <summary>
		/// This content is shown after an offline identifiers order so the user can save the
		/// verification file.
		/// </summary>
		public class IdentifiersSaveVerifyFileVM : BindableBase, IContentView
		{
			private string _fileName;

			public LicenseOrderSendBookmarkVM Parent { get; }

			public string FileName
			{
				get
				{
					return _fileName;
				}
				set
				{
					if (!string.Equals(_fileName, value, StringComparison.Ordinal))
					{
						SetProperty(ref _fileName, value, "FileName");
					}
				}
			}

			private DelegateCommand _saveVerifyFileCommand;

			public DelegateCommand SaveVerifyFileCommand
			{
				get
				{
					return _saveVerifyFileCommand;
				}
				set
				{
					if (!object.Equals(_saveVerifyFileCommand, value))
					{
						_saveVerifyFileCommand = value;
						OnPropertyChanged("SaveVerifyFileCommand");
					}
				}
			}

			public IdentifiersSaveVerifyFileVM(LicenseOrderSendBookmarkVM parent)
			{
				Parent = parent;
				SaveVerifyFileCommand = new DelegateCommand(SaveVerifyFileExecute);
			}

			private void SaveVerifyFileExecute()
			{
				// The model's GUI save is asked to write the model's CurrentSavedOrder data, not
				// this bookmark's Order. FileName receives the chosen name on success and null on
				// failure or cancel.
				if (Parent._controller.LicenseStatusVM.Model.SaveOrderToFileGUI(Parent._controller.LicenseStatusVM.Model.CurrentSavedOrder.OrderData, out var fname))
				{
					FileName = fname;
				}
				else
				{
					FileName = null;
				}
			}
		}

		public class SendErrorVM : IContentView
		{
			public LicenseOrderSendBookmarkVM Parent { get; }

			public SendErrorVM(LicenseOrderSendBookmarkVM parent)
			{
				Parent = parent;
			}
		}
	}
}
