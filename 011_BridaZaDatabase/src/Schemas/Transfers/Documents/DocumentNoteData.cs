/*
 * Copies a document note and its parent document between entity and transfer form, and manages the
 * required-field rules for editing. ToEntity copies the note's own fields, then converts the
 * nested DocumentData into a Document. FillToTransfer copies the note fields and builds a fresh
 * DocumentData from the note's document. CreateValidators and ClearValidators add rules to and
 * remove rules from the inherited Validator.
 */
using BridaZa.Database.Schemas.Entities.Documents;
using System;
using BridaZa.Database.Schemas.Entities;

namespace BridaZa.Database.Schemas.Transfers.Documents
{
    public class DocumentNoteData : ValidationTransferData<DocumentNote>
    {
        private DocumentData _document;
        private string _description;
        private string _content;
        private DateTime? _date;
        private string _place;


        public virtual DocumentData Document
        {
            get
            {
                return _document;
            }
            set
            {
                this.SetProperty(ref this._document, value);
            }
        }

        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                this.SetProperty(ref this._description, value);
            }
        }

        public string Content
        {
            get
            {
                return _content;
            }
            set
            {
                this.SetProperty(ref this._content, value);
            }
        }

        public DateTime? Date
        {
            get
            {
                return _date;
            }
            set
            {
                this.SetProperty(ref this._date, value);
            }
        }

        public string Place
        {
            get
            {
                return _place;
            }
            set
            {
                this.SetProperty(ref this._place, value);
            }
        }
        protected internal override DocumentNote ToEntity(DocumentNote entity, params object[] parameters)
        {
            // A negative Id keeps the entity's existing Id.
            if (Id >= 0)
            {
                entity.Id = Id;
            }

            entity.Description = Description;
            entity.Content = Content;
            entity.Date = Date;
            entity.Place = Place;
            
            // A non-negative Id reuses the note's current Document and overwrites it; a negative
            // Id gets a new Document. For example, Id 5 updates entity.Document in place, while Id
            // -1 attaches a new one. The transfer's Document must be set, because its ToEntity is
            // called in both cases, with no extra parameters.
            var document = Id >= 0 ? entity.Document : new Document();
            document = Document.ToEntity(document);
            
            entity.Document = document;

            return entity;
        }

        protected internal override void FillToTransfer(DocumentNote source, params object[] param)
        {
            Id = source.Id;
            Description = source.Description;
            Content = source.Content;
            Date = source.Date;
            Place = source.Place;

            // A new DocumentData replaces any earlier one on every fill, so Document is not null
            // afterwards. If the note has no document, it stays an empty DocumentData.
            DocumentData document = new DocumentData();
            
            if (source.Document != null)
            {
                document.FillToTransfer(source.Document, param);
            }

            Document = document;
        }

        /// <summary>
        /// Adds not-empty rules for Description, Content, Date and Place, all using the same
        /// resource-key prefix below.
        /// </summary>
        public void CreateValidators()
        {
            const string resourceKey = "txt.BridaZa.Document.Note.";
            DalbeBex.MVVM.Validator.ValidatorFunctions.AddRuleRequistNotEmpty(Validator, () => Description, resourceKey);
            DalbeBex.MVVM.Validator.ValidatorFunctions.AddRuleRequistNotEmpty(Validator, () => Content, resourceKey);
            DalbeBex.MVVM.Validator.ValidatorFunctions.AddRuleRequistNotEmpty(Validator, () => Date, resourceKey);
            DalbeBex.MVVM.Validator.ValidatorFunctions.AddRuleRequistNotEmpty(Validator, () => Place, resourceKey);
        }

        public void ClearValidators()
        {
            // Removes every rule from the Validator, including any that were not added by
            // CreateValidators.
            Validator.RemoveAllRule();
        }
    }
}
