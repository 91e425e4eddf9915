using System.Net;

namespace BridaZa.Stuff.Providers.Database {

    /// <summary>
    /// Interface zwróconej odppowiedzi z zapytania
    /// </summary>
    public interface IRequestAnswer {
        /// <summary>
        /// Zwraca obiekt danego typu T
        /// </summary>
        /// <typeparam name="T">typ deserializowanego obiektu z odpowiedzi</typeparam>
        T GetAnswerObject<T>();

        /// <summary>
        /// Czy udane zapytanie
        /// </summary>
        public bool IsSuccessStatusCode => (int)Code >= 200 && (int)Code <= 299;

        /// <summary>
        /// Zwracany status z zapytania
        /// </summary>
        HttpStatusCode Code { get; }

        /// <summary>
        /// Opcjonalna wiadomość
        /// </summary>
        string Message { get; }

        /// <summary>
        /// Odpowiedź nie przetworzona
        /// </summary>
        string PlainAnswerInJSON { get; }
    }
}
