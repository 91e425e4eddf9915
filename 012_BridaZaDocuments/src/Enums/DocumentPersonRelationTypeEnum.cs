namespace BridaZa.Documents.Enums
{
    /// <summary>
    /// Relation of a person (patient, employee, team, group) to a document; stored as a number in
    /// the relation tables.
    /// </summary>
    public enum DocumentPersonRelationTypeEnum : long
    {
        // The element a document is made for: the lists of a patient's, group's, team's and
        // employee's documents join its documents by relation_type = 3.
        Related = 3,
        Author = 1,
        Recipient = 2
    }
}
