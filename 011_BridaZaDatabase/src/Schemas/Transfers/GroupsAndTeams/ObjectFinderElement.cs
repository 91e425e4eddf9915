using Prism.Commands;
using System;

namespace BridaZa.Database.Schemas.Transfers.GroupsAndTeams
{
    /// <summary>
    /// Row in a finder list, with delete and show commands bound to the row itself.
    /// </summary>
    public interface IObjectFinderElement
    {
        /// <summary>
        /// Id is long here, while IEntityId uses int.
        /// </summary>
        long Id { get; }
        string DocumentId { get; }
        string Name { get; }

        int Status { get; }
        string StatusName { get; set; }
        DelegateCommand<IObjectFinderElement> DeleteCommand { get; set; }
        DelegateCommand<IObjectFinderElement> ShowCommand { get; set; }

    }

    /// <summary>
    /// Finder element limited to a date range; either end may be null.
    /// </summary>
    public interface IObjectFinderElementWithPeriod : IObjectFinderElement
    {
        DateTime? DateFrom { get; }
        DateTime? DateTo { get; }
    }
}
