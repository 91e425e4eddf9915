/*
 * Declares how order data and its line items are written through an ISfera, with a chainable text
 * decoder setter.
 */
using DalbeBex.Insert.GT.Helpers;
using DalbeBex.Logs;

namespace DalbeBex.Insert.GT.Data.Zamowienia
{
    public interface IZamowienieDataFiller
    {
        void InsertPozycjeToZamowienie(ISfera sfera, object pozycjeZamowienia, Log log);
        IZamowienieDataFiller SetTextDecoder(IImportedTextDecoder decoder);
        void InsertZamowienieDataWithSubiekt(ISfera sfera, object suDok);
    }
}
