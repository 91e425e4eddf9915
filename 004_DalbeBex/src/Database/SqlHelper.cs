using System;
using System.Collections.Generic;
using System.Data;

namespace DalbeBex.Database
{
	public static class SqlHelper
	{
		/// <summary>
		/// Filled once in the static constructor and only read afterwards.
		/// </summary>
		static Dictionary<Type, SqlDbType> typeMap;

		// Create and populate the dictionary in the static constructor
		static SqlHelper()
		{
			typeMap = new Dictionary<Type, SqlDbType>();

			typeMap[typeof(string)] = SqlDbType.NVarChar;
			typeMap[typeof(char[])] = SqlDbType.NVarChar;
			typeMap[typeof(byte)] = SqlDbType.TinyInt;
			typeMap[typeof(short)] = SqlDbType.SmallInt;
			typeMap[typeof(int)] = SqlDbType.Int;
			typeMap[typeof(long)] = SqlDbType.BigInt;
			typeMap[typeof(byte[])] = SqlDbType.Image;
			typeMap[typeof(bool)] = SqlDbType.Bit;
			typeMap[typeof(DateTime)] = SqlDbType.DateTime2;
			typeMap[typeof(DateTimeOffset)] = SqlDbType.DateTimeOffset;
			typeMap[typeof(decimal)] = SqlDbType.Money;
			typeMap[typeof(float)] = SqlDbType.Real;
			typeMap[typeof(double)] = SqlDbType.Float;
			typeMap[typeof(TimeSpan)] = SqlDbType.Time;
		}

		/// <summary>
		/// Determine a SQL Server DbType based on the given type.
		/// </summary>
		/// <param name="giveType"></param>
		/// <returns></returns>
		public static SqlDbType GetDbType(Type giveType)
		{
			// Allow nullable types to be handled
			giveType = Nullable.GetUnderlyingType(giveType) ?? giveType;

			// Only the exact listed types match. Nullable wrappers are unwrapped first, so int?
			// gives Int, but enums, derived types and other array types reach the exception.
			if (typeMap.ContainsKey(giveType))
			{
				return typeMap[giveType];
			}

			// Thrown for every unmapped type. A null giveType fails earlier, in
			// Nullable.GetUnderlyingType, with ArgumentNullException.
			throw new ArgumentException($"{giveType.FullName} nie jest obsługiwany przez SqlHelper.");
		}
		/// <summary>
		/// Determine a SQL Server DbType based on the given type.
		/// </summary>
		/// <returns></returns>
		public static SqlDbType GetDbType<T>()
		{
			return GetDbType(typeof(T));
		}

	}
}
