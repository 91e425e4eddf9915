/*
 * Holds a document record: an integer key, a string document identifier, type and version,
 * nullable creation and edit dates, a hidden flag with a deletion reason, status, priority, author
 * text, and four sets linking it to employees, patients, employee teams and patient groups.
 */
using System;
using System.Collections.Generic;

namespace BridaZa.Database.Schemas.Entities.Documents
{
    public class Document : IEntityId, IEntityDocumentId
    {
        public virtual int Id { get; set; }
        public virtual string DocumentType { get; set; }
        public virtual int DocumentVersion { get; set; }
        public virtual DateTime? DateCreate { get; set; }
        public virtual DateTime? DateEdit { get; set; }
        public virtual bool Hidden { get; set; }
        public virtual string ReasonForDeletion { get; set; }
        /// <summary>
        /// Stored as a plain nullable user id, not as an entity reference, so null simply means no
        /// id is held.
        /// </summary>
        public virtual int? IdUserProtected { get; set; }
        public virtual ISet<DocumentEmployee> DocumentEmployees { get; set; }
        public virtual ISet<DocumentPatient> DocumentPatients { get; set; }
        public virtual ISet<DocumentEmployeeTeam> DocumentEmployeeTeams { get; set; }
        public virtual ISet<DocumentPatientGroup> DocumentPatientGroups { get; set; }
        public virtual string DocumentId { get; set; }
        public virtual int Status { get; set; }
        public virtual int Priority { get; set; }
        public virtual string Wrote { get; set; }
        public Document() { }
    }
}
