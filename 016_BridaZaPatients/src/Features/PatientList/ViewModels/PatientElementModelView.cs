/*
 * Row model for the patient list: it adds to the base row a date text, an optional holder for
 * button commands, and a protected user id, each of which notifies bindings when it changes.
 */
using BridaZa.Documents.Features.ListOfDocuments.Interfaces;
using BridaZa.Documents.ViewModels.Components;
using Prism.Commands;
using Prism.Mvvm;
using System.Data;

namespace BridaZa.Patients.Features.PatientList.ViewModels
{
    public class PatientElementModelView : PrimaryElementModelView
    {
        public PatientElementModelView(IListViewModel parentViewModel, DataRow row)
            : base(parentViewModel, row)
        {
            // A null row is allowed and leaves the date empty; the base constructor receives the
            // same row.
            if (row != null)
            {
                // Both query parts produce the date as text; "as string" turns a database null
                // into null rather than throwing.
                date = row["date"] as string;
            }
        }

        #region Properties

        private string? date;

        /// <summary>
        /// Data dodania pacjenta
        /// </summary>
        public string? Date
        {
            get { return date; }
            set { SetProperty(ref date, value); }
        }

        /// <summary>
        /// Stays null unless a caller assigns it; the constructor sets no buttons.
        /// </summary>
        private PatientElementButtonsActionModelView? buttons = null;

        /// <summary>
        /// Akcje dla przycisków na liscie
        /// </summary>
        public PatientElementButtonsActionModelView? Buttons
        {
            get { return buttons; }
            set { SetProperty(ref buttons, value); }
        }

        private int? id_UserProtected;
        /// <summary>
        /// Id indentyfikator użytkownika któremu można dostęp ograniczyć do pacjenta
        /// </summary>
        public int? Id_UserProtected
        {
            // Unlike the date, this value is not read from the data row.
            get { return id_UserProtected; }
            set { SetProperty(ref id_UserProtected, value);}
        }

        #endregion
    }
}
