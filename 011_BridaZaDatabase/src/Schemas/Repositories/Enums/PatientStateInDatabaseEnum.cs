/*
 * Five patient states in the database, from NotExit to DeletedWithRestrict.
 */
namespace BridaZa.Database.Schemas.Repositories.Enums
{
    public enum PatientStateInDatabaseEnum
    {
        NotExit,
        Occurs,
        OccursWithRestict,
        Deleted,
        DeletedWithRestrict,
    }
}
