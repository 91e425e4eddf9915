/*
 * Code-behind for the consents part of an order form. When it receives an OrderConsentsVM as its
 * data context, it registers itself as that model's view, so the model can call back to focus the
 * first consent control in error. Hyperlinks in the layout open through WebPage.
 */
using DalbeBex.Common;
using DalbeBex.Webservice;
using BridaZa.MainContentGov.Ustawienia.Licenses.Newer.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace BridaZa.MainContentGov.Ustawienia.Licenses.Newer.View
{
    /// <summary>
    /// Interaction logic for OrderConsentsPartView.xaml
    /// </summary>
    public partial class OrderConsentsPartView : UserControl, IOrderConsentsPartView
    {
        public OrderConsentsPartView()
        {
            InitializeComponent();
        }


        public void FocusControlWithAcceptanceError()
        {
            if (DataContext is not OrderConsentsVM orderConsentsVM)
                return;

            // Terms are checked before the privacy policy, so the terms control gets focus when
            // both are in error; when neither is in error, focus does not change.
            if (orderConsentsVM.TermsAcceptanceError)
                termsAcceptance.Focus();
            else if (orderConsentsVM.PrivacyPolicyAcceptanceError)
                privacyPolicyAcceptance.Focus();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            WebPage.OpenPage(e.Uri.AbsoluteUri);
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Any other new data context, including null, leaves the earlier model's View
            // reference as it was.
            if (e.NewValue is OrderConsentsVM orderConsentsVM)
                orderConsentsVM.View = this;
        }
    }
}
