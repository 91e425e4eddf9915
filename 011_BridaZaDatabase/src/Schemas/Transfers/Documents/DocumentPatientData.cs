/*
 * Copies a document-to-patient link, adding the patient Id to the shared relation fields handled
 * by ValidationDocumentRelationTransferData.
 */
using BridaZa.Database.Schemas.Entities.Documents;

namespace BridaZa.Database.Schemas.Transfers.Documents
{
    public class DocumentPatientData : ValidationDocumentRelationTransferData<DocumentPatient>
    {
        private long _idPatient;

        public long IdPatient
        {
            get
            {
                return _idPatient;
            }
            set
            {
                this.SetProperty(ref this._idPatient, value);
            }
        }

        protected internal override DocumentPatient ToEntity(DocumentPatient entity, params object[] parameters)
        {
            // The base writes the shared relation fields onto this same entity, and its return
            // value is not used. The entity passed in is the one returned.
            base.ToEntity(entity, parameters);

            entity.IdPatient = IdPatient;

            return entity;
        }

        protected internal override void FillToTransfer(DocumentPatient source, params object[] param)
        {
            // The base fills the shared relation fields before the patient Id is copied.
            base.FillToTransfer(source, param);

            IdPatient = source.IdPatient;
        }
    }
}
