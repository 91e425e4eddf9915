/*
 * Drives Subiekt GT through late-bound calls on its COM objects. PrepareConnection only stores the
 * settings; Connect applies them to the InsERT.GT object, starts Subiekt and keeps the result in
 * subiekt, which almost every other method uses, so Connect must succeed first. Document searches
 * load the whole document list through Dokumenty and filter it in memory. Wybierz wraps the
 * matches in SuDokumentKolekcja, which mimics a Sfera collection.
 */
using DalbeBex.Insert.GT.Configuration;
using DalbeBex.Insert.GT.Data.COMWrappers;
using DalbeBex.Webservice;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Dynamic;
using System.Linq;
using System.Threading;

namespace DalbeBex.Insert.GT
{
    /// <summary>
    /// Connection to Subiekt GT through its Sfera objects (the InsERT.GT COM server). Every call on
    /// Subiekt is late bound; the Subiekt object comes from InsERT.GT.Uruchom in Connect.
    /// </summary>
    public class Sfera : ISfera
    {
        /// <summary>
        /// Separates the parts of a licence product symbol, e.g. "A|B|C".
        /// </summary>
        public static readonly string IDENTIFIER_SEPARATOR = "|";
        /// <summary>
        /// Put before the number of a contractor symbol created by the import.
        /// </summary>
        public static readonly string INSERT_PREFIX_SYMBOL = "INS";

        /// <summary>
        /// ProgID passed to Type.GetTypeFromProgID with throwOnError true, so Connect throws when
        /// it is not registered.
        /// </summary>
        private const string PROG_ID = "InsERT.GT";
        /// <summary>
        /// Assigned to gt.Produkt on every Connect.
        /// </summary>
        private const int PRODUKT_SUBIEKT = 1;

        /// <summary>
        /// Filled by PrepareConnection and read only by Connect, so later changes apply at the next
        /// Connect.
        /// </summary>
        private readonly SferaConfiguration configuration = new SferaConfiguration();
        /// <summary>
        /// Given to the constructor or created by the first Connect; Disconnect keeps it, so a
        /// reconnect reuses the same object.
        /// </summary>
        private dynamic gt;
        /// <summary>
        /// Null until Connect succeeds and again after Disconnect or a failed Connect.
        /// </summary>
        private dynamic subiekt;
        /// <summary>
        /// Managed id of the thread that made the last successful Connect; Disconnect leaves it
        /// unchanged.
        /// </summary>
        private int threadId;

        /// <summary>
        /// Uses the InsERT.GT COM server registered on this machine.
        /// </summary>
        public Sfera()
        {
        }

        /// <summary>
        /// Uses the given InsERT.GT application object.
        /// </summary>
        public Sfera(object gt)
        {
            this.gt = gt;
        }

        public string test(int? status)
        {
            // Forwards to ConvertSolvenoStatusIntToStr, e.g. 5 gives "5" and null gives null.
            return ConvertSolvenoStatusIntToStr(status);
        }

        /// <summary>
        /// Opens nothing; the values only reach Subiekt when Connect runs.
        /// </summary>
        public void PrepareConnection(string instance, string database, AutentykacjaEnum typAutentykacja,
            string databaseUsername, string databasePassword, string opeartorName,
            string operatorPassword, int magazynId)
        {
            configuration.SferaInstance = instance;
            configuration.SferaDatabase = database;
            configuration.SferaTypAutentykacja = typAutentykacja;
            configuration.SferaDatabaseUsername = databaseUsername;
            configuration.SferaDatabasePassword = databasePassword;
            configuration.SferaOperator = opeartorName;
            configuration.SferaOperatorPassword = operatorPassword;
            configuration.SferaMagazynId = magazynId;
        }

        public bool Connect()
        {
            if (gt == null)
            {
                gt = Activator.CreateInstance(Type.GetTypeFromProgID(PROG_ID, true));
            }

            // All settings are written again on each call, so values from a new PrepareConnection
            // replace the old ones.
            gt.Produkt = PRODUKT_SUBIEKT;
            gt.Serwer = configuration.SferaInstance;
            gt.Baza = configuration.SferaDatabase;
            gt.Autentykacja = (int)configuration.SferaTypAutentykacja;
            gt.Uzytkownik = configuration.SferaDatabaseUsername;
            gt.UzytkownikHaslo = configuration.SferaDatabasePassword;
            gt.Operator = configuration.SferaOperator;
            gt.OperatorHaslo = configuration.SferaOperatorPassword;

            // A null result returns false and leaves subiekt null, so later calls on it fail.
            subiekt = gt.Uruchom(0, 4);
            if (subiekt == null)
            {
                return false;
            }

            // The warehouse is set only once Subiekt has started.
            subiekt.MagazynId = configuration.SferaMagazynId;
            threadId = Thread.CurrentThread.ManagedThreadId;
            return true;
        }

        public void Disconnect()
        {
            // Calling it again does nothing, because subiekt is already null.
            if (subiekt != null)
            {
                subiekt.Zakoncz();
                subiekt = null;
            }
        }

        public bool HasKontrahenci()
        {
            return subiekt.Kontrahenci.Liczba > 0;
        }

        public object DodajKontrahent()
        {
            return subiekt.Kontrahenci.Dodaj();
        }

        public object DodajZK()
        {
            return subiekt.SuDokumentyManager.DodajZK();
        }

        public object Wczytaj(int id)
        {
            return subiekt.SuDokumentyManager.Wczytaj(id);
        }

        public object DodajPA()
        {
            return subiekt.SuDokumentyManager.DodajPA();
        }

        public object GetTowary()
        {
            return subiekt.Towary;
        }

        /// <summary>
        /// The contractor with the given symbol, or null when there is none.
        /// </summary>
        public object IsKontrahent(string ksym)
        {
            // Istnieje is checked first, so Wczytaj is only called for a symbol that exists.
            if (!subiekt.Kontrahenci.Istnieje(ksym))
            {
                return null;
            }

            return subiekt.Kontrahenci.Wczytaj(ksym);
        }

        public bool IsKontrahentActive(object oKontrahent)
        {
            // A null contractor counts as inactive, as does one with Archiwalny true.
            return oKontrahent != null && !(bool)((dynamic)oKontrahent).Archiwalny;
        }

        public object FindDokument_NO(string numerOryginalny)
        {
            // object.Equals matches a null number only to a null number; every call scans all
            // documents.
            return Wybierz(d => Equals((string)d.NumerOryginalny, numerOryginalny));
        }

        public object FindDokument_NP(string numerPerlny)
        {
            // Compares NumerPelny, the full number.
            return Wybierz(d => Equals((string)d.NumerPelny, numerPerlny));
        }

        /// <summary>
        /// All documents of the given full number, each wrapped as ISuDokument.
        /// </summary>
        public object FindDokument(string numerOryginalny)
        {
            // Returns a List of ISuDokument rather than SuDokumentKolekcja; the list is empty when
            // nothing matches.
            return Dokumenty().Where(d => Equals((string)d.NumerPelny, numerOryginalny))
                .Select(d => (ISuDokument)new SuDokument(d)).ToList();
        }

        public ISuDokument FindDokument(int id)
        {
            return new SuDokument(Wczytaj(id));
        }

        /// <summary>
        /// Documents of the given type made to the document of the given id.
        /// </summary>
        public object FindDokumentDoDokId(int dok_Id, DokumentTypEnum typ = DokumentTypEnum.FS)
        {
            // Documents whose DoDokumentuId is not a boxed int, e.g. null, fail the pattern and
            // are skipped; Typ and the enum are compared as ints.
            return Wybierz(d => d.DoDokumentuId is int doId && doId == dok_Id && (int)d.Typ == (int)typ);
        }

        public object FindDokumentDoDokNumerPelny(string dok_NumerPelny)
        {
            return Wybierz(d => Equals((string)d.DoDokumentuNumerPelny, dok_NumerPelny));
        }

        public ISuDokument FindDokumentTypeInKolekcja(object suDokumentKolekcja, Collection<SubiektDokumentEnum> dokTypes)
        {
            // Returns the first document in collection order whose ObiektId is one of dokTypes, or
            // null for no match or an empty collection.
            foreach (dynamic dokument in (IEnumerable)suDokumentKolekcja)
            {
                if (dokTypes.Contains((SubiektDokumentEnum)dokument.ObiektId))
                {
                    return new SuDokument(dokument);
                }
            }

            return null;
        }

        /// <summary>
        /// Lists the given documents for the user, by id and full number.
        /// </summary>
        public object GetSuDokumentKolekcja(IList<ISuDokument> kolekcja)
        {
            // Keyed by Identyfikator; ToDictionary throws ArgumentException if two documents share
            // an id.
            return kolekcja.ToDictionary(d => (int)d.Identyfikator, d => (string)d.NumerPelny);
        }

        public object GetNiezrealizowaneZamowienia()
        {
            // Keeps ZK documents whose status is anything but realised.
            return Wybierz(d => (int)d.Typ == (int)DokumentTypEnum.ZK
                && (int)d.StatusDokumentu != (int)SubiektDokumentStatusEnum.gtaSubiektDokumentStatusZrealizowany);
        }

        public ECDK CheckDataKontrahent(IOrdersWebService wsType, object oKon, System.Xml.XmlNode node)
        {
            // Only the web service does the check.
            return wsType.CheckDataKontrahent(oKon);
        }

        /// <summary>
        /// The items of the document whose product symbol is one of the accepted symbols (the first
        /// entry of each array).
        /// </summary>
        public object FindPozycjeZamowieniaForDit(object suDokument, ConcurrentBag<string[]> acceptedSymbols)
        {
            List<object> pozycje = new List<object>();
            foreach (dynamic pozycja in (IEnumerable)((dynamic)suDokument).Pozycje)
            {
                string symbol = pozycja.TowarSymbol;
                // Only the first entry of each array is compared, and empty arrays are passed
                // over. E.g. accepted ["A1","x"] keeps an item with TowarSymbol "A1" but not one
                // with "x".
                if (acceptedSymbols.Any(s => s.Length > 0 && s[0] == symbol))
                {
                    pozycje.Add(pozycja);
                }
            }

            // Items stay in document order.
            return pozycje;
        }

        public int GetThreadId()
        {
            return threadId;
        }

        public List<object> getListOfDokument(string docNumber)
        {
            // Unlike FindDokument, returns the raw Subiekt objects, not ISuDokument wrappers.
            return Dokumenty().Where(d => Equals((string)d.NumerPelny, docNumber)).ToList();
        }

        /// <summary>
        /// The shop's status number as text, or null when it is not a number.
        /// </summary>
        public int? ConvertSolvenoStatusStringToInt(string status)
        {
            // E.g. "12" gives 12; "abc", "" or null give null.
            return int.TryParse(status, out int value) ? value : null;
        }

        public string ConvertSolvenoStatusIntToStr(int? status)
        {
            return status?.ToString();
        }

        public object DbNullToNull(object value)
        {
            return value is DBNull ? null : value;
        }

        /// <summary>
        /// Copies the whole result of SuDokumentyManager.Wybierz into a list on each call, so LINQ
        /// can filter the documents.
        /// </summary>
        private List<dynamic> Dokumenty()
        {
            List<dynamic> dokumenty = new List<dynamic>();
            foreach (dynamic dokument in (IEnumerable)subiekt.SuDokumentyManager.Wybierz())
            {
                dokumenty.Add(dokument);
            }

            return dokumenty;
        }

        private SuDokumentKolekcja Wybierz(Func<dynamic, bool> warunek)
        {
            // Cast<object> turns the dynamic matches into the List<object> the wrapper stores.
            return new SuDokumentKolekcja(Dokumenty().Where(warunek).Cast<object>().ToList());
        }

        /// <summary>
        /// Found documents as a Sfera collection: Liczba, and Element(i) or Element[i] counted
        /// from 1.
        /// </summary>
        public class SuDokumentKolekcja : DynamicObject, IEnumerable
        {
            /// <summary>
            /// Stored in match order; position 0 is Element 1.
            /// </summary>
            private readonly List<object> elementy;

            public SuDokumentKolekcja(List<object> elementy)
            {
                this.elementy = elementy;
            }

            /// <summary>
            /// Matches the Liczba property of Sfera collections.
            /// </summary>
            public int Liczba => elementy.Count;

            public override bool TryInvokeMember(InvokeMemberBinder binder, object[] args, out object result)
            {
                // Element(1) gives elementy[0]. An index of 0 or above Liczba throws
                // ArgumentOutOfRangeException, and any other member name returns false, which
                // makes the dynamic call fail.
                result = binder.Name == "Element" ? elementy[Convert.ToInt32(args[0]) - 1] : null;
                return binder.Name == "Element";
            }

            public override bool TryGetMember(GetMemberBinder binder, out object result)
            {
                // Builds a new dictionary keyed 1..Liczba on each access, so Element[1] is the
                // first match; any other property name fails.
                result = binder.Name == "Element" ? elementy.Select((e, i) => (e, i)).ToDictionary(x => x.i + 1, x => x.e) : null;
                return binder.Name == "Element";
            }

            /// <summary>
            /// Lets foreach and the searches above walk the matches directly.
            /// </summary>
            public IEnumerator GetEnumerator() => elementy.GetEnumerator();
        }
    }
}
