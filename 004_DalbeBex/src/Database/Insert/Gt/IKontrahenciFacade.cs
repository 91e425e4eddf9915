using System.Collections.Generic;

namespace DalbeBex.Database.Insert.Gt
{
    /// <summary>
    /// Contractor lookups in the Subiekt GT database, either by tax number or by first and last
    /// name.
    /// </summary>
    public interface IKontrahenciFacade
    {
        List<object> FindKontrahenci(string nip);
        List<object> FindKontrahenci(string imie, string nazwisko);
        /// <summary>
        /// Zwraca najwyższą wartość pola "symbol" w tablicy KONTRAHENT. Jeżeli tablica jest pusta to funkcja zwraca 0.
        /// </summary>
        int GetMaxSymbol();
        object GetPropertyValue();
    }
}
