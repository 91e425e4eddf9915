// The rest of the SuDokument wrapper: it hands every member on, late bound, to the Subiekt GT
// (Sfera) document object it wraps.
namespace DalbeBex.Insert.GT.Data.COMWrappers
{
    public partial class SuDokument
    {
        /// <summary>
        /// Held as dynamic, so every member below is looked up by name on the wrapped object when
        /// it runs, not when it compiles: a name the object lacks or an argument it refuses fails
        /// only then, with an exception from the runtime binder or from the call itself.
        /// </summary>
        private readonly dynamic dokument;

        /// <summary>
        /// Wraps a document object returned by Subiekt GT, such as an element of a document list.
        /// </summary>
        public SuDokument(object dokument)
        {
            // No check is made here: with null, every later member throws a
            // RuntimeBinderException, since a dynamic call cannot bind on a null reference.
            this.dokument = dokument;
        }

        /// <summary>
        /// The properties are typed object both ways: a getter passes on whatever the wrapped
        /// object returns, unconverted, so callers cast or convert it themselves, and a setter
        /// hands the value on as given, leaving any type check or conversion to the wrapped object.
        /// </summary>
        public object Atrybut { get => dokument.Atrybut; set => dokument.Atrybut = value; }
        public object AutoPrzeliczanie { get => dokument.AutoPrzeliczanie; set => dokument.AutoPrzeliczanie = value; }
        public object BankRachunekPodmiotuId { get => dokument.BankRachunekPodmiotuId; set => dokument.BankRachunekPodmiotuId = value; }
        public object CesjaPlatnosciNaOdbiorce { get => dokument.CesjaPlatnosciNaOdbiorce; set => dokument.CesjaPlatnosciNaOdbiorce = value; }
        public object DataMagazynowa { get => dokument.DataMagazynowa; set => dokument.DataMagazynowa = value; }
        public object DataOtrzymania { get => dokument.DataOtrzymania; set => dokument.DataOtrzymania = value; }
        public object DataSprzedazy { get => dokument.DataSprzedazy; set => dokument.DataSprzedazy = value; }
        /// <summary>
        /// Dates come back as object too; if the wrapped object returns null, a direct cast to
        /// DateTime throws, so check for null before unboxing or use DateTime?.
        /// </summary>
        public object DataWystawienia { get => dokument.DataWystawienia; set => dokument.DataWystawienia = value; }
        public object DataZakonczeniaDostawy { get => dokument.DataZakonczeniaDostawy; set => dokument.DataZakonczeniaDostawy = value; }
        public object DoDokumentuDataWystawienia { get => dokument.DoDokumentuDataWystawienia; set => dokument.DoDokumentuDataWystawienia = value; }
        public object DoDokumentuId { get => dokument.DoDokumentuId; set => dokument.DoDokumentuId = value; }
        public object DoDokumentuNumerPelny { get => dokument.DoDokumentuNumerPelny; set => dokument.DoDokumentuNumerPelny = value; }
        public object DokDostawyNumer { get => dokument.DokDostawyNumer; set => dokument.DokDostawyNumer = value; }
        public object DokDostawyNumerPelny { get => dokument.DokDostawyNumerPelny; set => dokument.DokDostawyNumerPelny = value; }
        public object DokDostawyNumerRozszerzenie { get => dokument.DokDostawyNumerRozszerzenie; set => dokument.DokDostawyNumerRozszerzenie = value; }
        public object DokumentFiskalnyDlaPodatnikaVat { get => dokument.DokumentFiskalnyDlaPodatnikaVat; set => dokument.DokumentFiskalnyDlaPodatnikaVat = value; }
        public object DrukarkaFiskalnaId { get => dokument.DrukarkaFiskalnaId; set => dokument.DrukarkaFiskalnaId = value; }
        public object FakturaUproszczona { get => dokument.FakturaUproszczona; set => dokument.FakturaUproszczona = value; }
        public object FlagaNazwa { get => dokument.FlagaNazwa; set => dokument.FlagaNazwa = value; }
        public object InnaDataPlatnosciBank { get => dokument.InnaDataPlatnosciBank; set => dokument.InnaDataPlatnosciBank = value; }
        public object InnaDataPlatnosciKasa { get => dokument.InnaDataPlatnosciKasa; set => dokument.InnaDataPlatnosciKasa = value; }
        public object KasaFiskalnaId { get => dokument.KasaFiskalnaId; set => dokument.KasaFiskalnaId = value; }
        public object KasaId { get => dokument.KasaId; set => dokument.KasaId = value; }
        public object KategoriaId { get => dokument.KategoriaId; set => dokument.KategoriaId = value; }
        /// <summary>
        /// Ids come back boxed; == on two object values compares references, so two boxed ids
        /// holding the same number compare unequal with ==, while Equals or a cast to the numeric
        /// type compares their values.
        /// </summary>
        public object KontrahentId { get => dokument.KontrahentId; set => dokument.KontrahentId = value; }
        public object KursCeny { get => dokument.KursCeny; set => dokument.KursCeny = value; }
        public object KursCenyDataKursu { get => dokument.KursCenyDataKursu; set => dokument.KursCenyDataKursu = value; }
        public object KursCenyTabelaBanku { get => dokument.KursCenyTabelaBanku; set => dokument.KursCenyTabelaBanku = value; }
        public object KursCenyTypKursu { get => dokument.KursCenyTypKursu; set => dokument.KursCenyTypKursu = value; }
        public object KwotaDoZaplaty { get => dokument.KwotaDoZaplaty; set => dokument.KwotaDoZaplaty = value; }
        public object LiczonyOdCenBrutto { get => dokument.LiczonyOdCenBrutto; set => dokument.LiczonyOdCenBrutto = value; }
        public object LiczonyOdCenNetto { get => dokument.LiczonyOdCenNetto; set => dokument.LiczonyOdCenNetto = value; }
        public object MagazynNadawczyId { get => dokument.MagazynNadawczyId; set => dokument.MagazynNadawczyId = value; }
        public object MagazynOdbiorczyId { get => dokument.MagazynOdbiorczyId; set => dokument.MagazynOdbiorczyId = value; }
        public object MetodaKasowa { get => dokument.MetodaKasowa; set => dokument.MetodaKasowa = value; }
        public object MiejsceWystawienia { get => dokument.MiejsceWystawienia; set => dokument.MiejsceWystawienia = value; }
        /// <summary>
        /// Every property here has a setter, but the wrapper cannot tell which members the wrapped
        /// object lets be written; a set it refuses fails only when it runs.
        /// </summary>
        public object MoznaEdytowac { get => dokument.MoznaEdytowac; set => dokument.MoznaEdytowac = value; }
        public object MoznaUsunac { get => dokument.MoznaUsunac; set => dokument.MoznaUsunac = value; }
        public object NarzutCeny { get => dokument.NarzutCeny; set => dokument.NarzutCeny = value; }
        public object NrIdentNabywcy { get => dokument.NrIdentNabywcy; set => dokument.NrIdentNabywcy = value; }
        public object Numer { get => dokument.Numer; set => dokument.Numer = value; }
        public object NumerOryginalny { get => dokument.NumerOryginalny; set => dokument.NumerOryginalny = value; }
        public object NumerPelny { get => dokument.NumerPelny; set => dokument.NumerPelny = value; }
        public object NumerRozszerzenie { get => dokument.NumerRozszerzenie; set => dokument.NumerRozszerzenie = value; }
        public object ObiektId { get => dokument.ObiektId; set => dokument.ObiektId = value; }
        public object ObslugaDokumentuDostawy { get => dokument.ObslugaDokumentuDostawy; set => dokument.ObslugaDokumentuDostawy = value; }
        public object OdbiorcaId { get => dokument.OdbiorcaId; set => dokument.OdbiorcaId = value; }
        public object Odebral { get => dokument.Odebral; set => dokument.Odebral = value; }
        public object PersonelId { get => dokument.PersonelId; set => dokument.PersonelId = value; }
        public object PlatnoscGotowkaKwota { get => dokument.PlatnoscGotowkaKwota; set => dokument.PlatnoscGotowkaKwota = value; }
        public object PlatnoscGotowkaReszta { get => dokument.PlatnoscGotowkaReszta; set => dokument.PlatnoscGotowkaReszta = value; }
        public object PlatnoscKartaId { get => dokument.PlatnoscKartaId; set => dokument.PlatnoscKartaId = value; }
        public object PlatnoscKartaKwota { get => dokument.PlatnoscKartaKwota; set => dokument.PlatnoscKartaKwota = value; }
        public object PlatnoscKredytId { get => dokument.PlatnoscKredytId; set => dokument.PlatnoscKredytId = value; }
        public object PlatnoscKredytKwota { get => dokument.PlatnoscKredytKwota; set => dokument.PlatnoscKredytKwota = value; }
        public object PlatnoscKredytTermin { get => dokument.PlatnoscKredytTermin; set => dokument.PlatnoscKredytTermin = value; }
        public object PlatnoscPrzelewKwota { get => dokument.PlatnoscPrzelewKwota; set => dokument.PlatnoscPrzelewKwota = value; }
        public object PlatnoscRatyId { get => dokument.PlatnoscRatyId; set => dokument.PlatnoscRatyId = value; }
        public object PlatnoscRatyKwota { get => dokument.PlatnoscRatyKwota; set => dokument.PlatnoscRatyKwota = value; }
        public object PodstawaPrawnaZwolnieniaZAkcyzy { get => dokument.PodstawaPrawnaZwolnieniaZAkcyzy; set => dokument.PodstawaPrawnaZwolnieniaZAkcyzy = value; }
        public object Podtyp { get => dokument.Podtyp; set => dokument.Podtyp = value; }
        public object Podtytul { get => dokument.Podtytul; set => dokument.Podtytul = value; }
        /// <summary>
        /// The property name differs from the member it reaches: it reads and writes PoleWlasne,
        /// the same member that GetPoleWlasne and SetPoleWlasne index by key.
        /// </summary>
        public object PolelWlasne { get => dokument.PoleWlasne; set => dokument.PoleWlasne = value; }
        public object PominAsortymentPowiazany { get => dokument.PominAsortymentPowiazany; set => dokument.PominAsortymentPowiazany = value; }
        public object PoziomCenyId { get => dokument.PoziomCenyId; set => dokument.PoziomCenyId = value; }
        /// <summary>
        /// When a member returns another object of the wrapped program, it comes back unwrapped, as
        /// object; a caller uses it late bound through dynamic or wraps it in a class of its own.
        /// </summary>
        public object Pozycje { get => dokument.Pozycje; set => dokument.Pozycje = value; }
        public object PozycjeBrakujace { get => dokument.PozycjeBrakujace; set => dokument.PozycjeBrakujace = value; }
        public object PozycjeNiezgodnosciFM { get => dokument.PozycjeNiezgodnosciFM; set => dokument.PozycjeNiezgodnosciFM = value; }
        public object PozycjeVat { get => dokument.PozycjeVat; set => dokument.PozycjeVat = value; }
        public object Przedplaty { get => dokument.Przedplaty; set => dokument.Przedplaty = value; }
        public object PrzyjecieKatId { get => dokument.PrzyjecieKatId; set => dokument.PrzyjecieKatId = value; }
        public object RabatProcent { get => dokument.RabatProcent; set => dokument.RabatProcent = value; }
        public object RejestrujNaUF { get => dokument.RejestrujNaUF; set => dokument.RejestrujNaUF = value; }
        public object Rezerwacja { get => dokument.Rezerwacja; set => dokument.Rezerwacja = value; }
        public object RodzajProceduryMarzy { get => dokument.RodzajProceduryMarzy; set => dokument.RodzajProceduryMarzy = value; }
        public object RodzajZwrotuDetal { get => dokument.RodzajZwrotuDetal; set => dokument.RodzajZwrotuDetal = value; }
        public object Rozliczony { get => dokument.Rozliczony; set => dokument.Rozliczony = value; }
        public object SkutekMagazynowy { get => dokument.SkutekMagazynowy; set => dokument.SkutekMagazynowy = value; }
        /// <summary>
        /// No enum or constant is declared for status values here, so a comparison has to convert
        /// the raw value first and match it against what the wrapped object reports.
        /// </summary>
        public object StatusDokumentu { get => dokument.StatusDokumentu; set => dokument.StatusDokumentu = value; }
        public object StatusFiskalny { get => dokument.StatusFiskalny; set => dokument.StatusFiskalny = value; }
        public object StatusKsiegowy { get => dokument.StatusKsiegowy; set => dokument.StatusKsiegowy = value; }
        public object TransakcjaKod { get => dokument.TransakcjaKod; set => dokument.TransakcjaKod = value; }
        public object TransakcjaRodzajOperacjiVat { get => dokument.TransakcjaRodzajOperacjiVat; set => dokument.TransakcjaRodzajOperacjiVat = value; }
        public object Typ { get => dokument.Typ; set => dokument.Typ = value; }
        public object TypNrIdentNabywcy { get => dokument.TypNrIdentNabywcy; set => dokument.TypNrIdentNabywcy = value; }
        public object Tytul { get => dokument.Tytul; set => dokument.Tytul = value; }
        public object Uwagi { get => dokument.Uwagi; set => dokument.Uwagi = value; }
        public object VatLiczonyAutomatycznie { get => dokument.VatLiczonyAutomatycznie; set => dokument.VatLiczonyAutomatycznie = value; }
        public object VatMarza { get => dokument.VatMarza; set => dokument.VatMarza = value; }
        public object WalutaDataKursu { get => dokument.WalutaDataKursu; set => dokument.WalutaDataKursu = value; }
        public object WalutaKurs { get => dokument.WalutaKurs; set => dokument.WalutaKurs = value; }
        public object WalutaLiczbaJednostek { get => dokument.WalutaLiczbaJednostek; set => dokument.WalutaLiczbaJednostek = value; }
        public object WalutaSymbol { get => dokument.WalutaSymbol; set => dokument.WalutaSymbol = value; }
        public object WalutaTabelaBanku { get => dokument.WalutaTabelaBanku; set => dokument.WalutaTabelaBanku = value; }
        public object WalutaTypKursu { get => dokument.WalutaTypKursu; set => dokument.WalutaTypKursu = value; }
        public object WartoscBrutto { get => dokument.WartoscBrutto; set => dokument.WartoscBrutto = value; }
        public object WartoscMagazynowa { get => dokument.WartoscMagazynowa; set => dokument.WartoscMagazynowa = value; }
        public object WartoscNetto { get => dokument.WartoscNetto; set => dokument.WartoscNetto = value; }
        public object WartoscOpakowanWydanych { get => dokument.WartoscOpakowanWydanych; set => dokument.WartoscOpakowanWydanych = value; }
        public object WartoscOpakowanZwroconych { get => dokument.WartoscOpakowanZwroconych; set => dokument.WartoscOpakowanZwroconych = value; }
        public object WartoscTowaruBrutto { get => dokument.WartoscTowaruBrutto; set => dokument.WartoscTowaruBrutto = value; }
        public object WartoscTowaruNetto { get => dokument.WartoscTowaruNetto; set => dokument.WartoscTowaruNetto = value; }
        public object WartoscUslugBrutto { get => dokument.WartoscUslugBrutto; set => dokument.WartoscUslugBrutto = value; }
        public object WartoscUslugNetto { get => dokument.WartoscUslugNetto; set => dokument.WartoscUslugNetto = value; }
        public object WartoscVat { get => dokument.WartoscVat; set => dokument.WartoscVat = value; }
        public object Wiadomosc { get => dokument.Wiadomosc; set => dokument.Wiadomosc = value; }
        public object WydanieKatId { get => dokument.WydanieKatId; set => dokument.WydanieKatId = value; }
        public object Wystawil { get => dokument.Wystawil; set => dokument.Wystawil = value; }
        public object Aplikacja { get => dokument.Aplikacja; set => dokument.Aplikacja = value; }
        public object ObiektNazwa { get => dokument.ObiektNazwa; set => dokument.ObiektNazwa = value; }
        /// <summary>
        /// Text arrives as object as well: a cast to string keeps null as null, while calling
        /// ToString on a null result throws.
        /// </summary>
        public object ObiektXml { get => dokument.ObiektXml; set => dokument.ObiektXml = value; }
        public object Rodzic { get => dokument.Rodzic; set => dokument.Rodzic = value; }
        public object Identyfikator { get => dokument.Identyfikator; set => dokument.Identyfikator = value; }

        /// <summary>
        /// The methods pass their arguments on in the same order and return whatever the call
        /// returns, as object; vKategoriaId, typed object, goes through exactly as given, null
        /// included.
        /// </summary>
        public object BibliotekaDokDodajPlik(string bstrSciezka, string bstrOpis, bool vbEPodpis, object vKategoriaId) => dokument.BibliotekaDokDodajPlik(bstrSciezka, bstrOpis, vbEPodpis, vKategoriaId);
        public object BibliotekaDokUsunPlik(int lId) => dokument.BibliotekaDokUsunPlik(lId);
        public object BibliotekaDokWyswietl() => dokument.BibliotekaDokWyswietl();
        public object BibliotekaDokZapiszPlik(int lId, string bstrSciezka) => dokument.BibliotekaDokZapiszPlik(lId, bstrSciezka);
        /// <summary>
        /// Called with no arguments; if the wrapped member needs some, the call fails when it runs.
        /// </summary>
        public object DrukujDoPliku() => dokument.DrukujDoPliku();
        public object DrukujDoPlikuWgWzorca() => dokument.DrukujDoPlikuWgWzorca();
        public object DrukujDoPlikuZPodpisem() => dokument.DrukujDoPlikuZPodpisem();
        public object DrukujDoPlikuZPodpisemWgWzorca() => dokument.DrukujDoPlikuZPodpisemWgWzorca();
        public object DrukujWgUstawien() => dokument.DrukujWgUstawien();
        public object NadajRabatDoWartosci() => dokument.NadajRabatDoWartosci();
        /// <summary>
        /// The value goes through as a long with no range check in the wrapper; what the wrapped
        /// object does with a value it does not accept is up to it.
        /// </summary>
        public object NaPodstawie(long val) => dokument.NaPodstawie(val);
        public object NaPodstawieOferty(int iVal) => dokument.NaPodstawieOferty(iVal);
        /// <summary>
        /// The array is not checked here, so an empty or null array reaches the call as given.
        /// </summary>
        public object NaPodstawieWielu(long[] psaVal) => dokument.NaPodstawieWielu(psaVal);
        public object PobierzKursCeny() => dokument.PobierzKursCeny();
        public object PobierzKursCenyWgParametrow() => dokument.PobierzKursCenyWgParametrow();
        public object PobierzKursWaluty() => dokument.PobierzKursWaluty();
        public object PobierzKursWalutyWgParametrow() => dokument.PobierzKursWalutyWgParametrow();
        public object PobierzParametryKontrahenta() => dokument.PobierzParametryKontrahenta();
        public object PodajRozrachunek() => dokument.PodajRozrachunek();
        /// <summary>
        /// Typed object, so any value compiles; whether it fits is found only when the call runs.
        /// </summary>
        public object PodajUstawieniaDrukowania(object val) => dokument.PodajUstawieniaDrukowania(val);
        public object PokazHistorieRozliczenia() => dokument.PokazHistorieRozliczenia();
        public object Przelicz() => dokument.Przelicz();
        public object Uniewaznij() => dokument.Uniewaznij();
        /// <summary>
        /// The wrapper adds nothing before or after the call, so whatever the wrapped object does
        /// or throws reaches the caller directly.
        /// </summary>
        public object Usun(bool czyUI) => dokument.Usun(czyUI);
        public object Zapisz() => dokument.Zapisz();
        public object ZapiszSymulacja() => dokument.ZapiszSymulacja();
        public object Drukuj(bool czyUI) => dokument.Drukuj(czyUI);
        public object Wyswietl(bool bTylkoPokaz) => dokument.Wyswietl(bTylkoPokaz);
        /// <summary>
        /// Afterwards the wrapper still holds the same reference, so later members go to the same
        /// object in whatever state this call left it.
        /// </summary>
        public object Zamknij() => dokument.Zamknij();
        /// <summary>
        /// Reads PoleWlasne and indexes it by key in one late-bound step; finding the key, and what
        /// happens when it is missing, belong to the wrapped object.
        /// </summary>
        public object GetPoleWlasne(string key) => dokument.PoleWlasne[key];
        /// <summary>
        /// Writes through the same indexer, so the value is stored under key in the wrapped
        /// object's PoleWlasne, not in this wrapper, which keeps no state but the reference it was
        /// given.
        /// </summary>
        public void SetPoleWlasne(string key, object value) => dokument.PoleWlasne[key] = value;
    }
}
