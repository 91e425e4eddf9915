using System.Data;
using System.Windows.Input;
using DalbeBex.Common.Extensions;
using BridaZa.Documents.Features.ListOfDocuments.Interfaces;
using BridaZa.Stuff.Features.Lists.Interfaces;
using Prism.Commands;
using Prism.Mvvm;

namespace BridaZa.Documents.ViewModels.Components
{
    /// <summary>
    /// One row of a list of documents, read from the list query's columns (id, number or
    /// Ordinal_study_number, description, type, status, priority, IsPin); a missing or NULL column
    /// leaves its default.
    /// </summary>
    public class PrimaryElementModelView : BindableBase, IListDocumentElement
    {
        private ICommand defaultAction;

        protected IListViewModel ParentViewModel { get; }

        public int Id { get; protected set; }
        public string Number { get; protected set; }
        public string Description { get; set; }
        public string Type { get; set; }
        public string Status { get; }
        public string Priority { get; }
        public bool IsPin { get; }

        /// <summary>
        /// Action of a double click on the row; the list sets it, by default it previews.
        /// </summary>
        public ICommand DefaultAction
        {
            get => defaultAction;
            set => SetProperty(ref defaultAction, value);
        }

        public DelegateCommand PreviewCommand { get; }
        public DelegateCommand EditCommand { get; }
        public DelegateCommand DeleteCommand { get; }

        public PrimaryElementModelView(IListViewModel parentViewModel, DataRow row)
        {
            ParentViewModel = parentViewModel;
            PreviewCommand = new DelegateCommand(() => OnOwnRow(parentViewModel.OpenDocumentInPreviewMode));
            EditCommand = new DelegateCommand(() => OnOwnRow(parentViewModel.OpenDocumentInEditMode));
            DeleteCommand = new DelegateCommand(() => OnOwnRow(parentViewModel.DeleteDocument));
            defaultAction = PreviewCommand;
            if (row == null)
                return;
            Id = row.GetData("id", -1);
            Number = (row.GetData<object>("number", null) ?? row.GetData<object>("Ordinal_study_number", null))?.ToString();
            Description = row.GetData<object>("description", null)?.ToString();
            Type = row.GetData<object>("type", null)?.ToString();
            Status = row.GetData<object>("status", null)?.ToString();
            Priority = row.GetData<object>("priority", null)?.ToString();
            IsPin = row.GetData<object>("IsPin", null) is true;
        }

        /// <summary>
        /// A row's button acts on its own row: the row becomes the list's current one first.
        /// </summary>
        protected void OnOwnRow(System.Action action)
        {
            ParentViewModel.SelectDocument(this);
            action();
        }
    }
}
