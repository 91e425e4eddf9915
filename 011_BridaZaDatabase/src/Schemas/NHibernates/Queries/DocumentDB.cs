/*
 * Loads a Document by id, either as the entity or as DocumentData, and saves DocumentData back.
 * UpdateDocument picks an existing or a new entity, copies the data onto it, saves, flushes, and
 * then re-reads it through GetDocument.
 */
using System.Linq;
using BridaZa.Database.Schemas.Entities;
using BridaZa.Database.Schemas.Entities.Documents;
using BridaZa.Database.Schemas.Entities.Employees;
using BridaZa.Database.Schemas.Transfers.Documents;
using NHibernate;
using NHibernate.Linq;

namespace BridaZa.Database.Schemas.NHibernates.Queries
{
	public class DocumentDB
	{
		public Document GetDocumentDB( ISession session, long id )
		{
			// SingleOrDefault gives null when no row matches and throws if more than one does.
			return session.Query<Document>().SingleOrDefault( x => x.Id == id );
		}

		public DocumentData GetDocument( ISession session, long id )
		{
			Document document = session.Query<Document>().SingleOrDefault( x => x.Id == id );
			return document == null ? null : DocumentData.CreateData<DocumentData, Document>( document );
		}

		public DocumentData UpdateDocument( ISession session, DocumentData documentData )
		{
			Document document;
			
			// An Id of 0 or less marks a new record.
			if(documentData.Id > 0 )
			{
				// Edytujemy rekord.
				document = GetDocumentDB( session, documentData.Id );
			}
			else
			{
				// Nowy rekord.
				document = new Document();
			}

			// Wypełniamy pola aktualnym zestawem danych.
			Document documentToSave = documentData.ToEntity( document );

			// Zapisujemy.
			session.SaveOrUpdate( documentToSave );

			// Zatwierdzamy.
			session.Flush();

			// Reading again after Flush returns data built from the saved entity, including its
			// Id.
			return GetDocument( session, documentToSave.Id );
		}
	}
}
