namespace BridaZa.Database.Update.ViewModel
{
    /// <summary>
    /// Progress bar states of the database update.
    /// </summary>
    public enum DatabaseUpdateFacadeProgressBarStateTypeEnum
    {
        /// <summary>
        /// Начальное состояние, используется при проверки состояния базы данных
        /// </summary>
        None,

        /// <summary>
        /// Выполняется обновление.
        /// </summary>
        Updating,

        /// <summary>
        /// Ошибка обновления.
        /// </summary>
        Error,

        /// <summary>
        /// Обновление выполнено.
        /// </summary>
        Complete,
    }
}
