
/*
 * Formats company addresses as full strings through CompaniesDB, either one address or all
 * addresses of an address book, passing CompanyAddressBookData.DefaultAddress to AsFullString.
 */
using BridaZa.Stuff.General;

using NHibernate;

using System;
using System.Collections.Generic;
using System.Linq;

namespace BridaZa.Database.Schemas.NHibernates.Queries
{
	class FullAddressData
	{
		public static String GetFullAddress( ISession session, long addressBookID, long addressID, EntryType entryType = EntryType.NONE )
		{
			return new CompaniesDB()
				.SimpleGetAddress( session, addressBookID, addressID, entryType )
				.AsFullString( CompanyAddressBookData.DefaultAddress );
		}

		/// <summary>
		/// The Select is deferred, so the strings are built only when the result is enumerated.
		/// </summary>
		public static IEnumerable<String> GetFullAddress( ISession session, long addressBookID, EntryType entryType = EntryType.NONE )
		{
			return new CompaniesDB()
				.SimpleGetAddresses( session, addressBookID, entryType )
				.Select( x => x.AsFullString( CompanyAddressBookData.DefaultAddress ) );
		}
	}
}
