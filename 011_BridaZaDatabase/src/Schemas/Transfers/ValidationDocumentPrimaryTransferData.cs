using BridaZa.Database.Schemas.Entities;

namespace BridaZa.Database.Schemas.Transfers
{
    /// <summary>
    /// A validated copy of a primary record of the documents (a document, a team, a group): its
    /// document number, priority, status and author.
    /// </summary>
    public abstract class ValidationDocumentPrimaryTransferData<T> : ValidationTransferData<T>, IEntityDocumentId
        where T : class, IEntityId, IEntityDocumentId
    {
        private string documentId;
        private int priority;
        private int status;
        private string wrote;

        public string DocumentId { get => documentId; set => SetProperty(ref documentId, value); }
        public int Priority { get => priority; set => SetProperty(ref priority, value); }
        public int Status { get => status; set => SetProperty(ref status, value); }
        public string Wrote { get => wrote; set => SetProperty(ref wrote, value); }

        /// <summary>
        /// The document number is given by the database, so it is read here and never written.
        /// </summary>
        protected internal override T ToEntity(T entity, params object[] parameters)
        {
            entity = base.ToEntity(entity, parameters);
            if (Id >= 0) entity.Id = Id;
            entity.Priority = Priority;
            entity.Status = Status;
            entity.Wrote = Wrote;
            return entity;
        }

        protected internal override void FillToTransfer(T source, params object[] param)
        {
            Id = source.Id;
            DocumentId = source.DocumentId;
            Priority = source.Priority;
            Status = source.Status;
            Wrote = source.Wrote;
        }
    }
}
