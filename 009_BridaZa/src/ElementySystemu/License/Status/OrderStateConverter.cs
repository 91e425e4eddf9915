using System;

namespace BridaZa.ElementySystemu.License.Status
{
    /// <summary>
    /// Maps the order state the licence server reports to OrderServerState.
    /// </summary>
    internal static class OrderStateConverter
    {
        /// <summary>
        /// Accepts the state's name in any case, with or without underscores ("waiting_pay"), or its number;
        /// anything else is Undefined.
        /// </summary>
        public static OrderServerState ConvertFromServer(string? state)
        {
            if (!string.IsNullOrEmpty(state) &&
                Enum.TryParse(state.Replace("_", ""), true, out OrderServerState result) &&
                Enum.IsDefined(typeof(OrderServerState), result))
                return result;
            return OrderServerState.Undefined;
        }
    }
}
