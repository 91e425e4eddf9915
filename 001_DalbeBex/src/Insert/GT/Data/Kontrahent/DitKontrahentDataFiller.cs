/*
 * Fills a Subiekt contractor object from the order XML node that the web service currently marks
 * as active. Fill reads the receipt and institutionSameAsInvoice flags from the order. It gathers
 * text fields into one dictionary, with each address and tax-number field taken from the invoice
 * element and falling back to the institution element when blank. Fixed numeric and boolean
 * settings go into a second dictionary. Phones and emails are added straight onto the object's
 * collections without duplicates, and both dictionaries are then applied through the inherited
 * SetDataToSubiektObject.
 */
using System;
using System.Collections.Generic;
using DalbeBex.Insert.GT.Helpers;
using DalbeBex.Webservice;
using System.Dynamic;
using System.Linq.Expressions;

namespace DalbeBex.Insert.GT.Data.Kontrahent
{
    internal class DitKontrahentDataFiller : KontrahentDataFiller, IKontrahentDataFiller
    {
        /// <summary>
        /// Set only through SetTextDecoder, which returns this so calls can be chained.
        /// </summary>
        private IImportedTextDecoder decoder;
        /// <summary>
        /// Supplies the active order node and the first and last name that Fill uses; it can be
        /// replaced later through SetWebService.
        /// </summary>
        private IXmlWebService ws;


        public DitKontrahentDataFiller(IXmlWebService ws)
        {
            this.ws = ws;
        }

        public IKontrahentDataFiller SetTextDecoder(IImportedTextDecoder decoder)
        {
            this.decoder = decoder;
            return this;
        }

        /// <summary>
        /// A receipt takes institutionName and any other order takes invoiceName; a missing element
        /// yields null.
        /// </summary>
        private String GetNazwa(System.Xml.XmlNode node, bool isReceipt, bool isInstitutionSameAsInvoice)
        {
            String n;

            if (isReceipt) n = node["institutionName"]?.InnerText;  
            else n = node["invoiceName"]?.InnerText;


            return n;
        }

        /// <summary>
        /// An empty or whitespace invoiceNIP falls back to institutionNIP, and null comes back when
        /// neither element exists; the three address getters below follow the same
        /// invoice-then-institution rule.
        /// </summary>
        private String GetNip(System.Xml.XmlNode node)
        {
            String n = (node["invoiceNIP"] != null ? node["invoiceNIP"].InnerText : null);
            if (String.IsNullOrWhiteSpace(n))
                n = (node["institutionNIP"] != null ? node["institutionNIP"].InnerText : null);

            return n;
        }

        private String GetKodPocztowy(System.Xml.XmlNode node)
        {
            String n = (node["invoicePostalCode"] != null ? node["invoicePostalCode"].InnerText : null);

            if (String.IsNullOrWhiteSpace(n))
                n = (node["institutionPostalCode"] != null ? node["institutionPostalCode"].InnerText : null);

            return n;
        }

        private String GetMiejscowosc(System.Xml.XmlNode node)
        {
            String n = (node["invoiceCity"] != null ? node["invoiceCity"].InnerText : null);

            if (String.IsNullOrWhiteSpace(n))
                n = (node["institutionCity"] != null ? node["institutionCity"].InnerText : null);

            return n;
        }

        private String GetUlica(System.Xml.XmlNode node)
        {
            String n = (node["invoiceAddress"] != null ? node["invoiceAddress"].InnerText : null);

            if (String.IsNullOrWhiteSpace(n))
                n = (node["institutionAddress"] != null ? node["institutionAddress"].InnerText : null);

            return n;
        }

        /// <summary>
        /// Both NazwaPelna and Nip must already be in the dictionary or the indexer throws
        /// KeyNotFoundException, so Fill calls this only after GetNip and SetImieNazwiskoOrNazwa.
        /// For example, a non-blank name with a blank NIP gives Osoba.
        /// </summary>
        private int GetKontrahentTypOsoba(Dictionary<string, string> doKonS)
        {
            if (!String.IsNullOrWhiteSpace(doKonS["NazwaPelna"]) && !String.IsNullOrWhiteSpace(doKonS["Nip"]))
                return (int)EKontrahentTyp.Firma;
            else
                return (int)EKontrahentTyp.Osoba;
        }

        /// <summary>
        /// A blank first name, or a null or empty surname, is stored as the placeholder
        /// "Uzupełnij". A surname made only of spaces is kept as it is. The short and full names
        /// both get the same GetNazwa result.
        /// </summary>
        private void SetImieNazwiskoOrNazwa(System.Xml.XmlNode node, Dictionary<String, String> doKonS, IOrdersWebService ws, bool isReceipt, bool isInstitutionSameAsInvoice)
        {
            string imie = ws.KontrahentImie() ?? "";

            string nazwisko = ws.KontrahentNazwisko() ?? "";

            if (String.IsNullOrWhiteSpace(imie))
                doKonS["OsobaImie"] = "Uzupełnij";
            else
                doKonS["OsobaImie"] = imie;

            if (String.IsNullOrEmpty(nazwisko))
                doKonS["OsobaNazwisko"] = "Uzupełnij";
            else
                doKonS["OsobaNazwisko"] = nazwisko;

            doKonS["Nazwa"] = GetNazwa(node, isReceipt, isInstitutionSameAsInvoice);

            doKonS["NazwaPelna"] = doKonS["Nazwa"];
        }

        private void ProcessTelephone(System.Xml.XmlNode node, dynamic oKon, bool isReceipt, bool isInstitutionSameAsInvoice)
        {
            dynamic osob = oKon.Telefony;
            dynamic osobEl;
            int osobCount;
            bool telephoneExists;
            string value;
            
            List<Tuple<string, string>> list = new List<Tuple<string, string>>();
            // The order flags choose which phone elements are read: a receipt reads contact only,
            // institutionSameAsInvoice adds invoice, and otherwise all three are read. Each
            // element name is paired with the label passed to Dodaj.
            if (isReceipt)
            {
                list.Add(new Tuple<string, string>("contactTelephone", "osoba kontaktowa - zamawiająca"));
            }
            else if (isInstitutionSameAsInvoice)
            {
                list.Add(new Tuple<string, string>("contactTelephone", "osoba kontaktowa - zamawiająca"));
                list.Add(new Tuple<string, string>("invoiceTelephone", "telefon opłacającego rachunek"));
            }
            else
            {
                list.Add(new Tuple<string, string>("contactTelephone", "osoba kontaktowa - zamawiająca"));
                list.Add(new Tuple<string, string>("invoiceTelephone", "telefon opłacającego rachunek"));
                list.Add(new Tuple<string, string>("institutionTelephone", "telefon nabywcy"));
            }

            foreach (Tuple<string, string> t2 in list)
            {
                // The element must exist in the node, because a missing one makes InnerText throw
                // NullReferenceException; the text goes through SubstringWE with start 0 and
                // length 35 before comparison.
                value = DalbeBex.Common.UniversalFunctions.SubstringWE(node[t2.Item1].InnerText, 0, 35);
                if (!String.IsNullOrWhiteSpace(value))
                {
                    // Liczba is read again for each value, so a number added earlier in this loop
                    // is found too. If the contact and invoice phones are equal, only the first
                    // label is added.
                    osobCount = osob.Liczba;
                    telephoneExists = false;
                    // The Telefony collection is indexed from 1 through Liczba, and the scan stops
                    // at the first match.
                    for (int i = 1; i <= osobCount && !telephoneExists; i++)
                    {
                        osobEl = osob.Element[i];
                        if (osobEl.Numer == value)
                        {
                            telephoneExists = true;
                        }
                    }

                    if (!telephoneExists)
                    {
                        osobEl = osob.Dodaj(t2.Item2);
                        osobEl.Numer = value;
                    }
                }
            }
        }

        private void ProcessEmails(System.Xml.XmlNode node, dynamic oKon, bool isReceipt, bool isInstitutionSameAsInvoice)
        {
            List<string> listEmail = new List<string>();
            // These flags select the same contact, invoice and institution elements as in
            // ProcessTelephone. InnerXml returns markup, so characters such as & are compared and
            // added in their escaped form.
            if (isReceipt)
            {
                listEmail.Add(node["contactEmail"].InnerXml);
            }
            else if (isInstitutionSameAsInvoice)
            {
                listEmail.Add(node["contactEmail"].InnerXml);
                listEmail.Add(node["invoiceEmail"].InnerXml);
            }
            else
            {
                listEmail.Add(node["contactEmail"].InnerXml);
                listEmail.Add(node["invoiceEmail"].InnerXml);
                listEmail.Add(node["institutionEmail"].InnerXml);
            }

            int emailCount = oKon.Emaile.Liczba;
            dynamic emailEl;
            bool emailExists;
            foreach (string value in listEmail)
            {
                if (!String.IsNullOrWhiteSpace(value))
                {
                    emailExists = false;

                    // Emails are indexed from 1, and String.Equals compares them by exact ordinal
                    // match, so addresses that differ only in letter case count as different.
                    for (int i = 1; i <= emailCount && !emailExists; i++)
                    {
                        emailEl = oKon.Emaile.Element(i);
                        if (String.Equals(emailEl.Email, value))
                        {
                            emailExists = true;
                        }
                    }

                    if (!emailExists)
                    {
                        emailEl = oKon.Emaile.Dodaj(value);
                    }
                }
            }


        }

        public void Fill(Object oKon, int sym = -1)
        {
            // Every value below comes from this one node, so the service must already have an
            // active order before Fill runs.
            System.Xml.XmlNode ordert = ws.GetActiveNode();

            Dictionary<String, String> doKonS = new Dictionary<string, string>();
            Dictionary<String, Object> doKonT = new Dictionary<string, Object>();

            // -1 is the default and means no symbol is set, which leaves Symbol out of the
            // dictionary.
            if (sym != -1 )
                doKonS["Symbol"] = this.CreateSubiektSymbol(sym);

            bool isReceipt;
            this.ParseFillBoolean(ordert, "receipt", out isReceipt);

            bool isInstitutionSameAsInvoice;
            this.ParseFillBoolean(ordert, "institutionSameAsInvoice", out isInstitutionSameAsInvoice);

            int osoba;

            // The order matters here: Nip and the names must be in doKonS before
            // GetKontrahentTypOsoba reads them.
            doKonS["Nip"] = GetNip(ordert);
            SetImieNazwiskoOrNazwa(ordert, doKonS, ws, isReceipt, isInstitutionSameAsInvoice);
            osoba = GetKontrahentTypOsoba(doKonS);
            doKonS["KodPocztowy"] = GetKodPocztowy(ordert);
            doKonS["Miejscowosc"] = GetMiejscowosc(ordert);
            doKonS["Ulica"] = GetUlica(ordert);
            doKonT["Osoba"] = osoba;
            doKonT["Typ"] = (int)EKontrahentTyp.KontrahentReczny;

            doKonT["Osoba"] = osoba;
            doKonT["Typ"] = EKontrahentTyp.KontrahentReczny;
            // These payment settings are the same for every order: all percentages are 0 except
            // merchant credit, which is enabled at 100.
            doKonT["GotowkaProcent"] = 0;
            doKonT["KartaPlatniczaProcent"] = 0;
            doKonT["KredytRatalnyProcent"] = 0;
            doKonT["PrzelewProcent"] = 0;
            doKonT["KredytKupiecki"] = true;
            doKonT["KredytKupieckiProcent"] = 100;
            doKonT["KredytMaksLiczbaDniSpoznienia"] = 0;
            doKonT["KredytMaksWartosc"] = 0;
            AdjastDataToKontrahent(doKonS);
            // Phones and emails are written onto oKon directly, before the two dictionaries are
            // applied.
            ProcessTelephone(ordert, oKon, isReceipt, isInstitutionSameAsInvoice);
            ProcessEmails(ordert, oKon, isReceipt, isInstitutionSameAsInvoice);


            // The string fields are applied before the typed ones, so a key found in both
            // dictionaries would end with the typed value.
            SetDataToSubiektObject(oKon, doKonS);
            SetDataToSubiektObject(oKon, doKonT);



        }



        /// <summary>
        /// Only an IXmlWebService is accepted because Fill needs GetActiveNode; any other service
        /// throws ArgumentException and leaves the current one in place.
        /// </summary>
        public IKontrahentDataFiller SetWebService(IWebService webService)
        {
            if (webService is IXmlWebService)
            {
                ws = (IXmlWebService)webService;
                return this;
            }
            else throw new ArgumentException();
        }
    }
}
