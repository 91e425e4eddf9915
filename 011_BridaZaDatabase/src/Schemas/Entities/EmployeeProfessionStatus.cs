namespace BridaZa.Database.Schemas.Entities
{
    /// <summary>
    /// Values of DictionaryJobTitle.Status; the finders list only active (1) titles.
    /// </summary>
    public static class EmployeeProfessionStatus
    {
        public const int Inactive = 0;
        public const int Active = 1;
    }
}
