/*
 * Takes an answer paired with the Guid it is filed under.
 */
using BridaZa.Stuff.Providers.Database;
using System;

namespace BridaZa.Database.Requests
{
    // Интерфейс для получения ответа
    public interface ITransferServiceAnswer
    {
        void AddAnswer(Guid guid, IRequestAnswer answer);
    }
}
