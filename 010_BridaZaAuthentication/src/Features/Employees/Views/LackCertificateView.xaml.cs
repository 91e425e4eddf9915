/*
 * Control shown when a certificate is missing. Once loaded, it puts keyboard focus in the
 * certificate text box. It opens a clicked hyperlink's address as a web page, except in training
 * run mode, where the request is only written to the log.
 */
using DalbeBex;
using DalbeBex.Diagnostic;
using DalbeBex.Webservice;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using BridaZa.Stuff.Features.Configuration;
using System.Diagnostics;

namespace BridaZa.Authentication.Features.Employees.Views
{
    /// <summary>
    /// Interaction logic for LackCertificateView.xaml
    /// </summary>
    public partial class LackCertificateView : UserControl
    {
        public LackCertificateView()
        {
            InitializeComponent();
            // Focus is queued at Loaded dispatcher priority so that it runs after loading, when
            // the text box can accept it.
            Dispatcher.BeginInvoke(() => Keyboard.Focus(CertTextBox), System.Windows.Threading.DispatcherPriority.Loaded);
        }


        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Outside training mode the link's absolute URI is opened.
            if (EnvironmentVM.EnvironmentInstance.TrainingRunMode == false)
            {
                WebPage.OpenPage(e.Uri.AbsoluteUri);
            }
            else
            {
                LogFile.Report(TraceEventType.Information, 0, "Adres dostępu do szkoleń dostępny tylko dla wersji aplikacji nie będącej w trybie treningowym.");
            }
        }
    }
}
