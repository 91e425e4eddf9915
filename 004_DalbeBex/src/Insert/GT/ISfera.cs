/*
 * Declares numeric codes used with Subiekt GT (authentication, document types and subtypes,
 * statuses, payment forms, contractor and product kinds) and the ISfera contract that works
 * against its database. Per its own comments, callers pass settings to PrepareConnection, then
 * call Connect, use the lookup and creation methods, and call Disconnect at the end. Several enums
 * give one numeric value more than one name, so a stored number alone does not always identify one
 * member.
 */
using DalbeBex.Webservice;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DalbeBex.Insert.GT
{
    /**
     * Authentication type.
     */
    public enum AutentykacjaEnum
    {
        /// <summary>
        /// Mixed authentication is 0 and Windows authentication is 1.
        /// </summary>
        gtaAutentykacjaMieszana = 0,
        gtaAutentykacjaWindows = 1
    }
    
    /**
     * Document types.
     */
    public enum DokumentTypEnum
    {
        /// <summary>
        /// The codes are fixed and non-sequential; casting integers to this enum depends on them
        /// staying exactly as written.
        /// </summary>
        FZ = 1,
        FS = 2,
        KFZ = 5,
        KFS = 6,
        MM = 9,
        PZ = 10,
        WZ = 11,
        PW = 12,
        RW = 13,
        ZW = 14,
        ZD = 15,
        ZK = 16,
        PA = 21,
        IW = 29,
        ZPZ = 35,
        ZWZ = 36,
        FM = 62
    }
    
    /**
     * Document subtypes.
     */
    public enum DokumentPodtypEnum
    {
        /// <summary>
        /// Values are shared across document types: each number from 1 to 3 names subtypes of
        /// several documents. A value alone does not tell which document it belongs to, and
        /// Enum.ToString on it may return any of the names that share it.
        /// </summary>
        FZr = 1,
        FSd = 1,
        KFZn = 1,
        KFSn = 1,
        PZa = 1,
        WZa = 1,
        ZWn = 1,
        PAf = 1,
        FZz = 2,
        FSz = 2,
        PZv = 2,
        WZv = 2,
        PAi = 2,
        FSzal = 3,
        PZk = 3,
        WZk = 3,
        PAk = 3
    }

    /**
     * Result of comparing contractor data.
     */
    public enum ECDK
    {
        /// <summary>
        /// cdkNone is -1. The ICDK_ and DK names are aliases of cdkSame (0) and cdkDiff (1), so
        /// they compare equal to those members.
        /// </summary>
        cdkNone = -1,
        cdkSame = 0,
        cdkDiff = 1,
        cdkAdd = 2,
        cdkChange = 3,
        ICDK_OK = cdkSame,
        ICDK_NipObcy = cdkDiff,
        DKDopasowany = cdkSame,
        DKNieDopasowany = cdkDiff
    }
    
    /**
     * Subiekt document types.
     */
    public enum SubiektDokumentEnum
    {
        /// <summary>
        /// Document kinds are 0 or negative, so they never collide with the positive object kinds 1
        /// to 4 declared at the end of this enum.
        /// </summary>
        gtaSubiektDokumentDowolny = 0,
        gtaSubiektDokumentFZ = -1,
        gtaSubiektDokumentFS = -2,
        gtaSubiektDokumentFSd = -32,
        gtaSubiektDokumentRZ = -29,
        gtaSubiektDokumentRS = -28,
        gtaSubiektDokumentKFZ = -38,
        gtaSubiektDokumentKFS = -26,
        gtaSubiektDokumentMM = -27,
        gtaSubiektDokumentPZ = -3,
        gtaSubiektDokumentPZv = -43,
        gtaSubiektDokumentWZ = -4,
        gtaSubiektDokumentWZv = -45,
        gtaSubiektDokumentPW = -5,
        gtaSubiektDokumentRW = -6,
        gtaSubiektDokumentZW = -31,
        gtaSubiektDokumentZD = -7,
        gtaSubiektDokumentZK = -8,
        gtaSubiektDokumentPA = -9,
        gtaSubiektDokumentRR = -35,
        gtaSubiektDokumentPAi = -16,
        gtaSubiektDokumentFZz = -36,
        gtaSubiektDokumentFSzal = -34,
        gtaSubiektDokumentFSz = -33,
        gtaSubiektDokumentPAk = -41,
        gtaSubiektDokumentPAf = -40,
        gtaSubiektDokumentKFZn = -39,
        gtaSubiektDokumentKFSn = -37,
        gtaSubiektDokumentZWn = -46,
        gtaSubiektDokumentZWZ = -47,
        gtaSubiektDokumentZPZ = -30,
        gtaSubiektDokumentIW = -25,
        gtaSubiektDokumentFM = -135,
        gtaSubiektDokumentKFM = -140,
        gtaSubiektDokumentKFMn = -141,
        // Kinds of Sfera object (ObiektId) that the export follows from document to document.
        DokumentHandlowy = 1,
        DokumentMagazynowy = 2,
        Zamowienie = 3,
        DokumentMagazynowyElementRozchodu = 4
    }
    
    /**
     * Subiekt document statuses.
     */
    public enum SubiektDokumentStatusEnum
    {
        /// <summary>
        /// Statuses run from 0 to 8 without gaps.
        /// </summary>
        gtaSubiektDokumentStatusWycofany = 0,
        gtaSubiektDokumentStatusWywolany = 1,
        gtaSubiektDokumentStatusAnulowany = 2,
        gtaSubiektDokumentStatusOdlozony = 3,
        gtaSubiektDokumentStatusWywolanyNa = 4,
        gtaSubiektDokumentStatusZamNiezr = 5,
        gtaSubiektDokumentStatusBezRezerwacji = 6,
        gtaSubiektDokumentStatusZarezerwowany = 7,
        gtaSubiektDokumentStatusZrealizowany = 8
    }

    /**
     * Payment forms.
     */
    public enum SL_FORMAPLATNOSCI
    {
        /// <summary>
        /// Values are not ordered by the number in each name (the Przelew30 name is 6, the
        /// Przelew28 name is 7). sl_FormaPlatnosciKredyt is an alias of 2.
        /// </summary>
        fpPrzelew7 = 1,
        fpPrzelew14 = 2,
        fpPobranie = 3,
        fpPrzelew21 = 4,
        fpPrzelew45 = 5,
        fpPrzelew30 = 6,
        fpPrzelew28 = 7,
        sl_FormaPlatnosciKredyt = fpPrzelew14
    }
    
    /**
     * Payment type.
     */
    public enum EPlatnoscTyp
    {
        /// <summary>
        /// Transfer is 1 and cash on delivery is 2.
        /// </summary>
        ptPrzelew = 1,
        ptPobranie = 2
    }
    
    /**
     * Contractor type.
     */
    public enum EKontrahentTyp
    {
        /// <summary>
        /// Firma and Osoba reuse 0 and 1, the values of gtaKontrahentTypDostOdb and
        /// gtaKontrahentTypDostawca, and three further names alias 2. The meaning of a stored
        /// number therefore depends on which field it came from.
        /// </summary>
        gtaKontrahentTypDostOdb = 0,
        gtaKontrahentTypDostawca = 1,
        gtaKontrahentTypOdbiorca = 2,
        kontrahentTyp_Klient = gtaKontrahentTypOdbiorca,
        kupiec = gtaKontrahentTypOdbiorca,
        KontrahentReczny = gtaKontrahentTypOdbiorca,
        // Values of the Osoba field: 0 a company, 1 a private person.
        Firma = 0,
        Osoba = 1
    }
    
    /**
     * Product type.
     */
    public enum ETowarRodzaj
    {
        /// <summary>
        /// Values are powers of two (1, 2, 4, 8), although the enum carries no Flags attribute;
        /// ETowarRodzaj_Towar is an alias of 1.
        /// </summary>
        gtaTowarRodzajTowar = 1,
        gtaTowarRodzajUsluga = 2,
        gtaTowarRodzajOpakowanie = 4,
        gtaTowarRodzajKomplet = 8,
        ETowarRodzaj_Towar = gtaTowarRodzajTowar
    }
    
    /**
     * Interface with connection to Subiekt GT.
     */
    public interface ISfera
    {
        string test(int? status);

        /// <summary>
        /// Per the Connect comment, Connect uses the settings given here, so this call must come
        /// first; magazynId is passed with the credentials.
        /// </summary>
        void PrepareConnection(string instance, string database, 
            AutentykacjaEnum typAutentykacja,
        string databaseUsername, string databasePassword, string opeartorName, 
        string operatorPassword, int magazynId);

        /// <summary>
        /// Nawiązuje połaczenie z bazą danych na podstawie danych ustawionych w 
        /// PrepareConnection.
        /// </summary>
        bool Connect();

        /// <summary>
        /// Zamyka połączenie z bazą danych subiekta. Należy wywoływać na końcu instancji.
        /// </summary>
        void Disconnect();
        bool HasKontrahenci();
        object DodajKontrahent();
        object DodajZK();
        object Wczytaj(int id);
        object DodajPA();
        dynamic GetTowary();
        object IsKontrahent(string ksym);
        bool IsKontrahentActive(object oKontrahent);
        object FindDokument_NO(string numerOryginalny);
        object FindDokument_NP(string numerPerlny);
        object FindDokument(string numerOryginalny);
        /// <summary>
        /// Unlike the other FindDokument overloads, the integer-id lookup returns the ISuDokument
        /// wrapper rather than object.
        /// </summary>
        Data.COMWrappers.ISuDokument FindDokument(int id);
        /// <summary>
        /// When typ is omitted, it defaults to FS.
        /// </summary>
        object FindDokumentDoDokId(int dok_Id, DokumentTypEnum typ = DokumentTypEnum.FS);
        object FindDokumentDoDokNumerPelny(string dok_NumerPelny);

        /// <summary>
        /// Takes an untyped document collection and a collection of accepted document kinds, and
        /// returns a wrapper, not object.
        /// </summary>
        Data.COMWrappers.ISuDokument FindDokumentTypeInKolekcja(
            object suDokumentKolekcja, Collection<SubiektDokumentEnum> dokTypes);

        object GetNiezrealizowaneZamowienia();
        /// <summary>
        /// The result is an ECDK code; cdkSame and cdkDiff also match their ICDK_ and DK alias
        /// names.
        /// </summary>
        ECDK CheckDataKontrahent(IOrdersWebService wsType, object oKon, System.Xml.XmlNode node);
        /// <summary>
        /// acceptedSymbols is a ConcurrentBag of string arrays, a collection that allows adding
        /// from several threads.
        /// </summary>
        object FindPozycjeZamowieniaForDit(object suDokument, ConcurrentBag<string[]> acceptedSymbols);
        /// <summary>
        /// Zwraca id wątku, w którym jest wykonywane połączenie z bazą Subiekta.
        /// </summary>
        /// <returns>Id wątku</returns>
        int GetThreadId();
        List<Object> getListOfDokument(string docNumber);

        /// <summary>
        /// Converts an order status representation between Subiekt and the program.
        /// </summary>
        System.Nullable<int> ConvertSolvenoStatusStringToInt(string status);
        /// <summary>
        /// This is the reverse of ConvertSolvenoStatusStringToInt; its parameter is nullable, so
        /// null may be passed.
        /// </summary>
        string ConvertSolvenoStatusIntToStr(System.Nullable<int> status);

        /// <summary>
        /// Zamina DbNull na null
        /// </summary>
        object DbNullToNull(object value);
    }

    
}
