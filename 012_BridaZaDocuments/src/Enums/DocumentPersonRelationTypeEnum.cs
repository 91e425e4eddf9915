namespace BridaZa.Documents.Enums
{
    /// <summary>
    /// Relation of a person (patient, employee, team, group) to a document; stored as a number in
    /// the relation tables.
    /// </summary>
    public enum DocumentPersonRelationTypeEnum : long
    {
        Related = 0,
        Author = 1,
        Recipient = 2
    }
}
