/*
 * Copies a document entity between its database form and a bindable transfer object, together with
 * its four relation sets: employees, patients, employee teams and patient groups. Scalar
 * properties go through SetProperty. Priority, Status, Wrote and DocumentId are inherited from
 * ValidationDocumentPrimaryTransferData. ToEntity copies the scalars onto a given entity and
 * rebuilds each relation collection with ToEntities, passing the parent entity along.
 * FillToTransfer copies the scalars and appends one transfer object per related entity, made by
 * the generic TransferData.CreateData.
 */
using BridaZa.Database.Schemas.Entities.Documents;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace BridaZa.Database.Schemas.Transfers.Documents
{
    public class DocumentData : ValidationDocumentPrimaryTransferData<Document>, BridaZa.Database.Schemas.Entities.IEntityDocumentId
    {
        private string _documentType;
        private int _documentVersion;
        private Nullable<DateTime> _dateCreate;
        private Nullable<DateTime> _dateEdit;
        private Boolean _hidden;
        private string _reasonForDeletion;
        private Nullable<int> _idUserProtected;
        /// <summary>
        /// The relation collections stay null until FillToTransfer finds a non-null collection on
        /// the entity or a caller assigns one.
        /// </summary>
        private ObservableCollection<DocumentEmployeeData> _documentEmployees;
        private ObservableCollection<DocumentPatientData> _documentPatients;
        private ObservableCollection<DocumentEmployeeTeamData> _documentEmployeeTeams;
        private ObservableCollection<DocumentPatientGroupData> _documentPatientGroups;

        public string DocumentType
        {
            get
            {
                return _documentType;
            }
            set
            {
                this.SetProperty(ref this._documentType, value);
            }
        }

        public int DocumentVersion
        {
            get
            {
                return _documentVersion;
            }
            set
            {
                this.SetProperty(ref this._documentVersion, value);
            }
        }

        public Nullable<DateTime> DateCreate
        {
            get
            {
                return _dateCreate;
            }
            set
            {
                this.SetProperty(ref this._dateCreate, value);
            }
        }

        public Nullable<DateTime> DateEdit
        {
            get
            {
                return _dateEdit;
            }
            set
            {
                this.SetProperty(ref this._dateEdit, value);
            }
        }

        public Boolean Hidden
        {
            get
            {
                return _hidden;
            }
            set
            {
                this.SetProperty(ref this._hidden, value);
            }
        }

        public string ReasonForDeletion
        {
            get
            {
                return _reasonForDeletion;
            }
            set
            {
                this.SetProperty(ref this._reasonForDeletion, value);
            }
        }

        public Nullable<int> IdUserProtected
        {
            get
            {
                return _idUserProtected;
            }
            set
            {
                this.SetProperty(ref this._idUserProtected, value);
            }
        }

        /// <summary>
        /// Only replacing the whole collection goes through SetProperty; adding items changes the
        /// collection itself, not this property.
        /// </summary>
        public ObservableCollection<DocumentEmployeeData> DocumentEmployees
        {
            get
            {
                return _documentEmployees;
            }
            set
            {
                this.SetProperty(ref this._documentEmployees, value);
            }
        }

        public ObservableCollection<DocumentPatientData> DocumentPatients
        {
            get
            {
                return _documentPatients;
            }
            set
            {
                this.SetProperty(ref this._documentPatients, value);
            }
        }

        public ObservableCollection<DocumentEmployeeTeamData> DocumentEmployeeTeams
        {
            get
            {
                return _documentEmployeeTeams;
            }
            set
            {
                this.SetProperty(ref this._documentEmployeeTeams, value);
            }
        }

        public ObservableCollection<DocumentPatientGroupData> DocumentPatientGroups
        {
            get
            {
                return _documentPatientGroups;
            }
            set
            {
                this.SetProperty(ref this._documentPatientGroups, value);
            }
        }


        /// <summary>
        /// Writes onto the entity that is passed in; none is created here.
        /// </summary>
        protected internal override Document ToEntity(Document entity, params object[] parameters)
        {
            // A negative Id keeps the entity's existing Id.
            if (Id >= 0)
            {
                entity.Id = Id;
            }
            entity.DocumentType = DocumentType;
            entity.DocumentVersion = DocumentVersion;
            entity.DateCreate = DateCreate;
            entity.DateEdit = DateEdit;
            entity.Hidden = Hidden;
            entity.ReasonForDeletion = ReasonForDeletion;
            entity.IdUserProtected = IdUserProtected;
            // For each relation set, ToEntities gets the entity's current collection, the transfer
            // items and the parent entity as an extra parameter, and its result replaces the
            // entity's collection. A null transfer collection is passed on as null through the
            // null-conditional Cast.
            entity.DocumentEmployees = 
                ToEntities<DocumentEmployeeData, DocumentEmployee>(entity.DocumentEmployees, DocumentEmployees?.Cast<DocumentEmployeeData>(), entity);
            entity.DocumentPatients = 
                ToEntities<DocumentPatientData, DocumentPatient>(entity.DocumentPatients, DocumentPatients?.Cast<DocumentPatientData>(), entity);
            entity.DocumentEmployeeTeams =
                ToEntities<DocumentEmployeeTeamData, DocumentEmployeeTeam>(entity.DocumentEmployeeTeams, DocumentEmployeeTeams?.Cast<DocumentEmployeeTeamData>(), entity);
            entity.DocumentPatientGroups = 
                ToEntities<DocumentPatientGroupData, DocumentPatientGroup>(entity.DocumentPatientGroups, DocumentPatientGroups?.Cast<DocumentPatientGroupData>(), entity);
            // The inherited Priority, Status and Wrote are written after the relation sets;
            // DocumentId is not written back here.
            entity.Priority = Priority;
            entity.Status = Status;
            entity.Wrote = Wrote;

            return entity;
        }

        /// <summary>
        /// Copies the scalars, including the inherited fields and DocumentId, before the relation
        /// sets.
        /// </summary>
        protected internal override void FillToTransfer(Document source, params object[] param)
        {
            Id = source.Id;
            DocumentType = source.DocumentType;
            DocumentVersion = source.DocumentVersion;
            DateCreate = source.DateCreate;
            DateEdit = source.DateEdit;
            Hidden = source.Hidden;
            ReasonForDeletion = source.ReasonForDeletion;
            IdUserProtected = source.IdUserProtected;
            Priority = source.Priority;
            Status = source.Status;
            Wrote = source.Wrote;
            DocumentId = source.DocumentId;

            // Items are appended to any collection the transfer already holds. Filling the same
            // transfer twice from an entity with 2 employee links leaves 4 items.
            if (source.DocumentEmployees != null)
            {
                // The collection is created only when the entity has one; a null entity collection
                // leaves the transfer's collection as it was.
                if (DocumentEmployees == null)
                {
                    DocumentEmployees = new ObservableCollection<DocumentEmployeeData>();
                }

                foreach (var documentEmployees in source.DocumentEmployees)
                {
                    // Each link entity becomes its own transfer object through the generic
                    // CreateData, typed by both the transfer and the entity class.
                    DocumentEmployeeData data = TransferData<DocumentEmployee>.CreateData<DocumentEmployeeData, DocumentEmployee>(documentEmployees);
                    DocumentEmployees.Add(data);
                }
            }

            // Patients follow the same create-if-missing-then-append pattern.
            if (source.DocumentPatients != null)
            {
                if (DocumentPatients == null)
                {
                    DocumentPatients = new ObservableCollection<DocumentPatientData>();
                }

                foreach (var documentPatients in source.DocumentPatients)
                {
                    DocumentPatientData data = TransferData<DocumentPatient>.CreateData<DocumentPatientData, DocumentPatient>(documentPatients);
                    DocumentPatients.Add(data);
                }
            }

            // Employee teams follow the same create-if-missing-then-append pattern.
            if (source.DocumentEmployeeTeams != null)
            {
                if (DocumentEmployeeTeams == null)
                {
                    DocumentEmployeeTeams = new ObservableCollection<DocumentEmployeeTeamData>();
                }

                foreach (var documentEmployeeTeams in source.DocumentEmployeeTeams)
                {
                    DocumentEmployeeTeamData data = TransferData<DocumentEmployeeTeam>.CreateData<DocumentEmployeeTeamData, DocumentEmployeeTeam>(documentEmployeeTeams);
                    DocumentEmployeeTeams.Add(data);
                }
            }

            // Patient groups follow the same create-if-missing-then-append pattern.
            if (source.DocumentPatientGroups != null)
            {
                if (DocumentPatientGroups == null)
                {
                    DocumentPatientGroups = new ObservableCollection<DocumentPatientGroupData>();
                }

                foreach (var documentPatientGroups in source.DocumentPatientGroups)
                {
                    DocumentPatientGroupData data = TransferData<DocumentPatientGroup>.CreateData<DocumentPatientGroupData, DocumentPatientGroup>(documentPatientGroups);
                    DocumentPatientGroups.Add(data);
                }
            }
        }
    }
}
