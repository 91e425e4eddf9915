/*
 * Gives a document entity with no DocumentId the next yearly running number for its type. It reads
 * and increments a counter row per type and year in its own session and transaction, so the
 * counter commits apart from the caller's session. A process-wide lock keeps two threads from
 * reading the same counter value.
 */
using System;
using System.Linq;
using BridaZa.Database.Schemas.Entities.Documents;
using NHibernate;

namespace BridaZa.Database.Schemas.Entities
{
    static class DbBasicFunction
    {
        private static readonly object DocumentIdentifierLock = new object();
        public static void SetDocumentIdentifier(ISession session, string docSignature, IEntityDocumentId entityDocument)
        {
            if (!string.IsNullOrEmpty(entityDocument.DocumentId))
                return; // nieistotne zdarza sie ze numery wielokrotnie pobrane zostaja i wtedy jest takie info oraz 
                        // to nie ulega zmianie

            lock (DocumentIdentifierLock)
            using (var newSession = session.SessionFactory.OpenSession())
            using (var transaction = newSession.BeginTransaction())
            {
                // The year is stored as an offset from 2000, and it is never lower than 1.
                int currentYear = Math.Max(1, DateTime.Now.Year - 2000);
                var docIdentifier = newSession.Query<DocumentIdentifier>()
                                              .FirstOrDefault(x => string.Equals(x.Type, docSignature) && x.Year == currentYear) ??
                                    new DocumentIdentifier {Number = 0, Type = docSignature, Year = currentYear};

                // A new counter starts at 0, so the first document of a type in a year gets 1; a
                // stored counter of 4 gives the DocumentId "5/" followed by the stored year.
                docIdentifier.Number++;
                entityDocument.DocumentId = $"{docIdentifier.Number}/{docIdentifier.Year}";

                newSession.SaveOrUpdate(docIdentifier);
                transaction?.Commit();
            }
        }
    }
}
