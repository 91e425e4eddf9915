using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using BridaZa.Authentication.Features.Employees.ViewModels;
using BridaZa.Authentication.Features.Employees.Views;
using BridaZa.DataGov.BadanieContent;
using BridaZa.Documents.General.Extensions;
using BridaZa.MainContentGov.Badania.Utility.Model.Manager;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Providers.Users;

namespace BridaZa.MainContentGov.Badania.Utility.Model
{
    /// <summary>
    /// The user's settings a document needs before it can be made: the certificate number of its
    /// study type. CertyfikatAction shows the certificate form when the user lacks it; when the form
    /// closes, Content becomes null and Status tells whether it was saved or cancelled.
    /// </summary>
    public class ModelSettingUser : IModel, INotifyPropertyChanged
    {
        public const string STATUS_SAVE_ACTION = "save";
        public const string STATUS_CANCEL_ACTION = "cancel";

        private readonly BCC_FrameWindows _frame;
        private FrameworkElement _content;

        public ModelSettingUser(BCC_FrameWindows frame)
        {
            _frame = frame;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ModelContentManager ModelWindowManager => _frame?.ModelWindowManager;

        public FrameworkElement Content
        {
            get => _content;
            private set
            {
                _content = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Content)));
            }
        }

        /// <summary>
        /// Whether the form offers to cancel (then the document opens for preview only).
        /// </summary>
        public bool CanUseCancelButton { get; set; } = true;

        public string Status { get; private set; }

        public string Title => "Certyfikat";

        public string ShortTitle => Title;

        public void Refresh()
        {
        }

        /// <summary>
        /// Shows the certificate form for the study type of the document when the user lacks its
        /// certificate; with the certificate (or a want of role or licence, which a form can't
        /// give) no form is shown.
        /// </summary>
        public void CertyfikatAction(DocumentType documentType, bool onlyCheck)
        {
            var principal = Thread.CurrentPrincipal as Authentication.Principal.UserPrincipal;
            if (principal == null || onlyCheck || ModelWindowManager?.MainWindow == null)
                return;
            if (principal.HasPermissionForBadanie(documentType, Functionalities.ADD_PATH_SCHEDULE) != PermissionType.LackCertificate)
                return;

            var viewModel = new LackCertificateViewModel(ModelWindowManager.MainWindow, DocumentType.ConvertToStudy(documentType) ?? documentType, Closed);
            Content = new LackCertificateView { DataContext = viewModel };
        }

        private void Closed(bool saved)
        {
            Status = saved ? STATUS_SAVE_ACTION : STATUS_CANCEL_ACTION;
            Content = null;
        }
    }
}
