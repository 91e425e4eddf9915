/*
 * Extends IWebService with order-import steps. Besides the inherited node access, it exposes
 * string getters for the import id, user id, original number and customer fields, and their names
 * match the user_id, import_id and kontrahent_symbol parameters of ConfirmImportOrder. The Insert
 * methods take a Sfera plus positions or a document typed as plain object. GetKontrahentDataFiller
 * supplies the filler for customer data.
 */
using System.Xml;
using DalbeBex.Insert.GT.Data.Kontrahent;
using DalbeBex.Insert.GT;
using DalbeBex.Insert.GT.Data.COMWrappers;
using DalbeBex.Logs;

namespace DalbeBex.Webservice
{
    public interface IOrdersWebService : IWebService
    {
        bool SetLicenseState(string importId, string state, bool onlySecure);        
        XmlDocument GetNodes(bool onlySecure);        
        bool ConfirmImportOrder(string user_id, string import_id, string kontrahent_symbol, bool onlySecure);
        bool PostConfirmImportOrder(string import_id, object kontrahent, object dokument, bool onlySecure);

        bool IsFirma();
        bool IsAnonimowy();

        string ImportId();
        string UserId();
        string NumerOryginalny();
        string KontrahentSymbol();
        string KontrahentImie();
        string KontrahentNazwisko();
        string KontrahentEmail();
        string KontrahentNip();

        void InsertPozycjeToZamowienie(Sfera sfera, object pozycje, Log log);
        void InsertZamowienieDataWithSubiekt(Insert.GT.Sfera sfera, /*ISuDokument*/ object suDok);        
        IKontrahentDataFiller GetKontrahentDataFiller();
    }
}
