namespace DalbeBex.Insert.GT.Data.Kontrahent
{
    public interface IKontrahentDataFiller
    {
        /// <summary>
        /// Fill kontrahent with data from compatible website, gained from import-id order details.
        /// </summary>
        void Fill(object oKon/*ISuKontrahent*/, Webservice.IOrdersWebService ws, int sym = -1);

        /// <summary>
        /// Data will be formatted by TextDecoder, compatible with MD dictionaries.
        /// </summary>
        IKontrahentDataFiller SetTextDecoder(Helpers.IImportedTextDecoder decoder); 
    }
}
