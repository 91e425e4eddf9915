using Newtonsoft.Json;
using Prism.Commands;
using Prism.Mvvm;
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

    /// <summary>
    /// Shared part of the finder rows of each kind (employee, team, patient, group, specialist):
    /// what the finder lists and sends back with a request. The commands belong to the screen and
    /// are not sent.
    /// </summary>
    public abstract class ObjectFinderElement : BindableBase, IObjectFinderElementWithPeriod
    {
        private string statusName;

        public long Id { get; set; }
        public string DocumentId { get; set; }
        public string Name { get; set; }
        public int Status { get; set; }
        public string StatusName { get => statusName; set => SetProperty(ref statusName, value); }
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }

        [JsonIgnore]
        public DelegateCommand<IObjectFinderElement> DeleteCommand { get; set; }
        [JsonIgnore]
        public DelegateCommand<IObjectFinderElement> ShowCommand { get; set; }
    }
}
