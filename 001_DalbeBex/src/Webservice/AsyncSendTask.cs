/*
 * Runs one web-service exchange on a background thread and reports back on the WPF application
 * dispatcher. BeginSend builds the task, turns the data into a JObject, stores both callbacks and
 * starts the thread. SendThread calls SendJO, stores the reply in Received and queues
 * InvokeByApplicationDispatcher, which picks onSuccess or onError. Abort shares the cancellation
 * token with the running thread.
 */
using DalbeBex.Diagnostic;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace DalbeBex.Webservice
{
    /// <summary>
    /// Służy do zarządzania zadaniem asynchronicznego przesyłania i odbierania danych poprzez webservice (wątek).
    /// </summary>
    public class AsyncSendTask
	{
		/// <summary>
		/// <see cref="DalbeBex.Webservice.DitWebService"/>
		/// </summary>
		public DitWebService WebService { get; private set; }

		/// <summary>
		/// Adres do wysłania danych.
		/// </summary>
		public Uri Uri { get; private set; }

		/// <summary>
		/// Klucz określający czy zgodnie z ustawieniami otoczenia tworzenie połączenia ma czekać na ustawienie zabezpieczonego połączenia.
		/// </summary>
		public bool OnlySecure { get; private set; }
		/// <summary>
		/// Wysyłane dane.
		/// </summary>
		public JObject Sended { get; private set; }

		/// <summary>
		/// Odebrane dane.
		/// </summary>
		public JObject Received { get; private set; }

		public bool IsAlive
		{
			// Becomes false right after Abort, because Abort clears _thread even while the worker
			// may still be running.
			get { return _thread != null && _thread.IsAlive; }
		}
		
		/// <summary>
		/// Przerywa zadanie 
		/// </summary>
		public void Abort()
		{
			if (_thread != null) {
				// Cancelling does not stop SendJO. The worker checks the token only after the
				// reply arrives, and then it skips the success callback. An exception is still
				// passed to onError.
				_cancellationTokenSource.Cancel();
				_cancellationTokenSource = null;
				_thread = null;
			}
		}

		public static AsyncSendTask BeginSend(DitWebService webService, Uri uri, Dictionary<string, object> data, bool onlySecure, Action<AsyncSendTask> onSuccess, Action<AsyncSendTask, Exception> onError)
		{
			AsyncSendTask asyncSendTask = new AsyncSendTask {
				WebService = webService,
				Uri = uri,
				OnlySecure = onlySecure,
			};
			asyncSendTask.Sended = (data != null) ? JObject.FromObject(data) : null;
			asyncSendTask._onSuccess = onSuccess;
			asyncSendTask._onError = onError;
			// The thread starts before the task is returned, so a very fast reply can queue its
			// callback before the caller holds the reference. The callback itself runs later, on
			// the dispatcher.
			asyncSendTask._startThread();
			return asyncSendTask;
		}

		#region Private Members
		/// <summary>
		/// Private, so instances can only come from BeginSend, which also starts the thread.
		/// </summary>
		private AsyncSendTask()
		{
		}

		private Thread _thread = null;
		private CancellationTokenSource _cancellationTokenSource = null;

		private Action<AsyncSendTask> _onSuccess = null;
		private Action<AsyncSendTask, Exception> _onError = null;

		/// <summary>
		/// Runs on the UI thread. A null exception means success. Any exception thrown by a
		/// callback is logged and shown instead of being lost in the dispatcher.
		/// </summary>
		private void InvokeByApplicationDispatcher(Exception exception)
		{
			try {
				if (exception == null) {
					if (_onSuccess != null) _onSuccess(this);
				}
				else {
					if (_onError != null) _onError(this, exception);
				}
			}
			catch (Exception ex) {
				LogFile.Report(TraceEventType.Error, ex);
				MessageBox.Show("AsyncSendTask: " + ex.Message, "Internal error", MessageBoxButton.OK, MessageBoxImage.Error);
			}
		}

		private void SendThread(object o)
		{
			// Takes the token, not the source, so the worker keeps it even after Abort sets the
			// source to null.
			CancellationToken cancellationToken = (CancellationToken)o;
			try {
				this.Received = WebService.SendJO(Uri, Sended, OnlySecure);
				if (cancellationToken.IsCancellationRequested) return;
				// If there is no current Application, nothing is dispatched and neither callback
				// runs.
				Application.Current?.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
					new Action<Exception>(InvokeByApplicationDispatcher), null);
			}
			catch (Exception ex) {
				LogFile.Report(TraceEventType.Error, ex);
				Application.Current?.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
					new Action<Exception>(InvokeByApplicationDispatcher), ex);
			}
		}

		private void _startThread()
		{
			this._cancellationTokenSource = new CancellationTokenSource();
			this._thread = new Thread(SendThread);
			this._thread.IsBackground = true;
			this._thread.Start(this._cancellationTokenSource.Token);
		}

		#endregion Private Members
	}
}
