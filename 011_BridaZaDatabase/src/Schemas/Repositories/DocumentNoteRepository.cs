/*
 * Reads and updates document notes through a request service given at construction. Each method
 * builds a query on the document_note path, runs it asynchronously and turns the answer into a
 * DocumentNoteData. The two reads differ only in the argument they filter by: the note's own Id or
 * Document.Id.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using BridaZa.Database.Schemas.Transfers.Documents;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Database.Requests;
using BridaZa.Database.Schemas.Transfers;
using Newtonsoft.Json;

namespace BridaZa.Database.Schemas.Repositories {
	public class DocumentNoteRepository: IDatabaseRepository {
		private IRequestServiceExecute requestService;

		/// <summary>
		/// Internal, so instances come only from code in this assembly, which supplies the request
		/// service.
		/// </summary>
		internal DocumentNoteRepository(IRequestServiceExecute irs){
			this.requestService = irs;
		}

		public async Task<DocumentNoteData> GetDocumentNoteById(Int64 id){
			IRequestQuery request = new RequestQuery(RequestQueryType.GET).AddPath("document_note").AddArgument("Id", id);
			IRequestAnswer answer = await requestService.ExecuteAsync(request).ConfigureAwait(true);
			return answer.GetAnswerObject<DocumentNoteData>();
		}

		public async Task<DocumentNoteData> GetDocumentNoteByIdDocument(Int64 idDocument) {
			IRequestQuery request = new RequestQuery(RequestQueryType.GET).AddPath("document_note").AddArgument("Document.Id", idDocument);
			IRequestAnswer answer = await requestService.ExecuteAsync(request).ConfigureAwait(true);
			return answer.GetAnswerObject<DocumentNoteData>();
		}

		public async Task<DocumentNoteData> UpdateDocumentNoteData(DocumentNoteData documentNoteData) {
			IRequestQuery request = new RequestQuery(RequestQueryType.PUT).AddPath("document_note").AddData<DocumentNoteData>(documentNoteData);
			// Unlike the two reads, this await does not resume on the captured context. The method
			// returns the object read from the answer, not the argument passed in.
			IRequestAnswer answer = await requestService.ExecuteAsync(request).ConfigureAwait(false);
			return documentNoteData = answer.GetAnswerObject<DocumentNoteData>();
		}
	}

}
