/*
 * Builds repository instances by reflection, calling a constructor that takes an
 * IRequestServiceExecute. It tries a public constructor first, then a non-public instance one, and
 * throws if neither exists.
 */
using BridaZa.Database.Requests;

using BridaZa.Stuff.Providers.Database;

using System;
using System.Reflection;

namespace BridaZa.Database.Schemas.Repositories
{
	public static class RepositoryCreator
	{
		public static T CreateRepository<T>(Type type, IRequestServiceExecute requestServiceExecute) where T : IDatabaseRepository
		{
			ConstructorInfo constructorInfo = type.GetConstructor(new Type[] { typeof(IRequestServiceExecute) });
			if (constructorInfo == null)
			{
				constructorInfo = type.GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, new Type[] { typeof(IRequestServiceExecute) });
			}

			if (constructorInfo == null)
			{
				throw new Exception($"RepositoryCreator.CreateRepository<{typeof(T).Name}>(): nie znaleziono konstruktora repozytorium dla typu {typeof(T).FullName}.");
			}

			// type need not be T itself, but the created object must be castable to T, or this
			// cast throws InvalidCastException.
			return (T)constructorInfo.Invoke(new object[] { requestServiceExecute } );
		}

		public static T CreateRepository<T>(IRequestServiceExecute requestServiceExecute) where T : IDatabaseRepository
		{
			return CreateRepository<T>(typeof(T), requestServiceExecute);
		}
	}
}
