/*
 * Link entity tying a Document to an employee team held by id. It carries the same relation type,
 * priority, status, name and timestamp fields as the other document link classes.
 */
using System;

namespace BridaZa.Database.Schemas.Entities.Documents
{
    public class DocumentEmployeeTeam : IEntityDocumentRelation
    {
        public virtual int Id { get; set; }
        public virtual Document Document { get; set; }
        /// <summary>
        /// The raw team id, mapped to ref_team as a value rather than an entity reference, so
        /// NHibernate never loads the team itself.
        /// </summary>
        public virtual long IdEmployeeTeam { get; set; }
        public virtual int RelationType { get; set; }
        public virtual int Priority { get; set; }
        public virtual int Status { get; set; }
        public virtual string Name { get; set; }
        public virtual DateTime? DateCreate { get; set; }
        public virtual DateTime? DateStatusChange { get; set; }
        public virtual DateTime? DatePriorityChange { get; set; }
    }
}
