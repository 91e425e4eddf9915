/*
 * Carries an event result as a Guid paired with a JSON string, both fixed once the object is
 * initialized.
 */
using System;

namespace BridaZa.Database.Requests
{
    public class EventResultDBArgs : EventArgs
    {
        public Guid Guid { get; init; }
        public string JsonDataResult { get; init; }
    }
}
