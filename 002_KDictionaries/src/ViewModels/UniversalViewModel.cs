/*
 * Dictionary editor for any DataRow table. It wraps every row in a UniversalEditableVM<T> and adds
 * a new row to the model when none is given.
 */
using System.Data;

namespace KDictionaries.ViewModels
{
    using EntityVM;
    using Models;

    public class UniversalViewModel<T> : KDictionaryEditViewModel<T>, IUniversalViewModel where T : DataRow
    {
        public UniversalViewModel(KDictionaryModel<T> model) : base(model)
        {
        }

        protected override UniversalEditableVM<T> CreateEditableEntityVM(T row = null)
        {
            if (row is null)
                row = Model.AddNewDirtyRow();
            return new UniversalEditableVM<T>(row, this);
        }
    }
}
