/*
 * Fetches, updates and protects documents by building queries on the document path and running
 * them through the request service given at construction. Unlike the note repository, each method
 * hands back the raw IRequestAnswer, so callers choose how to read the result.
 */
using BridaZa.Database.Schemas.Repositories;
using BridaZa.Database.Schemas.Transfers.Documents;
using BridaZa.Stuff;
using BridaZa.Stuff.Providers.Database;

using System;
using System.Threading.Tasks;

using System.Net.NetworkInformation;
using BridaZa.Database.Requests;

namespace BridaZa.Database.Schemas.Repositories {
    public class DocumentRepository: IDatabaseRepository {
		private IRequestServiceExecute requestService;

		internal DocumentRepository(IRequestServiceExecute irs) {
			this.requestService = irs;
		}

		public async Task<IRequestAnswer> GetDocumentById(Int64 id) {
			IRequestQuery request = new RequestQuery(RequestQueryType.GET).AddPath("document").AddArgument("Id", id);
			return await requestService.ExecuteAsync(request).ConfigureAwait(true);
		}

		public async Task<IRequestAnswer> UpdateDocumentData(DocumentData documentData) {
			IRequestQuery request = new RequestQuery(RequestQueryType.PUT).AddPath("document").AddData(documentData);
			return await requestService.ExecuteAsync(request).ConfigureAwait(false);
		}

		/// <summary>
		/// Sends an ACTION query rather than a PUT. One call serves both protecting and
		/// unprotecting, since protect is passed through unchanged as isProtect alongside the
		/// document and user ids.
		/// </summary>
		public async Task<IRequestAnswer> ProtectDocument(Int32 idDocument, Int32 idUser, Boolean protect) {
			IRequestQuery request = new RequestQuery(RequestQueryType.ACTION).AddPath("document")
				.AddArgument("idDocument", idDocument)
				.AddArgument("idUser", idUser)
				.AddArgument("isProtect", protect);
			return await requestService.ExecuteAsync(request).ConfigureAwait(false);
		}
	}
}
