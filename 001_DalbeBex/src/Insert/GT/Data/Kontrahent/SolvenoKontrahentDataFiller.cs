/*
 * Copies the web service's active XML contractor node onto a dynamic contractor object: symbol,
 * name, tax number, phones, e-mail, payment defaults, contact person or company name, and
 * addresses. The XML service comes from the constructor or SetWebService, and SetTextDecoder must
 * run before Fill, because Fill decodes the name through the decoder. Phone numbers and the e-mail
 * are added only when the object's collections hold no matching entry, so existing entries are
 * kept rather than duplicated. Province codes in the address nodes are turned into numeric ids by
 * getWojId.
 */
using DalbeBex.Common;
using DalbeBex.Insert.GT.Data.Kontrahent;
using System;

namespace DalbeBex.Insert.GT.Data.Kontrahent
{
    class SolvenoKontrahentDataFiller : IKontrahentDataFiller
    {
        /// <summary>
        /// Stays null until SetTextDecoder is called, and Fill dereferences it without a check.
        /// </summary>
        private DalbeBex.Insert.GT.Helpers.IImportedTextDecoder decoder;
        private DalbeBex.Webservice.IXmlWebService wsXml;

        public SolvenoKontrahentDataFiller(DalbeBex.Webservice.IXmlWebService ws)
        {
            wsXml = ws;
        }

        public IKontrahentDataFiller SetTextDecoder(Helpers.IImportedTextDecoder decoder)
        {
            this.decoder = decoder;
            return this;
        }

        /// <summary>
        /// A sym of -1 leaves the existing Symbol untouched; any other value is turned into a
        /// symbol through CreateSubiektSymbol.
        /// </summary>
        public void Fill(dynamic oKon, int sym = -1)
        {
            var xmlKon = wsXml.GetActiveNode();

            if (sym != -1)
            {
                oKon.Symbol = this.CreateSubiektSymbol(sym);
            }

            string nazwa = decoder.Decode(xmlKon["f_Nazwa"].InnerText);
            string nip = xmlKon["f_NIP"].InnerText;
            // Dashes and spaces are removed, so "123-456 78 90" is stored as "1234567890".
            nip = nip.Replace("-", "").Replace(" ", "");

            // Set to 1 exactly when IsFirma() is false; the value goes to Osoba and picks the
            // contact-person branch below.
            int firma = 0;
            if (!wsXml.IsFirma())
            {
                firma = 1;
            }

            dynamic tele = oKon.Telefony;
            string[] teleNodeKey = { "f_Telefon", "f_Telefon2", "f_Faks" };
            // Covers the two phone fields and the fax field in that order, and empty fields are
            // skipped.
            for (int i = 0; i < 3; i++)
            {
                string nrTel = xmlKon[teleNodeKey[i]].InnerText;
                if (!String.IsNullOrEmpty(nrTel))
                {
                    int tlClCount = tele.Liczba;
                    bool isFaks = false;
                    if (string.Equals(teleNodeKey[i], "f_Faks"))
                    {
                        isFaks = true;
                    }
                    bool isDodano = false;
                    // Elements are indexed from 1, and the scan stops at the first match. A fax
                    // counts as present only if an equal number has a nonzero Rodzaj, while a
                    // phone matches any equal number.
                    for (int j = 1; j <= tlClCount && !isDodano; j++)
                    {
                        dynamic el = tele.Element[j];
                        if (el.Numer == nrTel)
                        {
                            if (isFaks)
                            {
                                if (el.Rodzaj != 0)
                                {
                                    isDodano = true; 
                                }
                            }
                            else { isDodano = true; }
                        }
                    }

                    if (!isDodano)
                    {
                        dynamic nwTel = tele.Dodaj("");
                        nwTel.Numer = nrTel;
                        if (isFaks)
                        {
                            // Only numbers read from f_Faks are marked with Rodzaj true; others
                            // keep the default kind from Dodaj.
                            nwTel.Rodzaj = true;
                        }
                    }
                }
            }

            var mail = xmlKon["f_Mail"].InnerText;
            int emCount = oKon.Emaile.Liczba;
            bool isDodanoMail = false;
            for (int i = 1; i <= emCount && !isDodanoMail; i++)
            {
                var el = oKon.Emaile.Element(i);
                if (string.Equals(el.Email, mail))
                {
                    isDodanoMail = true;
                }
            }
            if (!isDodanoMail)
            {
                var nwMail = oKon.Emaile.Dodaj(mail);
            }

            // Payment shares for cash, card, instalments and transfer are set to zero, and
            // merchant credit gets 100 percent with no overdue-day or value limit.
            oKon.Osoba = firma;
            oKon.Typ = EKontrahentTyp.kontrahentTyp_Klient;
            oKon.GotowkaProcent = 0;
            oKon.KartaPlatniczaProcent = 0;
            oKon.KredytRatalnyProcent = 0;
            oKon.PrzelewProcent = 0;
            oKon.KredytKupiecki = true;
            oKon.KredytKupieckiProcent = 100;

            var platn = xmlKon["dok_Platnosc"].InnerText;

            oKon.KredytMaksLiczbaDniSpoznienia = 0;
            oKon.KredytMaksWartosc = 0;

            if (firma == 1)
            {
                // The null-conditional chain gives null when the user node or the field is
                // missing, and that case gets the placeholder instead of throwing.
                string imie = xmlKon["user"]?["u_Imie"]?.InnerText;
                if (String.IsNullOrEmpty(imie))
                {
                    oKon.OsobaImie = "Uzupełnij";
                }
                else
                {
                    oKon.OsobaImie = imie.SubstringWE(0, 20);
                }

                string nazw = xmlKon["user"]?["u_Nazwisko"]?.InnerText;
                if (String.IsNullOrEmpty(nazw))
                {
                    oKon.OsobaNazwisko = "Uzupełnij";
                }
                else
                {
                    oKon.OsobaNazwisko = nazw.SubstringWE(0, 30);
                }

            }
            else
            {
                // The short name is capped at 50 characters, while the full name keeps the whole
                // decoded text.
                oKon.Nazwa = nazwa.SubstringWE(0, 50);
                oKon.NazwaPelna = nazwa;
            }
            oKon.Nip = nip;
            // InnerXml is used here, and a missing f_REGON node yields null instead of an
            // exception.
            oKon.REGON = xmlKon["f_REGON"]?.InnerXml;

            System.Xml.XmlNode adresy = xmlKon["adresy"];
            for (int i = 0; i < adresy.ChildNodes.Count; i++)
            {
                System.Xml.XmlNode adr = adresy.ChildNodes[i];
                // A child without a typ attribute throws here. Type "2" fills the main address,
                // "3" fills the delivery address, and other types are ignored. A later node of the
                // same type overwrites an earlier one.
                string typ = adr.Attributes["typ"].Value;
                string zipCode = adr["dka_Kod"].InnerText.SubstringWE(0, 8);
                if (typ == "2")
                {
                    oKon.Ulica = adr["dka_Ulica"].InnerText.SubstringWE(0, 60);
                    oKon.Miejscowosc = adr["dka_Miasto"].InnerText;
                    oKon.KodPocztowy = zipCode;
                    int wojId = getWojId(adr["dka_State"].InnerText);
                    if (wojId >= 0)
                    {
                        oKon.Wojewodztwo = wojId;
                    }
                }
                else if (typ == "3")
                {
                    oKon.AdresDostawy = 1;
                    oKon.AdrDostNazwa = adr["dka_Nazwa"].InnerText.SubstringWE(0, 50);
                    oKon.AdrDostUlica = adr["dka_Ulica"].InnerText.SubstringWE(0, 60);
                    oKon.AdrDostMiejscowosc = adr["dka_Miasto"].InnerText;
                    oKon.AdrDostKodPocztowy = zipCode;
                    int wojId = getWojId(adr["dka_State"].InnerText);
                    if (wojId >= 0)
                    {
                        // The delivery branch writes the same Wojewodztwo property as the main
                        // address, so whichever of the two comes later in the list decides its
                        // value.
                        oKon.Wojewodztwo = wojId;
                    }
                }
            }

        }

        /// <summary>
        /// Maps a two-letter code to an id from 1 to 16, matched exactly and case-sensitively; "MZ"
        /// gives 7, while "mz" or an empty string gives -1, which makes callers keep the current
        /// value.
        /// </summary>
        private int getWojId(string state)
        {
            int ret;
            switch (state)
            {
                case "DŚ":
                    ret = 01;
                    break;
                case "KP":
                    ret = 02;
                    break;
                case "LB":
                    ret = 03;
                    break;
                case "LS": 
                    ret = 04;
                    break;
                case "ŁD":
                    ret = 05;
                    break;
                case "MP":
                    ret = 06;
                    break;
                case "MZ":
                    ret = 07;
                    break;
                case "OP":
                    ret = 08;
                    break;
                case "PK":
                    ret = 09;
                    break;
                case "PL":
                    ret = 10;
                    break;
                case "PM":
                    ret = 11;
                    break;
                case "ŚL":
                    ret = 12;
                    break;
                case "ŚK":
                    ret = 13;
                    break;
                case "WM":
                    ret = 14;
                    break;
                case "WP":
                    ret = 15;
                    break;
                case "ZP":
                    ret = 16;
                    break;
                default:
                    ret = -1;
                    break;
            }
            return ret;
                }

        /// <summary>
        /// Accepts only an IXmlWebService and returns this for chaining; any other service throws
        /// ArgumentException and leaves wsXml unchanged.
        /// </summary>
        public IKontrahentDataFiller SetWebService(Webservice.IWebService webService)
        {
            if (webService is DalbeBex.Webservice.IXmlWebService)
            {
                this.wsXml = (DalbeBex.Webservice.IXmlWebService)webService;
                return this;
            }
            else
            {
                throw new ArgumentException();
            }
        }
    }
}
