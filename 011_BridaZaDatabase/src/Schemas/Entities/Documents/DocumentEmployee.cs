/*
 * Links one Document to one employee with a relation type, priority, status, a display name, and
 * the dates of creation and of the last status and priority change.
 */
using FluentNHibernate.Mapping;
using BridaZa.Database.Schemas.Entities.Employees;
using BridaZa.Database.Schemas.Entities.Patients;
using System;

namespace BridaZa.Database.Schemas.Entities.Documents
{
    public class DocumentEmployee : IEntityDocumentRelation, IEntityId
    {
        public virtual int Id { get; set; }
        public virtual Document Document { get; set; }
        /// <summary>
        /// Kept as a raw long id rather than an Employee reference, so no employee entity is
        /// attached to the link.
        /// </summary>
        public virtual long IdEmployee { get; set; }
        public virtual int RelationType { get; set; }
        public virtual int Priority { get; set; }
        public virtual int Status { get; set; }
        public virtual string Name { get; set; }
        public virtual DateTime? DateCreate { get; set; }
        public virtual DateTime? DateStatusChange { get; set; }
        public virtual DateTime? DatePriorityChange { get; set; }

        public DocumentEmployee() { }
    }
}
