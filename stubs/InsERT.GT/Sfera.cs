// Stand-in for InsERT GT (Subiekt GT) and its Sfera COM objects (ProgID "InsERT.GT"), the host ERP that
// DalbeBex.Insert.GT.Sfera drives late bound. A plain in-memory Subiekt: contractors, products and
// documents added through it are kept when saved (Zapisz), so that a test can read back what the
// export wrote. Only the members DalbeBex calls; collections count from 1 like Sfera's.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;

namespace InsERT
{
    /// <summary>
    /// The InsERT.GT application object: connection settings, and Uruchom to start Subiekt.
    /// </summary>
    public class GT
    {
        public object Produkt { get; set; }
        public object Serwer { get; set; }
        public object Baza { get; set; }
        public object Autentykacja { get; set; }
        public object Uzytkownik { get; set; }
        public object UzytkownikHaslo { get; set; }
        public object Operator { get; set; }
        public object OperatorHaslo { get; set; }

        /// <summary>
        /// The database of this Subiekt; every Uruchom works on it.
        /// </summary>
        public Subiekt Subiekt { get; } = new Subiekt();

        /// <summary>
        /// Both arguments and the connection settings above are ignored, and nothing is started or
        /// logged into: every call returns the same in-memory Subiekt, whereas Sfera starts Subiekt
        /// with these settings.
        /// </summary>
        public Subiekt Uruchom(int dopasujOperatora, int tryb) => Subiekt;
    }

    public class Subiekt
    {
        public KontrahenciManager Kontrahenci { get; } = new KontrahenciManager();
        public TowaryManager Towary { get; } = new TowaryManager();
        public SuDokumentyManager SuDokumentyManager { get; } = new SuDokumentyManager();
        public object MagazynId { get; set; }
        public bool Uruchomiony { get; private set; } = true;

        /// <summary>
        /// Only clears the flag; Sfera's Zakoncz closes the running Subiekt.
        /// </summary>
        public void Zakoncz() => Uruchomiony = false;
    }

    /// <summary>
    /// A Sfera collection: Liczba, Element(i) or Element[i] from 1, Dodaj, and Usun on an element.
    /// </summary>
    public class Kolekcja<T> : DynamicObject, IEnumerable
    {
        private readonly Func<object, T> nowy;
        public List<T> Elementy { get; } = new List<T>();

        public Kolekcja(Func<object, T> nowy)
        {
            this.nowy = nowy;
        }

        public int Liczba => Elementy.Count;

        public T Dodaj(object wartosc)
        {
            T element = nowy(wartosc);
            Elementy.Add(element);
            return element;
        }

        public override bool TryInvokeMember(InvokeMemberBinder binder, object[] args, out object result)
        {
            result = binder.Name == "Element" ? Elementy[Convert.ToInt32(args[0]) - 1] : null;
            return binder.Name == "Element";
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            result = binder.Name == "Element" ? Elementy.Select((e, i) => (e, i)).ToDictionary(x => x.i + 1, x => (object)x.e) : null;
            return binder.Name == "Element";
        }

        public IEnumerator GetEnumerator() => Elementy.GetEnumerator();
    }

    public class KontrahenciManager
    {
        public List<Kontrahent> Zapisane { get; } = new List<Kontrahent>();
        public int Liczba => Zapisane.Count;

        public Kontrahent Dodaj() => new Kontrahent(this);
        public bool Istnieje(string symbol) => Zapisane.Any(k => Equals(k.Symbol, symbol));
        public Kontrahent Wczytaj(string symbol) => Zapisane.Single(k => Equals(k.Symbol, symbol));
    }

    public class Kontrahent
    {
        private readonly KontrahenciManager manager;

        public Kontrahent(KontrahenciManager manager)
        {
            this.manager = manager;
            Telefony = new Kolekcja<Telefon>(numer => new Telefon { Numer = numer, Kolekcja = Telefony });
            Emaile = new Kolekcja<AdresEmail>(email => new AdresEmail { Email = email, Kolekcja = Emaile });
        }

        public Kolekcja<Telefon> Telefony { get; }
        public Kolekcja<AdresEmail> Emaile { get; }
        public bool Archiwalny { get; set; }
        public object Symbol { get; set; }
        public object Osoba { get; set; }
        public object Typ { get; set; }
        public object Nazwa { get; set; }
        public object NazwaPelna { get; set; }
        public object Nip { get; set; }
        public object NIP { get => Nip; set => Nip = value; }
        public object REGON { get; set; }
        public object OsobaImie { get; set; }
        public object OsobaNazwisko { get; set; }
        public object Ulica { get; set; }
        public object Miejscowosc { get; set; }
        public object KodPocztowy { get; set; }
        public object Wojewodztwo { get; set; }
        public object AdresDostawy { get; set; }
        public object AdrDostNazwa { get; set; }
        public object AdrDostUlica { get; set; }
        public object AdrDostMiejscowosc { get; set; }
        public object AdrDostKodPocztowy { get; set; }
        public object GotowkaProcent { get; set; }
        public object KartaPlatniczaProcent { get; set; }
        public object KredytRatalnyProcent { get; set; }
        public object PrzelewProcent { get; set; }
        public object KredytKupiecki { get; set; }
        public object KredytKupieckiProcent { get; set; }
        public object KredytMaksLiczbaDniSpoznienia { get; set; }
        public object KredytMaksWartosc { get; set; }

        public void Zapisz()
        {
            if (!manager.Zapisane.Contains(this))
            {
                manager.Zapisane.Add(this);
            }
        }
    }

    public class Telefon
    {
        internal Kolekcja<Telefon> Kolekcja;
        public object Numer { get; set; }
        public object Rodzaj { get; set; } = 0;
        public void Usun() => Kolekcja.Elementy.Remove(this);
    }

    public class AdresEmail
    {
        internal Kolekcja<AdresEmail> Kolekcja;
        public object Email { get; set; }
        public void Usun() => Kolekcja.Elementy.Remove(this);
    }

    public class TowaryManager
    {
        public List<Towar> Zapisane { get; } = new List<Towar>();

        public Towar Dodaj(object rodzaj) => new Towar(this) { Rodzaj = rodzaj };
        public bool Istnieje(string symbol) => Zapisane.Any(t => Equals(t.Symbol, symbol));
        public Towar Wczytaj(string symbol) => Zapisane.Single(t => Equals(t.Symbol, symbol));
    }

    public class Cena
    {
        public object Netto { get; set; }
        public object Brutto { get; set; }
    }

    /// <summary>
    /// A product; its symbol is set as a property, or called as Symbol(symbol), the form the shop's order export uses.
    /// </summary>
    public class Towar : DynamicObject
    {
        private readonly TowaryManager manager;

        public Towar(TowaryManager manager)
        {
            this.manager = manager;
            Ceny = new Kolekcja<Cena>(_ => new Cena());
            Ceny.Dodaj(null);
        }

        public object Identyfikator { get; private set; }
        public object Rodzaj { get; set; }
        public object Symbol { get; set; }
        public object Nazwa { get; set; }
        public object SprzedazVatId { get; set; }
        public Kolekcja<Cena> Ceny { get; }

        public override bool TryInvokeMember(InvokeMemberBinder binder, object[] args, out object result)
        {
            result = null;
            if (binder.Name != nameof(Symbol) || args.Length != 1)
                return false;
            Symbol = args[0];
            return true;
        }

        public void Zapisz()
        {
            if (!manager.Zapisane.Contains(this))
            {
                manager.Zapisane.Add(this);
                Identyfikator = manager.Zapisane.Count;
            }
        }
    }

    /// <summary>
    /// Kinds of document object (ObiektId) and document types (Typ) as Subiekt numbers them; the
    /// same numbers DalbeBex's SubiektDokumentEnum and DokumentTypEnum carry.
    /// </summary>
    public static class Rodzaje
    {
        public const int ObiektDokumentHandlowy = 1;
        public const int ObiektZamowienie = 3;
        public const int TypFS = 2;
        public const int TypZK = 16;
        public const int TypPA = 21;
    }

    public class SuDokumentyManager
    {
        public List<SuDokument> Zapisane { get; } = new List<SuDokument>();

        public SuDokument DodajZK() => new SuDokument(this, Rodzaje.ObiektZamowienie, Rodzaje.TypZK, "ZK");
        public SuDokument DodajPA() => new SuDokument(this, Rodzaje.ObiektDokumentHandlowy, Rodzaje.TypPA, "PA");
        public SuDokument DodajFS() => new SuDokument(this, Rodzaje.ObiektDokumentHandlowy, Rodzaje.TypFS, "FS");
        public SuDokument Wczytaj(int id) => Zapisane.Single(d => Equals(d.Identyfikator, id));
        public IEnumerable Wybierz() => Zapisane.ToList();
    }

    /// <summary>
    /// A document's own fields by name; one never set reads as DBNull, as in Subiekt.
    /// </summary>
    public class PolaWlasne
    {
        public Dictionary<string, object> Wartosci { get; } = new Dictionary<string, object>();

        public object this[string nazwa]
        {
            get => Wartosci.TryGetValue(nazwa, out object wartosc) ? wartosc : DBNull.Value;
            set => Wartosci[nazwa] = value;
        }
    }

    public class PozycjaDokumentu
    {
        public object TowarId { get; set; }
        public object TowarSymbol { get; set; }
        public object CenaBruttoPrzedRabatem { get; set; }
        public object IloscJm { get; set; }
    }

    public class SuDokument
    {
        private readonly SuDokumentyManager manager;
        private readonly string symbol;

        public SuDokument(SuDokumentyManager manager, int obiektId, int typ, string symbol)
        {
            this.manager = manager;
            this.symbol = symbol;
            ObiektId = obiektId;
            Typ = typ;
            Pozycje = new Kolekcja<PozycjaDokumentu>(towarId => new PozycjaDokumentu { TowarId = towarId });
        }

        public object Identyfikator { get; private set; }
        public object ObiektId { get; }
        public object Typ { get; }
        public object NumerPelny { get; private set; }
        public object NumerOryginalny { get; set; }
        public object DoDokumentuId { get; set; }
        public object DoDokumentuNumerPelny { get; set; }
        public object StatusDokumentu { get; set; } = 0;
        public object FlagaNazwa { get; set; }
        public object Uwagi { get; set; } = "";
        public object PlatnoscKredytKwota { get; set; }
        public object PlatnoscKredytId { get; set; }
        public object PlatnoscGotowkaKwota { get; set; }
        public PolaWlasne PoleWlasne { get; } = new PolaWlasne();
        public Kolekcja<PozycjaDokumentu> Pozycje { get; }

        /// <summary>
        /// Saves the document; the first save gives it its id and full number, e.g. "ZK 1/2026".
        /// </summary>
        public bool Zapisz()
        {
            if (!manager.Zapisane.Contains(this))
            {
                manager.Zapisane.Add(this);
                Identyfikator = manager.Zapisane.Count;
                // Numbering is fixed here: the count of saved documents with the same symbol, then
                // the current year, so the second ZK saved reads "ZK 2/" followed by the year,
                // whereas Subiekt numbers documents by the scheme set up in it.
                NumerPelny = symbol + " " + manager.Zapisane.Count(d => d.symbol == symbol) + "/" + DateTime.Now.Year;
            }

            return true;
        }
    }
}
