namespace BridaZa.Patients.Features.Groups.ViewModels.Enums
{
    /// <summary>
    /// Status of a patient group, as stored in patient_group.status (0 inactive, 1 active).
    /// </summary>
    internal enum GroupStatus
    {
        Inactive,
        Active
    }
}
