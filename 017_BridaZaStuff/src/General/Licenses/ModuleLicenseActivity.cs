
namespace BridaZa.Stuff.General.Licenses
{
    /// <summary>
    /// Informuje czy okres licencji jest aktywny
    /// </summary>
    public enum ModuleLicenseActivity
    {
        /// <summary>
        /// The members have no explicit values, so their order fixes the numbers; stored or
        /// compared numbers shift if members are reordered or inserted.
        /// </summary>
        WrongDatabaseLocation,
        ActiveInFuture,
        Active,
        Expired,
        Blocked,
        WrongAppVersion,
    }
}
