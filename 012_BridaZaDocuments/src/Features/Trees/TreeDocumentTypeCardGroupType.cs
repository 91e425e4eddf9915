using DalbeBex.Collections.Trees;
using DalbeBex.Common.Interfaces;

namespace BridaZa.Documents.Features.Trees
{
    /// <summary>A group of a document tree (a kind of documents, the cards of one part of a study): it has no buttons.</summary>
    public class TreeDocumentTypeCardGroupType : TreeDataPinGroup
    {
        public TreeDocumentTypeCardGroupType(ITreeDataBase parent, string title, string description) : base(parent, title, description)
        {
            IsGroup = true;
        }
    }
}
