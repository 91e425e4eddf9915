/*
 * Bindable base for data-source items, carrying a read-only integer id fixed at construction.
 */
using Prism.Mvvm;

namespace KDictionaries.DataSources
{
    /// <summary>
    // DataSourceItemBase
    /// </summary>
    public abstract class DataSourceItemBase : BindableBase
    {
        private int _id;

        /// <summary>
        // Konstruktor
        /// </summary>
        public DataSourceItemBase(int id) 
        {
            _id = id;
        }

        public int Id { get { return _id; } }
    }
}
