/*
 * Transfer object with status flags; the internal Initialize is called by RequestAnswer after
 * deserialization.
 */
using System.ComponentModel;

namespace BridaZa.Database.Schemas.Transfers
{
    public interface ITransferData : INotifyPropertyChanged
    {
        bool IsStatusChanged { get; }
        bool IsStatusDeleted { get; }
        bool IsStatusNew { get; }

        void Delete();
        internal void Initialize();
    }
}
