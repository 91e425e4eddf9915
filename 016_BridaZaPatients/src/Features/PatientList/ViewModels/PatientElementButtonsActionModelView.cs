/*
 * Holds the preview command for one list row's buttons; replacing it through SetProperty notifies
 * bound buttons of the new command.
 */
using BridaZa.Documents.Features.ListOfDocuments.Interfaces;
using Prism.Commands;
using Prism.Mvvm;
using System.ComponentModel.Design;

namespace BridaZa.Patients.Features.PatientList.ViewModels
{
    /// <summary>
    /// Wywołanie akcji w przycisku na liście dokumentów
    /// </summary>
    public class PatientElementButtonsActionModelView : BindableBase
    {
        public PatientElementButtonsActionModelView() { }

        DelegateCommand? _previewCommand;

        /// <summary>
        /// Podgląd
        /// </summary>
        public DelegateCommand? PreviewCommand
        {
            get { return _previewCommand; }
            // A null command is allowed and leaves the preview button without an action.
            set { SetProperty(ref _previewCommand, value); }
        }
    }
}
