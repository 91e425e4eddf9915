/*
 * Adapter contract for a document object, so one type can stand for several wrapper
 * implementations. The properties DoDokumentuId, DoDokumentuNumerPelny, NumerPelny and
 * Identyfikator are dynamic, and every other property is typed object. Values therefore pass
 * through without compile-time type checks, and a wrong type or member shows up only at runtime.
 * The methods also return object, which the caller must cast or ignore. Besides the PolelWlasne
 * property, custom fields can be read and written one at a time by string key.
 */
namespace DalbeBex.Insert.GT.Data.COMWrappers
{
    /// <summary>
    /// Most of the time, interface is redundant, because Sf17 class is already implements
    /// whole 95% features of what we need.
    /// 
    /// But generally interface is worth, because we want to create different implementations
    /// which have one commond parent, widley used by `database` part of this library.
    /// 
    /// It is kind of Adapter, also known as Wrapper pattern.
    /// </summary>
    public interface ISuDokument
    {
        /// <summary>
        /// The type is object, so the compiler accepts any value here. An unsuitable value is
        /// caught only at runtime by the implementation, if at all, and readers must cast what they
        /// get back.
        /// </summary>
        object Atrybut { get; set; }
        object AutoPrzeliczanie { get; set; }
        object BankRachunekPodmiotuId { get; set; }
        object CesjaPlatnosciNaOdbiorce { get; set; }
        object DataMagazynowa { get; set; }
        object DataOtrzymania { get; set; }
        object DataSprzedazy { get; set; }
        object DataWystawienia { get; set; }
        object DataZakonczeniaDostawy { get; set; }
        object DoDokumentuDataWystawienia { get; set; }
        /// <summary>
        /// Declared dynamic rather than object, so calls and conversions on the value are bound at
        /// runtime. Callers can use it without a cast, but a member or conversion the runtime value
        /// lacks throws a RuntimeBinderException instead of failing to compile.
        /// </summary>
        dynamic DoDokumentuId { get; set; }
        dynamic DoDokumentuNumerPelny { get; set; }
        object DokDostawyNumer { get; set; }
        object DokDostawyNumerPelny { get; set; }
        object DokDostawyNumerRozszerzenie { get; set; }
        object DokumentFiskalnyDlaPodatnikaVat { get; set; }
        object DrukarkaFiskalnaId { get; set; }
        object FakturaUproszczona { get; set; }
        object FlagaNazwa { get; set; }
        object InnaDataPlatnosciBank { get; set; }
        object InnaDataPlatnosciKasa { get; set; }
        object KasaFiskalnaId { get; set; }
        object KasaId { get; set; }
        object KategoriaId { get; set; }
        object KontrahentId { get; set; }
        object KursCeny { get; set; }
        object KursCenyDataKursu { get; set; }
        object KursCenyTabelaBanku { get; set; }
        object KursCenyTypKursu { get; set; }
        object KwotaDoZaplaty { get; set; }
        object LiczonyOdCenBrutto { get; set; }
        object LiczonyOdCenNetto { get; set; }
        object MagazynNadawczyId { get; set; }
        object MagazynOdbiorczyId { get; set; }
        object MetodaKasowa { get; set; }
        object MiejsceWystawienia { get; set; }
        object MoznaEdytowac { get; set; }
        object MoznaUsunac { get; set; }
        object NarzutCeny { get; set; }
        object NrIdentNabywcy { get; set; }
        object Numer { get; set; }
        object NumerOryginalny { get; set; }
        /// <summary>
        /// Dynamic like the two DoDokumentu members above, so the full number can be assigned to a
        /// string variable without an explicit cast.
        /// </summary>
        dynamic NumerPelny { get; set; }
        object NumerRozszerzenie { get; set; }
        object ObiektId { get; set; }
        object ObslugaDokumentuDostawy { get; set; }
        object OdbiorcaId { get; set; }
        object Odebral { get; set; }
        object PersonelId { get; set; }
        object PlatnoscGotowkaKwota { get; set; }
        object PlatnoscGotowkaReszta { get; set; }
        object PlatnoscKartaId { get; set; }
        object PlatnoscKartaKwota { get; set; }
        object PlatnoscKredytId { get; set; }
        object PlatnoscKredytKwota { get; set; }
        object PlatnoscKredytTermin { get; set; }
        object PlatnoscPrzelewKwota { get; set; }
        object PlatnoscRatyId { get; set; }
        object PlatnoscRatyKwota { get; set; }
        object PodstawaPrawnaZwolnieniaZAkcyzy { get; set; }
        object Podtyp { get; set; }
        object Podtytul { get; set; }
        /// <summary>
        /// Exposes the custom-field container as a whole. GetPoleWlasne and SetPoleWlasne at the
        /// end of the interface give keyed access to single fields.
        /// </summary>
        object PolelWlasne { get; set; }
        object PominAsortymentPowiazany { get; set; }
        object PoziomCenyId { get; set; }
        object Pozycje { get; set; }
        object PozycjeBrakujace { get; set; }
        object PozycjeNiezgodnosciFM { get; set; }
        object PozycjeVat { get; set; }
        object Przedplaty { get; set; }
        object PrzyjecieKatId { get; set; }
        object RabatProcent { get; set; }
        object RejestrujNaUF { get; set; }
        object Rezerwacja { get; set; }
        object RodzajProceduryMarzy { get; set; }
        object RodzajZwrotuDetal { get; set; }
        object Rozliczony { get; set; }
        object SkutekMagazynowy { get; set; }
        object StatusDokumentu { get; set; }
        object StatusFiskalny { get; set; }
        object StatusKsiegowy { get; set; }
        object TransakcjaKod { get; set; }
        object TransakcjaRodzajOperacjiVat { get; set; }
        object Typ { get; set; }
        object TypNrIdentNabywcy { get; set; }
        object Tytul { get; set; }
        object Uwagi { get; set; }
        object VatLiczonyAutomatycznie { get; set; }
        object VatMarza { get; set; }
        object WalutaDataKursu { get; set; }
        object WalutaKurs { get; set; }
        object WalutaLiczbaJednostek { get; set; }
        object WalutaSymbol { get; set; }
        object WalutaTabelaBanku { get; set; }
        object WalutaTypKursu { get; set; }
        object WartoscBrutto { get; set; }
        object WartoscMagazynowa { get; set; }
        object WartoscNetto { get; set; }
        object WartoscOpakowanWydanych { get; set; }
        object WartoscOpakowanZwroconych { get; set; }
        object WartoscTowaruBrutto { get; set; }
        object WartoscTowaruNetto { get; set; }
        object WartoscUslugBrutto { get; set; }
        object WartoscUslugNetto { get; set; }
        object WartoscVat { get; set; }
        object Wiadomosc { get; set; }
        object WydanieKatId { get; set; }
        object Wystawil { get; set; }
        object Aplikacja { get; set; }
        object ObiektNazwa { get; set; }
        object ObiektXml { get; set; }
        object Rodzic { get; set; }
        /// <summary>
        /// Dynamic like NumerPelny, so the identifier converts implicitly, for example when
        /// assigned to an int, and any mismatch is reported only at runtime.
        /// </summary>
        dynamic Identyfikator { get; set; }
        /// <summary>
        /// Takes the category id as object, unlike the int ids of the removal and save methods
        /// below, so the caller chooses what value, including null, to pass.
        /// </summary>
        object BibliotekaDokDodajPlik(string bstrSciezka, string bstrOpis, bool vbEPodpis, object vKategoriaId);
        object BibliotekaDokUsunPlik(int lId);
        object BibliotekaDokWyswietl();
        object BibliotekaDokZapiszPlik(int lId, string bstrSciezka);
        object DrukujDoPliku();
        object DrukujDoPlikuWgWzorca();
        object DrukujDoPlikuZPodpisem();
        object DrukujDoPlikuZPodpisemWgWzorca();
        object DrukujWgUstawien();
        object NadajRabatDoWartosci();
        /// <summary>
        /// NaPodstawie takes one long id and NaPodstawieWielu an array of long ids, while
        /// NaPodstawieOferty takes an int. Callers must pick the method matching the source they
        /// build from.
        /// </summary>
        object NaPodstawie(long val);
        object NaPodstawieOferty(int iVal);
        object NaPodstawieWielu(long[] psaVal);
        object PobierzKursCeny();
        object PobierzKursCenyWgParametrow();
        object PobierzKursWaluty();
        object PobierzKursWalutyWgParametrow();
        object PobierzParametryKontrahenta();
        object PodajRozrachunek();
        object PodajUstawieniaDrukowania(object val);
        object PokazHistorieRozliczenia();
        object Przelicz();
        object Uniewaznij();
        object Usun(bool czyUI);
        object Zapisz();
        object ZapiszSymulacja();
        object Drukuj(bool czyUI);
        object Wyswietl(bool bTylkoPokaz);
        object Zamknij();
        /// <summary>
        /// Reads one custom field by key and returns it as object. The result for an unknown key is
        /// left to the implementation.
        /// </summary>
        object GetPoleWlasne(string key);
        /// <summary>
        /// Counterpart of GetPoleWlasne. It returns nothing, so a caller learns of a rejected key
        /// or value only through an exception, if the implementation throws one.
        /// </summary>
        void SetPoleWlasne(string key, object value);
    }
}
