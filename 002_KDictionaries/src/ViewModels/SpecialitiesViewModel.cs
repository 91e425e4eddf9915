/*
 * Edit-screen logic for specialities, creating SpecialityEditableVM wrappers over rows of the
 * speciality model.
 */
using KDictionaries.Database;
using KDictionaries.Models;
using Prism.Events;

namespace KDictionaries.ViewModels
{
    public class SpecialitiesViewModel : KDictionaryEditViewModel<KDictionariesDataSet.DictSpecialityRow>
    {
        public SpecialitiesViewModel(IEventAggregator eventAggregator, SpecialityModel model) : base(eventAggregator, model)
        {
        }
        protected override EntityVM.EditableEntityVM<KDictionariesDataSet.DictSpecialityRow> CreateEditableEntityVM(KDictionariesDataSet.DictSpecialityRow row = null)
        {
            if (row == null)
            {
                // A null row means a new entity, so the row is added to the model's table here,
                // before the wrapper exists.
                row = Model.AddNewDirtyRow();
            }
            return new EntityVM.SpecialityEditableVM(row, this);
        }
    }
}
