using System.Collections.Generic;
using System.Linq;
using BridaZa.Database.Schemas.Entities;
using BridaZa.Database.Schemas.Transfers;

namespace BridaZa.Database.Extensions
{
    /// <summary>
    /// The validation messages of transferred data, as a window lists them before saving.
    /// </summary>
    public static class ValidationTransferDataExtensions
    {
        public static IEnumerable<string> GetAllError<T>(this ValidationTransferData<T> data) where T : class, IEntityId
        {
            return data.Validator?.GetAllErrors() ?? Enumerable.Empty<string>();
        }
    }
}
