namespace BridaZa.Stuff.Providers.Users
{
    /// <summary>
    /// Bardzo podobne do DalbeBex.Database.Schemas.Custom.IEmployeeSetting i klasowa DocumentKeywordPattern
    /// Może nie istnieć
    /// </summary>
    public interface IUserSettingData
    {
        /// <summary>
        /// Id is null until the row has been stored.
        /// </summary>
        int? Id { get; set; }
        int UserId { get; set; }
        string Key { get; set; }
        object Value { get; set; }
        bool Hidden { get; set; }
    }
}
