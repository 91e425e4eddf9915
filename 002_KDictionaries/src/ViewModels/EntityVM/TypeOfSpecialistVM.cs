/*
 * Edits one specialist type and keeps its set of linked document types in step with the model's
 * specialist-to-document-type rows. The selection is an observable dictionary: changes made in the
 * UI are written to the rows, and row changes in the table rebuild the selection. The isAdding
 * flag marks when either side is being updated, so that update does not trigger a write back in
 * the other direction.
 */
using DalbeBex.Collections;
using DalbeBex.Common.Extensions;
using static KDictionaries.Database.KDictionariesDataSet;
using KDictionaries.Models;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;

namespace KDictionaries.ViewModels.EntityVM
{
    public class TypeOfSpecialistVM : EditableEntityVM<dict_specialistsRow>
    {
        public int Id { get { return GetProperty<int>("id"); } }
        public string Name { get { return GetProperty<string>("name"); } set { SetProperty("name", value); } }    
        /// <summary>
        /// All known document types, by code; only codes found here appear in the selection.
        /// </summary>
        public Dictionary<string, string> DocumentTypes { get; private set; }

        private KObservableDictionary<string, string> documentTypesSelected;
        public KObservableDictionary<string, string> DocumentTypesSelected { get { return documentTypesSelected; } }
        /// <summary>
        /// Set while the selection is rebuilt or while rows are written, so the two change handlers
        /// do not set each other off.
        /// </summary>
        private bool isAdding;

        public TypeOfSpecialistVM(Dictionary<string, string> documentTypes, dict_specialistsRow entity, IEditableEntityCollection parent) : base(entity, parent)
        {
            DocumentTypes = documentTypes;

            documentTypesSelected = new KObservableDictionary<string, string>();
            // Filled before the CollectionChanged handler is attached, so loading the selection
            // does not write rows.
            FillDocumentTyoesSelected();

            if (Parent is TypeOfSpecialistViewModel tsvm)
            {
                if (tsvm.Model is TypeOfSpecialistModel tsm)
                {
                    // Listens for row changes in the table shared by every specialist, so edits
                    // from elsewhere refresh this selection.
                    tsm.TableDocument.dict_specialists_document_typesRowChanged += TableDocument_dict_specialists_document_typesRowChanged;
                }
            }
            documentTypesSelected.CollectionChanged += DocumentTypesSelected_CollectionChanged;

        }
        private void TableDocument_dict_specialists_document_typesRowChanged(object sender, dict_specialists_document_typesRowChangeEvent e)
        {
            // The state checks come first because reading a typed column of a deleted row throws;
            // rows of other specialists are ignored, and rows changed by this object's own writes
            // are skipped while isAdding is set.
            if ((e.Row.RowState == DataRowState.Detached) 
                    || (e.Row.RowState == DataRowState.Deleted) 
                    || ((e.Row.ref_dict_specialists == Id) && !isAdding))
            {
                FillDocumentTyoesSelected();
            }
        }
        public void FillDocumentTyoesSelected()
        {
            if (Parent is TypeOfSpecialistViewModel tsvm)
            {
                if (tsvm.Model is TypeOfSpecialistModel tsm)
                {
                    isAdding = true;
                    DocumentTypesSelected.Clear();
                    // Rows that are deleted or detached are skipped, and only rows with this Id
                    // are taken.
                    var docs = tsm.TableDocument.Where(x => x.RowState != DataRowState.Deleted && x.RowState != DataRowState.Detached && x.ref_dict_specialists == Id).ToList();
                    foreach (dict_specialists_document_typesRow docRow in docs)
                    {
                        // A row whose code is not among the known types stays in the table but is
                        // left out of the selection.
                        if (DocumentTypes.ContainsKey(docRow.document_code))
                        {
                            DocumentTypesSelected.Add(docRow.document_code, DocumentTypes[docRow.document_code]);
                        }
                    }
                    isAdding = false;
                }
            }
        }
        private void DocumentTypesSelected_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            // Ignores changes caused by its own rebuild and stops the row events from the edits
            // below from rebuilding the selection.
            if (isAdding) return;
            isAdding = true;
            if (Parent is TypeOfSpecialistViewModel tsvm)
            {
                if (tsvm.Model is TypeOfSpecialistModel tsm)
                {
                    if (e.OldItems != null)
                    {
                        foreach (KeyValuePair<string, string> pair in e.OldItems)
                        {
                            // For each removed pair the live rows of this specialist are scanned
                            // again, and those with the removed code are deleted.
                            var docs = tsm.TableDocument.Where(x => x.RowState != DataRowState.Deleted && x.RowState != DataRowState.Detached && x.ref_dict_specialists == Id).ToList();
                            foreach (dict_specialists_document_typesRow docRow in docs)
                            {
                                if (docRow["document_code"].Equals(pair.Key))
                                {
                                    // Deleting a row that was only added since the last save
                                    // detaches it instead of marking it Deleted.
                                    docRow.Delete();
                                }
                            }
                        }
                    }
                    if (e.NewItems != null)
                    {
                        foreach (KeyValuePair<string, string> pair in e.NewItems)
                        {
                            // A row is added only if no live row of this specialist already has
                            // the code, so adding twice never duplicates a link.
                            if (!tsm.TableDocument.Any(x => x.RowState != DataRowState.Deleted && x.RowState != DataRowState.Detached && x.ref_dict_specialists == Id && x.document_code == pair.Key))
                            {
                                var newRow = tsm.TableDocument.Newdict_specialists_document_typesRow();
                                newRow.ref_dict_specialists = Id;
                                newRow.document_code = pair.Key;
                                tsm.TableDocument.Adddict_specialists_document_typesRow(newRow);
                            }
                        }
                    }
                }
            }
            // Marks the entity changed even though only linked rows were touched, not the entity
            // row itself.
            IsEdited = true;
            isAdding = false;
        }


        /// <summary>
        /// Rolls back the row, then each of its document-type rows that is not detached, deleted ones included.
        /// </summary>
        public override void RejectChanges()
        {
            base.RejectChanges();
            // After the entity row is rolled back, its document-type rows are rolled back too.
            if (Parent is TypeOfSpecialistViewModel tsvm)
            {
                if (tsvm.Model is TypeOfSpecialistModel tsm)
                {
                    // Deleted rows have no current values, so their owner Id is read from the
                    // original version.
                    var docs = tsm.TableDocument.Where(x => x.RowState != DataRowState.Detached
                        && (x.RowState == DataRowState.Deleted
                            ? Convert.ToInt64(x["ref_dict_specialists", DataRowVersion.Original]) == Id
                            : x.ref_dict_specialists == Id)).ToList();
                    foreach(dict_specialists_document_typesRow docRow in docs)
                    {
                        docRow.RejectChanges();
                    }
                }
            }
        }
        public override string? GetErrorMessage()
        {
            string? message = null;
            // The placeholder name, compared without case, counts the same as an empty one; a
            // valid entity yields null.
            if (string.IsNullOrWhiteSpace(Name) || string.Equals(Name, "<wpisz nazwę>", StringComparison.CurrentCultureIgnoreCase))
            {
                message = message.AddLine("Wpisz nazwę specjalności.");
            }
            return message;
        }
    }
}
