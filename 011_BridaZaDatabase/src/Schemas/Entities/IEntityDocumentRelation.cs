/*
 * An entity with an Id that relates to a Document by an integer relation type, plus priority,
 * status, name and nullable creation, status-change and priority-change dates.
 */
using BridaZa.Database.Schemas.Entities.Documents;
using System;

namespace BridaZa.Database.Schemas.Entities
{
    public interface IEntityDocumentRelation : IEntityId
    {
        Document Document { get; set; }
        int RelationType { get; set; }
        int Priority { get; set; }
        int Status { get; set; }
        string Name { get; set; }
        DateTime? DateCreate { get; set; }
        DateTime? DateStatusChange { get; set; }
        DateTime? DatePriorityChange { get; set; }
    }
}
