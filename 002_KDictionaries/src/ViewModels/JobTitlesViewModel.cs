/*
 * Job-title dictionary editor that wraps rows in JobTitleEditableVM and refuses to delete rows of
 * one particular kind.
 */
using KDictionaries.Database;
using KDictionaries.Database.KDictionariesDataSetTableAdapters;
using KDictionaries.Models;
using KDictionaries.ViewModels.EntityVM;

namespace KDictionaries.ViewModels
{
    public class JobTitlesViewModel : KDictionaryEditViewModel<KDictionariesDataSet.dict_job_titleRow>
    {
        public JobTitlesViewModel(JobTitlesModel model) : base(model)
        {
        }

        protected override EditableEntityVM<KDictionariesDataSet.dict_job_titleRow> CreateEditableEntityVM(
            KDictionariesDataSet.dict_job_titleRow? row = null)
        {
            // When no row is passed, one is taken from Model.AddNewDirtyRow before wrapping.
            row ??= Model.AddNewDirtyRow();
            return new JobTitleEditableVM(row, this);
        }

        protected override void DeleteItemExecute(EditableEntityVM<KDictionariesDataSet.dict_job_titleRow> item)
        {
            // Rows whose kind is 2 are not deleted: an error box names the row and the base delete
            // is skipped.
            if (item.Entity.kind is 2)
            {
                System.Windows.MessageBox.Show(
                    $"Nie można usunąć stanowiska {item.Entity.name}.",
                    "Słowniki",
                    System.Windows.MessageBoxButton.OK,
                    System.Windows.MessageBoxImage.Error);
                return;
            }

            base.DeleteItemExecute(item);
        }

        /// <summary>
        /// Reports every item as deletable, so the kind check in DeleteItemExecute is the place
        /// where protected rows get refused.
        /// </summary>
        protected override bool CanDeleteItem(EditableEntityVM<KDictionariesDataSet.dict_job_titleRow> item) =>
            true;
    }
}
