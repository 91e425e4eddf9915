/*
 * Copies a document-to-employee link, adding the employee Id to the shared relation fields handled
 * by ValidationDocumentRelationTransferData.
 */
using BridaZa.Database.Schemas.Entities.Documents;

namespace BridaZa.Database.Schemas.Transfers.Documents
{
    public class DocumentEmployeeData : ValidationDocumentRelationTransferData<DocumentEmployee>
    {
        private long _idEmployee;

        public long IdEmployee
        {
            get
            {
                return _idEmployee;
            }
            set
            {
                this.SetProperty(ref this._idEmployee, value);
            }
        }

        protected internal override DocumentEmployee ToEntity(DocumentEmployee entity, params object[] parameters)
        {
            // The base copies the shared relation fields onto the same entity first, and its
            // return value is not used. The entity passed in is the one changed and returned.
            base.ToEntity(entity, parameters);

            entity.IdEmployee = IdEmployee;

            return entity;
        }

        protected internal override void FillToTransfer(DocumentEmployee source, params object[] param)
        {
            // The base fills the shared relation fields before the employee Id is copied.
            base.FillToTransfer(source, param);

            IdEmployee = source.IdEmployee;
        }
    }
}
