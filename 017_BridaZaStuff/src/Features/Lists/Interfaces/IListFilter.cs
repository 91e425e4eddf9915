/*
 * Describes a list filter that raises change notifications for its search limit and its
 * show-deleted switch.
 */
using System.ComponentModel;

namespace BridaZa.Stuff.Features.Lists.Interfaces
{
    public interface IListFilter : INotifyPropertyChanged
    {
        int LimitSearch { get; set; }
        bool ShowDeleted { get; set; }
    }
}
