namespace BridaZa.Documents.General.Extensions
{
    /// <summary>
    /// Result of the check whether a user may work on a study type.
    /// </summary>
    public enum PermissionType
    {
        Access,
        LackLicense,
        LackRole,
        LackCertificate,
        /// <summary>The user's kind of principal is not known to the check.</summary>
        Unknown
    }
}
