/*
 * Shows a message box that offers three ways to obtain a licence: order one, type in an
 * identifier, or load one from a file. The constructor builds a LicenseWindowMethods helper from
 * the current user's licence status and stores the document type code. Each command first hands
 * its action to that helper and then closes the dock window hosting this message. None of the
 * commands has a CanExecute check, so all three are always enabled.
 */
using System;
using System.Windows;
using DalbeBex.Content.DockWindows;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Resources.Lang.TextDict;
using BridaZa.ElementySystemu.Authorization;
using BridaZa.ElementySystemu.License.Status;
using BridaZa.MainContentGov.Ustawienia.Licenses;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Services;
using Prism.Commands;

namespace BridaZa.DataGov.Access
{
    public class LastLicenceNumberMessageBoxVM :
        MessageBoxVM
    {
        /// <summary>
        /// Created once in the constructor with the licence status taken from the user identity,
        /// and shared by all three commands.
        /// </summary>
        private readonly LicenseWindowMethods licenseWindow;

        private DelegateCommand orderLicenceCommand;
        public DelegateCommand OrderLicenceCommand
        {
            get => orderLicenceCommand;
            private set
            {
                if (Equals(orderLicenceCommand, value))
                    return;

                SetProperty(ref orderLicenceCommand, value);
            }
        }

        private DelegateCommand writeNumberCommand;
        public DelegateCommand WriteNumberCommand
        {
            get => writeNumberCommand;
            private set
            {
                if (Equals(writeNumberCommand, value))
                    return;

                SetProperty(ref writeNumberCommand, value);
            }
        }

        private DelegateCommand loadFromFileCommand;
        public DelegateCommand LoadFromFileCommand
        {
            get => loadFromFileCommand;
            private set
            {
                if (Equals(loadFromFileCommand, value))
                    return;

                SetProperty(ref loadFromFileCommand, value);
            }
        }

        /// <summary>
        /// Holds the code of the document type the licence prompt was raised for.
        /// </summary>
        private string documentTypeCode;
        public string DocumentTypeCode
        {
            get { return documentTypeCode; }
            set
            {
                // An ordinal-equal value returns early and raises no notification.
                if (String.Equals(documentTypeCode, value, StringComparison.Ordinal))
                    return;

                SetProperty(ref documentTypeCode, value);
            }
        }
        private IBridaZaWindow bridaZaWindow;
        private IDockWindowWithInnerWindow dockWindow;

        public LastLicenceNumberMessageBoxVM(IBridaZaWindow bridaZa, IDockWindowWithInnerWindow innerWindow, DocumentType dt) : base(LanguageDict.GetText("txtLicenceBrokenTitle"), LanguageDict.GetText("txtLicenceSelect"))
        {
            bridaZaWindow = bridaZa;
            // The cast requires LicenseStatusH to be convertible to LicenseStatus; the third
            // argument is passed as null.
            licenseWindow = new LicenseWindowMethods(bridaZaWindow, (LicenseStatus)bridaZa.UserIdentity.LicenseStatusH, null);
            dockWindow = innerWindow;
            DocumentTypeCode = dt.Code;

            // No CanExecute delegate is supplied, so these commands are always executable.
            OrderLicenceCommand = new DelegateCommand(OrderLicenceExecute);
            WriteNumberCommand = new DelegateCommand(WriteNumberExecute);
            LoadFromFileCommand = new DelegateCommand(LoadFromFileExecute);
        }

        /// <summary>
        /// The licence action is called first and the dock window is closed only after it returns.
        /// </summary>
        private void LoadFromFileExecute()
        {
            licenseWindow?.LoadLicenseFromFile();
            RemoveDockWindow();
        }

        private void WriteNumberExecute()
        {
            // Asks the helper to open the window for typing in a licence identifier, then closes
            // this message's dock window.
            licenseWindow?.ShowInputLicenseIdentifierWindows();
            RemoveDockWindow();
        }

        private void OrderLicenceExecute()
        {
            // Asks the helper to open the licence-ordering window, then closes this message's dock
            // window.
            licenseWindow?.ShowOrderLicenseWindow();
            RemoveDockWindow();
        }

        /// <summary>
        /// Closes the study's dock window the message stands in (a DockWindow; any other type makes
        /// this cast throw InvalidCastException).
        /// </summary>
        private void RemoveDockWindow()
        {
            ((DockWindow)dockWindow).Close(this);
        }
    }
}
