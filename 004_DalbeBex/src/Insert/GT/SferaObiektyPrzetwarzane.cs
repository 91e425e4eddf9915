/*
 * Builds a seven-slot object array for a document, filled first from the given document and then
 * from its related client order and invoice when those lookups find one.
 */
using DalbeBex.Insert.GT.Data.COMWrappers;

namespace DalbeBex.Insert.GT
{
    public partial class SferaObiektyPrzetwarzane
    {
        private object[] fillDocumentsArray(ISuDokument suDokument, Sfera sfera)
        {
            object[] result = new object[7];

            fillDocumentsArray_fillArrayFromStartObject(suDokument, result);

            ISuDokument zamowienieKl = fillDocumentsArray_findZamowienieKlienta(suDokument, sfera);

            // A null lookup skips its fill step, so slots it would set keep earlier values or stay
            // null.
            if (zamowienieKl != null)
            {

                fillDocumentsArray_fillArrayFromZamowienieKlienta(zamowienieKl, result);
            }

            ISuDokument faktura = fillDocumentsArray_findFaktura(suDokument, sfera);

            if (faktura != null)
            {
                fillDocumentsArray_fillArrayFromFaktura(faktura, result);
            }

            return result;
        }
    }
}
