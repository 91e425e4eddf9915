using System;
using System.Linq;
using System.ComponentModel;

namespace DalbeBex.Collections
{
    class CollectionWithSelectedItem<T> : KObservableCollection<T>, IEnumerableWithSelectedItem<T>
        where T : class
    {
        private T selectedItem;

        /// <summary>
        /// Obecnie wybrany obiekt w kolekcji
        /// </summary>
        public T SelectedItem
        {
            get { return selectedItem; }
            // An item that equals the current one but is a different instance keeps the old
            // selection and raises no notification.
            set
            {
                //obsługa przypisywania null
                if (Equals(selectedItem, value))
                    return;
                //obsługa Equals
                if (!ReferenceEquals(selectedItem, value))
                {
                    selectedItem = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(SelectedItem)));
                }
            }
        }

        protected override void RemoveItem(int index)
        {
            //usuwanie normalne
            base.RemoveItem(index);
            //po usunięciu obecnego SelectedItem
            if (!ReferenceEquals(selectedItem, null) && !Contains(selectedItem))
            {
                // Selects the item that moved into the removed slot, or the new last item; for
                // example, removing index 4 of 5 selects index 3. An empty collection clears the
                // selection. Contains uses Equals, so an equal item left behind keeps the
                // selection.
                index = Math.Min(index, Count - 1);
                if (index >= 0)
                {
                    //jeżeli jest nadal coś na kolekcji to przypisuje je jako SelectedItem
                    SelectedItem = this[index];
                }
                else
                {
                    //nic nie ma w środku, zerowanie SelectedItem
                    SelectedItem = null;
                }
            }
        }
    }
}
