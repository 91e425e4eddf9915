/*
 * Declares two document link entities, one per patient and one per patient group. Each has a
 * Document reference, a raw long target id and the shared relation type, priority, status, name
 * and timestamp fields. DocumentPatientMap and DocumentPatientGroupMap store them.
 */
using System;

namespace BridaZa.Database.Schemas.Entities.Documents
{
    public class DocumentPatient : IEntityDocumentRelation
    {
        public virtual int Id { get; set; }
        /// <summary>
        /// Back-reference used by the Inverse DocumentPatients collection in DocumentMap;
        /// ref_document is written from here.
        /// </summary>
        public virtual Document Document { get; set; }
        /// <summary>
        /// Raw patient id mapped to ref_patient as a value, so no patient entity is loaded.
        /// </summary>
        public virtual long IdPatient { get; set; }
        public virtual int RelationType { get; set; }
        public virtual int Priority { get; set; }
        public virtual int Status { get; set; }
        public virtual string Name { get; set; }
        public virtual DateTime? DateCreate { get; set; }
        public virtual DateTime? DateStatusChange { get; set; }
        public virtual DateTime? DatePriorityChange { get; set; }
    }
    /// <summary>
    /// Same shape as DocumentPatient, but the target is a patient group id mapped to ref_group.
    /// </summary>
    public class DocumentPatientGroup : IEntityDocumentRelation
    {
        public virtual int Id { get; set; }
        public virtual Document Document { get; set; }
        public virtual long IdPatientGroup { get; set; }
        public virtual int RelationType { get; set; }
        public virtual int Priority { get; set; }
        public virtual int Status { get; set; }
        public virtual string Name { get; set; }
        public virtual DateTime? DateCreate { get; set; }
        public virtual DateTime? DateStatusChange { get; set; }
        public virtual DateTime? DatePriorityChange { get; set; }
    }
}
