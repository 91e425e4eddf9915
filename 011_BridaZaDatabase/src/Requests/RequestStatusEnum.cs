namespace BridaZa.Database.Requests
{
    // Статусы при получении сущностей
    public enum RequestStatusEnum
    {
        /// <summary>
        /// Status while entities are being fetched.
        /// </summary>
        None,
        Waiting,
    }
}
