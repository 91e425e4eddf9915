/*
 * Declares Fill for an untyped oKon with an optional sym that defaults to -1, and a SetTextDecoder
 * that returns the filler so calls can be chained.
 */
using DalbeBex.Insert.GT.Helpers;

namespace DalbeBex.Insert.GT.Data.Kontrahent
{
    public interface IKontrahentDataFiller
    {
        void Fill(object oKon, int sym = -1);
        IKontrahentDataFiller SetTextDecoder(IImportedTextDecoder decoder);
    }
}
