namespace BridaZa.Database.Update
{
    using System;

    /// <summary>
    /// Выбрасывается при ошибке на версии 11(14)
    /// </summary>
    public class UpdateVersion11_14Exception : Exception
    {
        /// <inheritdoc/>
        public UpdateVersion11_14Exception() : base() { }
#pragma warning disable CS1591
        /// <inheritdoc/>
        public UpdateVersion11_14Exception(string message) : base(message) { }

        /// <inheritdoc/>
        public UpdateVersion11_14Exception(string message, Exception innerException) : base(message, innerException) { }
#pragma warning restore CS1591
    }
}
