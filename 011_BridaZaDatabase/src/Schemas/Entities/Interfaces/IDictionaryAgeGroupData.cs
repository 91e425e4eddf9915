namespace BridaZa.Database.Schemas.Entities.Interfaces
{
    /// <summary>
    /// Age group dictionary entry: a name with an age range.
    /// </summary>
    public interface IDictionaryAgeGroupData : IDictionaryDefaultData
    {
        long AgeFrom { get; }
        long AgeTo { get; }
    }
}
