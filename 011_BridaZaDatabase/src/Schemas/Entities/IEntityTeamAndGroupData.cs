/*
 * Combines an Id, document fields, validation, and error and change notification with a name of
 * type IDictionaryBranchAndTeam, a room, an optional date range and an editable Access collection
 * of finder elements. GetFinderElement supplies the record as an IObjectFinderElement.
 */
using BridaZa.Database.Schemas.Entities.Interfaces;
using BridaZa.Database.Schemas.Transfers.Dictionaries;
using BridaZa.Database.Schemas.Transfers.GroupsAndTeams;
using BridaZa.Stuff.Providers.Database;
using Prism.Commands;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace BridaZa.Database.Schemas.Entities
{
    public interface IEntityTeamAndGroupData : IEntityId, IEntityDocumentId, IValidationTransferData, INotifyDataErrorInfo, INotifyPropertyChanged
    {
        bool IsStatusChanged { get; }
        IDictionaryBranchAndTeam Name { get; }
        DictionaryRoomData Room { get; }
        ObservableCollection<IObjectFinderElement> Access { get; set; }
        DateTime? DateFrom { get; }
        DateTime? DateTo { get; }

        string GetAllError();
        void SetIsChanged();
        IObjectFinderElement GetFinderElement();
    }
}
