/*
 * Downloads the license price list from the web service once the bookmark is created and hands the
 * parsed result to the order controller. Loading is queued on the UI dispatcher at background
 * priority, and the asynchronous send calls back with either success or an error. On success the
 * JSON is parsed into a LicenseOrderPriceList and turned into order items; the order is then
 * marked online and the controller is notified. Any failure shows an error message together with a
 * retry command that repeats the whole load, and OnClosed aborts a request still in flight.
 */
using DalbeBex.Content.DockWindows;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Resources.Lang;
using DalbeBex.Webservice;
using BridaZa.ElementySystemu.License.Order;
using BridaZa.MainContentGov.Ustawienia.Licenses.Newer.Controller;
using BridaZa.Stuff.Exceptions;
using BridaZa.WebserviceManager.Workers;
using Newtonsoft.Json.Linq;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace BridaZa.MainContentGov.Ustawienia.Licenses.Newer.ViewModel
{
    public class LoadingPriceListBookmarkVM : BindableBase, IBookmark
    {
        private LicenseOrderDockWindowController _controller;
        /// <summary>
        /// Holds the pending request and is cleared in both callbacks, so OnClosed aborts only a
        /// request that has not yet finished.
        /// </summary>
        private AsyncSendTask _AsyncSendPriceList;

        private bool _showError;
        private string _errorText;

        public bool ShowError
        {
            get => _showError;
            set
            {
                if (_showError == value)
                    return;
                _showError = value;
                RaisePropertyChanged(nameof(ShowError));
            }
        }

        public string ErrorMessage
        {
            get => _errorText;
            set
            {
                if (string.Equals(_errorText, value, StringComparison.Ordinal))
                    return;
                _errorText = value;
                RaisePropertyChanged(nameof(ErrorMessage));
            }
        }

        private DelegateCommand _tryAgainCommand;
        public DelegateCommand TryAgainCommand
        {
            get => _tryAgainCommand;
            set
            {
                if (Equals(_tryAgainCommand, value))
                    return;
                _tryAgainCommand = value;
                RaisePropertyChanged(nameof(TryAgainCommand));
            }
        }


        public LoadingPriceListBookmarkVM(LicenseOrderDockWindowController controller)
        {
            _controller = controller;

            TryAgainCommand = new DelegateCommand(TryAgainExecute);

            // Deferring the first load lets the constructor return before the request starts, and
            // dispatcher work at higher priority runs first.
            Application.Current.Dispatcher.BeginInvoke(new Action(StartLoadPriceLict), DispatcherPriority.Background);
        }



        public void TryAgainExecute()
        {
            StartLoadPriceLict();
        }

        #region system web
        private void StartLoadPriceLict()
        {
            // Hides the error from an earlier attempt before a retry starts.
            ShowError = false;

            // The setting is read on each attempt, so a change made between retries applies to the
            // next request.
            bool securedWebServiceEncryption = _controller.BridaZaWindow.UserIdentity.Settings.GetValue<bool>("SystemOnlySecureHttpConnect");

            var kkwebservice = new BridazaWebservice(_controller.BridaZaConfig, DalbeBex.Diagnostic.LogFile.Instance, DalbeBex.Resources.Lang.TextDict.LanguageDict.Instance, false);

            _AsyncSendPriceList = kkwebservice.AsyncSend(_controller.BridaZaConfig.WebPageBridaZaWsPriceList, null, securedWebServiceEncryption,
                LoadPriceList_Success, LoadPriceList_Error);
        }
        private void LoadPriceList_Success(AsyncSendTask ast)
        {
            _AsyncSendPriceList = null;
            // This blocks the thread running the callback for half a second before the response is
            // processed.
            Thread.Sleep(500);//sleep it's only to see change of picture

            ProcessRAWPriceList(ast.Received);
        }
        private void LoadPriceList_Error(AsyncSendTask ast, Exception e)
        {
            _AsyncSendPriceList = null;

            ShowErrorLoadPriceList(e);
        }


        private void ShowErrorLoadPriceList(Exception e)
        {
            ShowError = true;
            // The displayed text comes from MessageAndInner with a line break as the separator.
            ErrorMessage = e.MessageAndInner(Environment.NewLine);
        }

        private void ProcessRAWPriceList(JObject webReceive)
        {
            LicenseOrderPriceList priceList = new LicenseOrderPriceList();
            try
            {
                // A missing key gives null and raises err_PriceList_NotExist below, while a value
                // that is not a JSON object fails the cast and ends in the general catch.
                JObject jPriceList = (JObject)webReceive["priceList"];

                if (jPriceList == null)
                    throw new KException(ErrorCodes.err_PriceList_NotExist);

                priceList.LoadFromJson(jPriceList);

                _controller.Order.CreateOrderItemsFromPriceList(priceList);
            }
            catch (KException e)
            {
                ShowErrorLoadPriceList(e);
                return;
            }
            catch (Exception e)
            {
                ShowErrorLoadPriceList(new KException(ErrorCodes.err_PriceList_ProcessRAW, e));
                return;
            }

            // This is reached only when parsing and item creation both succeeded, and the order is
            // marked online before the controller receives the full response.
            _controller.Order.OrderData.offline = false;

            _controller.NotifyPriceListLoaded(webReceive);
        }

        public void OnClosed()
        {
            // The field is null when no request is pending or the last one finished, so closing
            // after completion does nothing.
            if (_AsyncSendPriceList != null)
                _AsyncSendPriceList.Abort();
        }

        #endregion system web

        #region IBookmark interface

        public string Title => "Pobieranie cennika";
        private string _description;
        public string Description
        {
            get => _description;
            set
            {
                if (string.Equals(_description, value, StringComparison.Ordinal))
                    return;
                _description = value;
                RaisePropertyChanged(nameof(Description));
            }
        }

        public bool BookmarkIsActive { get => true; }
        #endregion IBookmark interface
    }
}
