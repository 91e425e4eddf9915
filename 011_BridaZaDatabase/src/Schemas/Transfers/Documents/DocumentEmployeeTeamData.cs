/*
 * Copies a document-to-employee-team link, adding the team Id to the shared relation fields
 * handled by ValidationDocumentRelationTransferData.
 */
using BridaZa.Database.Schemas.Entities.Documents;

namespace BridaZa.Database.Schemas.Transfers.Documents
{
    public class DocumentEmployeeTeamData : ValidationDocumentRelationTransferData<DocumentEmployeeTeam>
    {
        private long _idEmployeeTeam;

        public long IdEmployeeTeam
        {
            get
            {
                return _idEmployeeTeam;
            }
            set
            {
                this.SetProperty(ref this._idEmployeeTeam, value);
            }
        }

        protected internal override DocumentEmployeeTeam ToEntity(DocumentEmployeeTeam entity, params object[] parameters)
        {
            // The base writes the shared relation fields onto this same entity first, and its
            // return value is not used. The entity passed in is changed and returned.
            base.ToEntity(entity, parameters);

            entity.IdEmployeeTeam = IdEmployeeTeam;

            return entity;
        }

        protected internal override void FillToTransfer(DocumentEmployeeTeam source, params object[] param)
        {
            // The base fills the shared relation fields before the team Id is copied.
            base.FillToTransfer(source, param);

            IdEmployeeTeam = source.IdEmployeeTeam;
        }
    }
}
