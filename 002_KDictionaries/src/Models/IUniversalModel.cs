/*
 * Declares a model that adds and returns a new row typed as a DataRow subclass.
 */
using System.Data;

namespace KDictionaries.Models
{
    public interface IUniversalModel<T> where T:DataRow
    {
        T AddNewDirtyRow();
    }
}
