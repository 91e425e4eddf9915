using System;
using System.Collections;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using BridaZa.ElementySystemu.License.Com;
using Prism.Mvvm;

namespace BridaZa.ElementySystemu.License.Order
{
    /// <summary>
    /// One licence identifier row of an identifiers order. A typed identifier is checked in the background
    /// (CheckingTask): through the program's licence helper (CheckInternetCon.Check), then against the licences
    /// the database already has. Rows made for a summary (no order) are only shown.
    /// </summary>
    public class IdentifierOrderItemVM : BindableBase, INotifyDataErrorInfo
    {
        private readonly LicenseOrder _order;
        private readonly SynchronizationContext _context;
        private volatile string _error;

        public LicenseOrderData.SendIdentifierItem Item { get; }

        public IdentifierOrderItemVM(LicenseOrder order, LicenseOrderData.SendIdentifierItem item)
        {
            _order = order;
            Item = item;
            _context = SynchronizationContext.Current;
        }

        public string Identifier
        {
            get => Item.licenseIdentifier;
            set
            {
                var text = string.IsNullOrWhiteSpace(value) ? null : string.Concat(value.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)).ToUpperInvariant();
                if (string.Equals(Item.licenseIdentifier, text, StringComparison.Ordinal))
                    return;
                Item.licenseIdentifier = text;
                RaisePropertyChanged(nameof(Identifier));
                StartCheck(text);
            }
        }

        public string ModuleSymbol => Item.moduleSymbol;

        /// <summary>The check of the identifier last typed; null when nothing was checked.</summary>
        public Task CheckingTask { get; private set; }

        public string Error => _error;

        private void StartCheck(string identifier)
        {
            SetError(null);
            if (_order == null || identifier == null)
            {
                CheckingTask = null;
                return;
            }
            CheckingTask = Task.Run(() =>
            {
                string error;
                try
                {
                    string checkedIdentifier = identifier;
                    if (!CheckInternetCon.Check(ref checkedIdentifier))
                        error = "Nieprawidłowy identyfikator licencji.";
                    else if (_order.LicenseStatus?.FindLicense(identifier) != null)
                        error = "Ten identyfikator licencji został już wykorzystany.";
                    else
                        error = null;
                }
                catch (Exception e)
                {
                    error = e.Message;
                }
                // A newer identifier typed meanwhile has its own check.
                if (string.Equals(Item.licenseIdentifier, identifier, StringComparison.Ordinal))
                    SetError(error);
            });
        }

        /// <summary>
        /// The error is set at once (the order's checks read it after waiting for the task); the views are told on the
        /// thread that made the row.
        /// </summary>
        private void SetError(string error)
        {
            if (string.Equals(_error, error, StringComparison.Ordinal))
                return;
            _error = error;
            void notify()
            {
                ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(nameof(Identifier)));
                RaisePropertyChanged(nameof(HasErrors));
                RaisePropertyChanged(nameof(Error));
            }
            if (_context != null && _context != SynchronizationContext.Current)
                _context.Post(_ => notify(), null);
            else
                notify();
        }

        #region INotifyDataErrorInfo
        public bool HasErrors => _error != null;

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public IEnumerable GetErrors(string propertyName)
        {
            if (_error != null && (string.IsNullOrEmpty(propertyName) || propertyName == nameof(Identifier)))
                return new[] { _error };
            return Array.Empty<string>();
        }
        #endregion
    }
}
