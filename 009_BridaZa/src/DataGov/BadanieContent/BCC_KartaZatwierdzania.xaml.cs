/*
 * A user control for an approval step that switches the shared BadanieViewModel in and out of
 * approval mode through its IsInApproval flag and reports user actions to the host through two
 * events. Zatwierdz enters approval and raises BadanieContentChanged with "ChangeView"; cancel or
 * Reset leave it; OK saves and raises Submit with "ButtonSaveCorrect"; Zakoncz raises Submit with
 * "ButtonSaveBroke".
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using DalbeBex.Common;
using BridaZa.Documents.General;
using BridaZa.Documents.General.Interface;
using BridaZa.Documents.Helpers;
using BridaZa.Documents.Views;
using BridaZa.Stuff.Services.Documents;
using BridaZa.Database;
using BridaZa.Stuff.Converters;

namespace BridaZa.DataGov.BadanieContent
{
    /// <summary>
    /// Interaction logic for BCC_KartaZatwierdzania.xaml
    /// </summary>
    public partial class BCC_KartaZatwierdzania : UserControl, IBadanieContentExtended
    {
        public StyleResources StyleDefinition { get; private set; }

        public event PropertyChangedEventHandler Submit;

        /// <summary>
        /// The constructor clears IsInApproval, so every new card starts outside approval mode.
        /// </summary>
        public BCC_KartaZatwierdzania(BadanieViewModel model)
        {
            Badanie = model;
            InitializeComponent();
            Badanie.IsInApproval = false;
        }
        public BadanieViewModel Badanie { get; private set; }

        public FrameworkElement GetViewControl()
        {
            SetViewControl();
            return this;
        }

        public void SetViewControl()
        {
        }

        #region ErrorListMenager
        public void ErrorAdd(KartaElementPomocyWindow karta)
        {
        }

        public void ErrorClear()
        {
        }

        public bool HasError()
        {
            // Returns false in every case, so callers see this card as having no errors.
            return false;
        }
        #endregion
        #region Parent Change Datas
        private void ButtonSaveCancel_Click(object sender, RoutedEventArgs e)
        {
            Badanie.IsInApproval = false;
            SetViewControl();
        }

        public void Reset()
        {
            Badanie.IsInApproval = false;
            SetViewControl();
        }

        private void ButtonSaveOK_Click(object sender, RoutedEventArgs e)
        {
            // Submit fires after the save call whatever the call does; the name ButtonSaveCorrect
            // lets a listener tell this path apart from ButtonSaveBroke.
            Badanie.CheckAndSaveBadanieWithMessages();
            SetViewControl();
            Submit?.Invoke(sender, new PropertyChangedEventArgs("ButtonSaveCorrect"));
        }

        private void ButtonZatwierdz_Click(object sender, RoutedEventArgs e)
        {
            // The flag is set before ChangeView is raised, so a listener reading Badanie already
            // sees approval mode.
            Badanie.IsInApproval = true;
            BadanieContentChanged?.Invoke(this, new PropertyChangedEventArgs("ChangeView"));
            SetViewControl();
        }

        private void ButtonZakoncz_Click(object sender, RoutedEventArgs e)
        {
            // Raises ButtonSaveBroke without saving and without touching IsInApproval.
            Submit?.Invoke(sender, new PropertyChangedEventArgs("ButtonSaveBroke"));
        }
        #endregion
        public List<KartaElementPomocy> AdditionalCardHelp()
        {
            // Returns null rather than an empty list.
            return null;
        }

        public event PropertyChangedEventHandler BadanieContentChanged;
    }
}
