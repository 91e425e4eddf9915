/*
 * Team priority levels spaced four apart, from Low at 0 to Critical at 12.
 */
namespace BridaZa.Authentication.Features.Teams.ViewModels.Enums
{
    internal enum TeamPriority
    {
        Low = 00,
        Normal = 04,
        Hight = 08,
        Critical = 12
    }
}
