/*
 * Code-behind for the employee profile page. It exposes the page's top-level children as KSekcja
 * sections and forwards combo-box selections to the page's EmployeeProfileModelView. Certificates
 * are forwarded by document type code, and professions and specialist groups as dictionary items.
 * Roles go through the roles manager's add command. Each handler does nothing when the sender is
 * not a ComboBox, when its data context is not that view model, or when no items were added.
 */
using DalbeBex.Content;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Content.Documents;
using BridaZa.Authentication.Features.Employees.ViewModels;
using BridaZa.Authentication.Users.Elements;
using BridaZa.Database.Schemas.Entities.Employees;
using BridaZa.Database.Schemas.Transfers.Dictionaries;
using BridaZa.Database.Schemas.Transfers.Employees;
using BridaZa.Stuff.General.Documents;
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.Authentication.Features.Employees.Views
{
    /// <summary>
    /// Interaction logic for EmployeeProfileView.xaml
    /// </summary>
    public partial class EmployeeProfileView : Page
    {
        /// <summary>
        /// ID bloku członkowstwa
        /// </summary>
        internal const string COLLECTION_MEMBERS = "collection_members";

        public EmployeeProfileView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Yields one section per child of the root panel, in panel order. Nothing is yielded when
        /// Content is not a Panel. The iterator is lazy, so children are read only as the caller
        /// enumerates.
        /// </summary>
        public IEnumerable<KSekcja> GetKSekcje()
        {
            if(Content is Panel panel)
            {
                foreach(FrameworkElement child in panel.Children)
                {
                    // The membership block becomes a section with no element that carries only the
                    // border's name, instead of wrapping the border itself.
                    if (child is Border bElement && bElement.Name == COLLECTION_MEMBERS)
                    {
                        yield return new KSekcja(null, true)
                        {
                            Name = bElement.Name
                        };
                        continue;
                    }
                    yield return new KSekcja(child, true);
                }
            }
        }

        /// <summary>
        /// The foreach casts every added item to DocumentType, so this handler expects the combo
        /// box to hold only DocumentType items. Several added items each add one certificate.
        /// </summary>
        private void ComboBox_Certificate_Selected(object sender, SelectionChangedEventArgs e)
        {
            if (sender is ComboBox element)
            {
                EmployeeProfileModelView viewModel = element.DataContext as EmployeeProfileModelView;
                if(viewModel != null)
                    if (e.AddedItems.Count > 0)
                        foreach (DocumentType item in e.AddedItems)
                            viewModel.AddNextCertificate(DocumentType.GetCode(item));
            }
        }
        private void ComboBox_Profession_Selected(object sender, SelectionChangedEventArgs e)
        {
            if (sender is ComboBox element)
            {
                EmployeeProfileModelView viewModel = element.DataContext as EmployeeProfileModelView;
                if (viewModel != null)
                    if (e.AddedItems.Count > 0)
                        foreach (DictionaryJobTitleData item in e.AddedItems)
                            viewModel.AddNextProfession(item);
            }
        }
        private void ComboBox_Specialist_Selected(object sender, SelectionChangedEventArgs e)
        {
            if (sender is ComboBox element)
            {
                EmployeeProfileModelView viewModel = element.DataContext as EmployeeProfileModelView;
                if (viewModel != null)
                    if (e.AddedItems.Count > 0)
                        foreach (DictionarySpecialistData item in e.AddedItems)
                            viewModel.AddNextSpecialistGroup(item);
            }
        }
        private void ComboBox_Roles_Selected(object sender, SelectionChangedEventArgs e)
        {
            if (sender is ComboBox element)
            {
                EmployeeProfileModelView viewModel = element.DataContext as EmployeeProfileModelView;
                if (viewModel != null)
                    if (e.AddedItems.Count > 0)
                        foreach (UserRoleElement item in e.AddedItems)
                            if (viewModel.RolesManager.AddRoleCommand.CanExecute(item))
                                viewModel.RolesManager.AddRoleCommand.Execute(item);
            }
        }
    }
}
