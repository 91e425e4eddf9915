/*
 * Copies a document-to-patient-group link, adding the group Id to the shared relation fields
 * handled by ValidationDocumentRelationTransferData.
 */
using BridaZa.Database.Schemas.Entities.Documents;

namespace BridaZa.Database.Schemas.Transfers.Documents
{
    public class DocumentPatientGroupData : ValidationDocumentRelationTransferData<DocumentPatientGroup>
    {
        private long _idPatientGroup;

        public long IdPatientGroup
        {
            get
            {
                return _idPatientGroup;
            }
            set
            {
                this.SetProperty(ref this._idPatientGroup, value);
            }
        }

        protected internal override DocumentPatientGroup ToEntity(DocumentPatientGroup entity, params object[] parameters)
        {
            // The base writes the shared relation fields onto this same entity first, and its
            // return value is not used. The entity passed in is changed and returned.
            base.ToEntity(entity, parameters);

            entity.IdPatientGroup = IdPatientGroup;

            return entity;
        }

        protected internal override void FillToTransfer(DocumentPatientGroup source, params object[] param)
        {
            // The base fills the shared relation fields before the patient-group Id is copied.
            base.FillToTransfer(source, param);

            IdPatientGroup = source.IdPatientGroup;
        }
    }
}
