namespace BridaZa.Patients.Features.Groups.ViewModels.Enums
{
    /// <summary>
    /// Priority of a patient group, on the same scale as the other documents (a new group gets 4).
    /// </summary>
    internal enum GroupPriority
    {
        Low = 00,
        Normal = 04,
        Hight = 08,
        Critical = 12
    }
}
