/*
 * Extends IWebService with what an order import uses. It has license-state and confirmation calls,
 * readers for the active order's ids, original number and error message, and factories for the
 * Kontrahent and Zamowienie fillers. The Kontrahent symbol, name, email and NIP readers return
 * nullable strings, so callers must handle missing values. CheckDataKontrahent maps an oKon to an
 * ECDK value, and GetPickupPoint may return null.
 */
using DalbeBex.Insert.GT;
using DalbeBex.Insert.GT.Data.Kontrahent;
using DalbeBex.Insert.GT.Data.Zamowienia;
using DalbeBex.Insert.GT.Data.Zamowienia.PickupPoints;

namespace DalbeBex.Webservice
{
    public interface IOrdersWebService : IWebService
    {
        /// <summary>
        /// Interface constants are reached as IOrdersWebService.TYP_DOKUMENTU_PARAGON, and both
        /// values are lowercase.
        /// </summary>
        const string TYP_DOKUMENTU_PARAGON = "paragon";
        const string TYP_DOKUMENTU_FAKTURA = "faktura";

        bool SetLicenseState(string importId, string state, bool onlySecure);
        void FetchNodes(bool onlySecure);
        bool ConfirmImportOrder(string user_id, string import_id, string kontrahent_symbol, bool onlySecure);
        bool PostConfirmImportOrder(string import_id, object kontrahent, object dokument, bool onlySecure);
        bool IsFirma();
        bool IsAnonimowy();
        string ImportId();
        string UserId();
        string NumerOryginalny();
        string MessageIfError();
        string? KontrahentSymbol();
        string? KontrahentImie();
        string? KontrahentNazwisko();
        string? KontrahentEmail();
        string? KontrahentNip();
        IKontrahentDataFiller GetKontrahentDataFiller();
        IZamowienieDataFiller GetZamowienieDataFiller();
        ECDK CheckDataKontrahent(object oKon);
        IPickupPoint? GetPickupPoint();
    }
}
