/*
 * Holds the edit, preview, delete and activity commands that one document row binds its buttons
 * to. Each setter goes through SetProperty, so replacing a command notifies the view and rebinds
 * the button.
 */
using Prism.Commands;
using Prism.Mvvm;

namespace BridaZa.Documents.ViewModels.ListOfDocuments
{
    /// <summary>
    /// Warstwa obiektów dla View, obsługa komend.
    /// </summary>
    public class DocumentElementCommand : BindableBase
    {
        private DelegateCommand editCommand;

        public DelegateCommand EditCommand
        {
            get { return editCommand; }
            set { SetProperty(ref editCommand, value); }
        }

        private DelegateCommand previewCommand;

        public DelegateCommand PreviewCommand
        {
            get { return previewCommand; }
            set { SetProperty(ref previewCommand, value); }
        }

        private DelegateCommand deleteCommand;

        public DelegateCommand DeleteCommand
        {
            get { return deleteCommand; }
            set { SetProperty(ref deleteCommand, value); }
        }

        private DelegateCommand activityCommand;

        public DelegateCommand ActivityCommand
        {
            get { return activityCommand; }
            set { SetProperty(ref activityCommand, value); }
        }
    }
}
