using System;
using System.Collections.Generic;

namespace DalbeBex.DataExchange.DataAccess
{
    /// <summary>
    /// The SQL Server type a .NET value is declared as in a query (DECLARE @name type).
    /// </summary>
    public static class DatabaseTypesConverter
    {
        private static readonly Dictionary<Type, string> types = new Dictionary<Type, string>
        {
            { typeof(bool), "bit" }, { typeof(byte), "tinyint" }, { typeof(short), "smallint" }, { typeof(int), "int" },
            { typeof(long), "bigint" }, { typeof(decimal), "decimal(18, 4)" }, { typeof(float), "real" }, { typeof(double), "float" },
            { typeof(DateTime), "datetime" }, { typeof(Guid), "uniqueidentifier" }, { typeof(byte[]), "varbinary(max)" },
        };

        /// <summary>A nullable type is declared as its underlying type; anything else is text.</summary>
        public static string GetDbType(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return types.TryGetValue(type, out var dbType) ? dbType : "nvarchar(max)";
        }
    }
}
