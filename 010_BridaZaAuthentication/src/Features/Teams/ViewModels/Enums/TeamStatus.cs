/*
 * Team status values: Inactive is 0 and Active is 1.
 */
namespace BridaZa.Authentication.Features.Teams.ViewModels.Enums
{
    internal enum TeamStatus
    {
        Inactive,
        Active
    }
}
