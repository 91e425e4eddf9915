
/*
 * Offers the same address formatting as FullAddressData, but backed by CompanyDataProvider, plus a
 * lookup of the address book itself.
 */
using BridaZa.Stuff.General;

using NHibernate;

using System;
using System.Collections.Generic;
using System.Linq;

namespace BridaZa.Database.Schemas.NHibernates.Queries
{
	public class FullAddressDataProvider
	{
		public static String GetFullAddress( ISession session, long addressBookID, long addressID, EntryType entryType = EntryType.NONE )
		{
			return new CompanyDataProvider()
				.SimpleGetAddress( session, addressBookID, addressID, entryType )
				.AsFullString( CompanyAddressBookData.DefaultAddress );
		}

		public static IEnumerable<String> GetFullAddress( ISession session, long addressBookID, EntryType entryType = EntryType.NONE )
		{
			// A new CompanyDataProvider is created for each call; none is kept between calls.
			return new CompanyDataProvider()
				.SimpleGetAddresses( session, addressBookID, entryType )
				.Select( x => x.AsFullString( CompanyAddressBookData.DefaultAddress ) );
		}

		/// <summary>
		/// Try pattern: result is whatever FindByIDCompany returns for addressBookID, and the
		/// method returns true when that is not null.
		/// </summary>
		public static bool TryGetAddressBook( ISession session, long addressBookID, out CompanyAddressBook result )
		{
			result = new CompanyDataProvider()
				.FindByIDCompany( session, addressBookID );

			return result != null;
		}
	}
}
