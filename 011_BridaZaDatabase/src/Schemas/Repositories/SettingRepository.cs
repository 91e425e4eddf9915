/*
 * Fetches and updates the organizational unit settings through IRequestServiceExecute. It sends a
 * GET, or a PUT carrying the data, on the "setting" path and reads the answer back as
 * OrganizationalUnitData.
 */
using BridaZa.Database.Requests;
using BridaZa.Database.Schemas.Transfers.OrganizationalUnits;

using BridaZa.Stuff.Providers.Database;

using System;
using System.Threading.Tasks;

namespace BridaZa.Database.Schemas.Repositories
{
	public class SettingRepository : IDatabaseRepository
	{
		private IRequestServiceExecute requestService;

		/// <summary>
		/// RepositoryCreator finds this public constructor taking IRequestServiceExecute first.
		/// </summary>
		public SettingRepository(IRequestServiceExecute irs)
		{
			this.requestService = irs;
		}

		public async Task<OrganizationalUnitData> GetOranizationalUnit()
		{
			// ConfigureAwait(false) lets the rest of the method continue without returning to the
			// caller's synchronization context.
			IRequestAnswer requestAnswer = await this.requestService.ExecuteAsync(
				new RequestQuery(RequestQueryType.GET)
				.AddPath("setting")
			).ConfigureAwait(false);

			return requestAnswer.GetAnswerObject<OrganizationalUnitData>();
		}

		public async Task<OrganizationalUnitData> UpdateOrgranizationalUnit(OrganizationalUnitData data)
		{
			IRequestAnswer requestAnswer = await this.requestService.ExecuteAsync(
				new RequestQuery(RequestQueryType.PUT)
				.AddPath("setting")
				.AddData(data)
			).ConfigureAwait(false);

			return requestAnswer.GetAnswerObject<OrganizationalUnitData>();
		}
	}
}
