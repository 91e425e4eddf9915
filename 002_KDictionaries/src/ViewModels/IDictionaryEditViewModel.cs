/*
 * Declares the view-model for editing one dictionary. It exposes its IDictionaryModel and header,
 * reloads and saves through a connection, reports changes and errors, and lists its editable
 * entities.
 */
using KDictionaries.Models;
using KDictionaries.ViewModels.EntityVM;
using BridaZa.Stuff.Providers.Database;
using System.Collections.Generic;

namespace KDictionaries.ViewModels
{
    public interface IDictionaryEditViewModel : IEditableEntityCollection
    {
        IDictionaryModel Model { get; }
        string HeaderText { get; }

        void Reload(IConnectionParameters connection);
        void Save(IConnectionParameters connection);
        bool HasChanges();
        bool HasErrors();
        IEnumerable<IEditableEntity> GetItems();
    }
}
