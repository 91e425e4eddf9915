/*
 * Base of transfer copies of a document link. ToEntity writes the link's own fields onto an entity
 * and attaches a document found among its parameters, and FillToTransfer copies the same fields
 * back. The document is not read back, so it must be passed again on every ToEntity call that
 * should set it.
 */
using BridaZa.Database.Schemas.Entities;
using BridaZa.Database.Schemas.Entities.Documents;
using System;
using System.Linq;

namespace BridaZa.Database.Schemas.Transfers
{
    /// <summary>
    /// A validated copy of a link between a document and another record, with the link's own
    /// type, priority, status, name and dates. The document is taken from ToEntity's parameters.
    /// </summary>
    public abstract class ValidationDocumentRelationTransferData<T> : ValidationTransferData<T>
        where T : class, IEntityDocumentRelation
    {
        private int relationType;
        private int priority;
        private int status;
        private string name;
        private DateTime? dateCreate;
        private DateTime? dateStatusChange;
        private DateTime? datePriorityChange;

        public int RelationType { get => relationType; set => SetProperty(ref relationType, value); }
        public int Priority { get => priority; set => SetProperty(ref priority, value); }
        public int Status { get => status; set => SetProperty(ref status, value); }
        public string Name { get => name; set => SetProperty(ref name, value); }
        public DateTime? DateCreate { get => dateCreate; set => SetProperty(ref dateCreate, value); }
        public DateTime? DateStatusChange { get => dateStatusChange; set => SetProperty(ref dateStatusChange, value); }
        public DateTime? DatePriorityChange { get => datePriorityChange; set => SetProperty(ref datePriorityChange, value); }

        protected internal override T ToEntity(T entity, params object[] parameters)
        {
            entity = base.ToEntity(entity, parameters);
            // Id 0 and above is copied; a negative id leaves the entity's id as the base
            // conversion left it.
            if (Id >= 0) entity.Id = Id;
            // The first Document among the parameters is used, whatever their position; null
            // parameters or no Document leave entity.Document unchanged. For example, ToEntity(e,
            // "x", doc) attaches doc.
            Document document = parameters?.OfType<Document>().FirstOrDefault();
            if (document != null) entity.Document = document;
            entity.RelationType = RelationType;
            entity.Priority = Priority;
            entity.Status = Status;
            entity.Name = Name;
            // Null dates are copied as null, clearing any date the entity held.
            entity.DateCreate = DateCreate;
            entity.DateStatusChange = DateStatusChange;
            entity.DatePriorityChange = DatePriorityChange;
            return entity;
        }

        protected internal override void FillToTransfer(T source, params object[] param)
        {
            // The id is copied even when negative; the document is not, since the transfer has no
            // field for it.
            Id = source.Id;
            RelationType = source.RelationType;
            Priority = source.Priority;
            Status = source.Status;
            Name = source.Name;
            DateCreate = source.DateCreate;
            DateStatusChange = source.DateStatusChange;
            DatePriorityChange = source.DatePriorityChange;
        }
    }
}
