/*
 * A list element that also shows a pin flag, a status and a priority.
 */
namespace BridaZa.Stuff.Features.Lists.Interfaces
{
    public interface IListDocumentElement : IListElement
    {
        public bool IsPin { get; }
        public string Status { get; }
        public string Priority { get; }
    }

}
