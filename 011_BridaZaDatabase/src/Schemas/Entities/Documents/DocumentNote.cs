/*
 * Note entity attached to a Document, with description, content, optional date and place.
 * DocumentNoteMap stores it.
 */
using System;

namespace BridaZa.Database.Schemas.Entities.Documents
{
    public class DocumentNote : IEntityId
    {
        public virtual int Id { get; set; }
        /// <summary>
        /// Many-to-one parent. Saving a note cascades save-or-update to this Document.
        /// </summary>
        public virtual Document Document { get; set; }
        public virtual string Description { get; set; }
        public virtual string Content { get; set; }
        /// <summary>
        /// Nullable, so a note may have no date.
        /// </summary>
        public virtual DateTime? Date { get; set; }
        public virtual string Place { get; set; }
    }
}
