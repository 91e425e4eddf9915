using System.Collections.Generic;
using System.Windows.Controls;
using DalbeBex.Controls;

namespace DalbeBex.Collections
{
    /// <summary>
    /// Kolekcja obsługująca Dodawanie definicji do kolumn
    /// </summary>
    public class KColumnDefinitionCollection : List<ColumnDefinition>
    {
        private KTable kTableDef;

        /// <summary>
        /// Internal, so instances are created only inside this assembly and are always tied to a
        /// KTable.
        /// </summary>
        internal KColumnDefinitionCollection(KTable kTable)
        {
            kTableDef = kTable;
        }


        /// <summary>
        /// Dodaje referencję do kolumn grida w xaml
        /// </summary>
        public void Add(ColumnDefinition item)
        {
            // Hides List.Add rather than overriding it, so calls through a List<ColumnDefinition>
            // reference skip this method.
            base.Add(item);
        }
    }
}
