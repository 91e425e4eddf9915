using System.Collections.Generic;

namespace DalbeBex.Insert.GT.Helpers
{
    /// <summary>
    /// Asks the user to choose when the export finds more than one matching Subiekt document. The
    /// program that runs the export hands in its own dialog.
    /// </summary>
    public interface IUserCommunicationFacade
    {
        /// <summary>
        /// Shows the listed documents and returns the ids of those the user picked; empty when the
        /// user picked none.
        /// </summary>
        IEnumerable<int> AskUserMultipleSubiektList(object zestawienie, bool multiSelect);
    }
}
