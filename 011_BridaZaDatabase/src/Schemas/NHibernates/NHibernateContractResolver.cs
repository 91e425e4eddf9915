/*
 * Makes Json.NET build contracts for NHibernate proxies from the proxy's base type, which is the
 * mapped entity class, so proxies serialize like their entities.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

using NHibernate.Proxy;

using System;

namespace BridaZa.Database.Schemas.NHibernates
{
	class NHibernateContractResolver : DefaultContractResolver
	{
		protected override JsonContract CreateContract( Type objectType )
		{
			if( typeof( INHibernateProxy ).IsAssignableFrom( objectType ) )
			{
				return base.CreateContract( objectType.BaseType );
			}

			return base.CreateContract( objectType );
		}
	}
}
