/*
 * Loads and saves DocumentNote records in the same way as DocumentDB, with one extra lookup by the
 * id of the owning document. Before a note is saved, DbBasicFunction.SetDocumentIdentifier is
 * called with the NOTE document type's short code and the note's Document.
 */
using BridaZa.Database.Schemas.Entities.Documents;
using BridaZa.Database.Schemas.Transfers.Documents;

using BridaZa.Stuff.General;

using NHibernate;
using NHibernate.Linq;
using System;
using System.Linq;

namespace BridaZa.Database.Schemas.NHibernates.Queries
{
	public class DocumentNoteDB
	{
		public DocumentNote GetDocumentNoteDB( ISession session, Int64 id )
		{
			return session.Query<DocumentNote>()
				.SingleOrDefault( x => x.Id == id );
		}

		public DocumentNoteData GetDocumentNote( ISession session, Int64 id )
		{
			DocumentNote documentNote = session.Query<DocumentNote>()
					.SingleOrDefault( x => x.Id == id );
			return documentNote == null ? null : DocumentNoteData.CreateData<DocumentNoteData, DocumentNote>( documentNote );
		}

		public DocumentNoteData GetDocumentNoteByIdDocument( ISession session, Int64 idDocument )
		{
			DocumentNote documentNote = session.Query<DocumentNote>()
					.SingleOrDefault( x => x.Document.Id == idDocument );
			return documentNote == null ? null : DocumentNoteData.CreateData<DocumentNoteData, DocumentNote>( documentNote );
		}

		public DocumentNoteData UpdateDocumentNote( ISession session, DocumentNoteData documentNoteData )
		{
			DocumentNote documentNote;
			
			// An Id above 0 edits the stored note; any other Id fills a new entity.
			if(documentNoteData.Id > 0 )
			{
				// Edytujemy rekord.
				documentNote = GetDocumentNoteDB( session, documentNoteData.Id );
			}
			else
			{
				// Nowy rekord.
				documentNote = new DocumentNote();
			}

			// Wypełniamy pola aktualnym zestawem danych.
			DocumentNote documentNoteToSave = documentNoteData.ToEntity( documentNote );

			// Runs after ToEntity, so it receives the Document as filled from the data, and before
			// SaveOrUpdate and Flush.
			BridaZa.Database.Schemas.Entities.DbBasicFunction.SetDocumentIdentifier(
				session,
				BridaZa.Stuff.General.Documents.DocumentType.NOTE.ShortCode,
				documentNoteToSave.Document );

			// Zapisujemy.
			session.SaveOrUpdate( documentNoteToSave );

			// Zatwierdzamy.
			session.Flush();

			// Re-reads the note so the returned data reflects the flushed state.
			return GetDocumentNote( session, documentNoteToSave.Id );
		}
	}
}
