/*
 * Builds a counterparty record on the dynamic `oKon` object from the web service's active XML
 * node. `Fill` reads two yes/no flags first, because they decide whether names come from the
 * institution or the invoice fields and whether correspondence and delivery addresses are added.
 * Text values go into a string dictionary and the counterparty type into an int dictionary. Phones
 * and e-mails are added straight to `oKon`'s collections. The dictionaries are then passed to the
 * inherited `AdjastDataToKontrahent` and `SetDataToKontrahent`, in that order.
 */
using DalbeBex.Common;
using DalbeBex.Insert.GT.Helpers;
using DalbeBex.Webservice;
using System;
using System.Collections.Generic;
using System.Xml;

namespace DalbeBex.Insert.GT.Data.Kontrahent
{
    /// <summary>
    /// Extends `KontrahentDataFiller` with the XML field mapping below; it relies on the base class
    /// for symbol creation and for writing the dictionaries onto the counterparty.
    /// </summary>
    class DitKontrahentDataFiller : KontrahentDataFiller, IKontrahentDataFiller
    {
        /// <summary>
        /// Set only through `SetTextDecoder` below; nothing else in this class reads it.
        /// </summary>
        IImportedTextDecoder decoder;
        /// <summary>
        /// Declared `new`, so it hides the base method: the decoder is kept in this class's own
        /// field and `this` is returned for chaining.
        /// </summary>
        public new IKontrahentDataFiller SetTextDecoder(IImportedTextDecoder decoder)
        {
            this.decoder = decoder;

            return this;
        }
        /// <summary>
        /// With `invoiceSameOwner`, takes `institutionShortName` and falls back to
        /// `institutionName` when blank. Otherwise it takes `invoiceShortName`, then `invoiceName`.
        /// A missing element gives null, so the result can be null.
        /// </summary>
        private string GetNazwa(XmlNode node, bool invoiceSameOwner)
        {
            string nazwa;
            if (invoiceSameOwner)
            {
                nazwa = node["institutionShortName"]?.InnerText;

                if (string.IsNullOrWhiteSpace(nazwa))
                {
                    nazwa = node["institutionName"]?.InnerText;
                }
            }
            else
            {
                nazwa = node["invoiceShortName"]?.InnerText;
                if (string.IsNullOrWhiteSpace(nazwa))
                {
                    nazwa = node["invoiceName"]?.InnerText;
                }
            }

            return nazwa;
        }
        /// <summary>
        /// Unlike `GetNazwa`, there is no fallback: the full name comes from the single chosen
        /// element and can be null or blank.
        /// </summary>
        private string GetNazwaPelna(XmlNode node, bool invoiceSameOwner)
        {
            string nazwaPelna;

            if (invoiceSameOwner)
            {
                nazwaPelna = node["institutionName"]?.InnerText   ;
            }
            else
            {
                nazwaPelna = node["invoiceName"]?.InnerText;
            }

            return nazwaPelna;
        }
        /// <summary>
        /// Prefers the invoice payer's value and falls back to the institution's only when the
        /// invoice one is missing or whitespace. The three address getters below use the same
        /// pattern.
        /// </summary>
        private string GetNip(XmlNode node)
        {
            string nip = node["invoiceNIP"]?.InnerText;
            if (string.IsNullOrWhiteSpace(nip))
            {
                nip = node["institutionNIP"]?.InnerText;
            }

            return nip;
        }
        private string GetKodPocztowy(XmlNode node)
        {
            string kod = node["invoicePostalCode"]?.InnerText;
            if (string.IsNullOrWhiteSpace(kod))
            {
                kod = node["institutionPostalCode"]?.InnerText;
            }

            return kod;
        }
        private string GetMiejscowosc(XmlNode node)
        {
            string miejscowosc = node["invoiceCity"]?.InnerText;
            if (string.IsNullOrWhiteSpace(miejscowosc))
            {
                miejscowosc = node["institutionCity"]?.InnerText;
            }

            return miejscowosc;
        }
        private string GetUlica(XmlNode node)
        {
            string ulica = node["invoiceAddress"]?.InnerText;
            if (string.IsNullOrWhiteSpace(ulica))
            {
                ulica = node["institutionAddress"]?.InnerText;
            }
            return ulica;
        }
        /// <summary>
        /// Both elements must exist, since the indexer has no null check. If the first parse fails,
        /// the second is skipped and the exception is thrown, so callers never see unassigned
        /// flags. `bool.TryParse` accepts only "true"/"false" text, so "1" fails.
        /// </summary>
        private void ParseFillBoolean(XmlNode node, out bool invoiceSameOwner, out bool ownerSameInstitution)
        {
            if (!(bool.TryParse(node["invoiceSameOwner"].InnerXml, out invoiceSameOwner) &&
                bool.TryParse(node["ownerSameInstitution"].InnerXml, out ownerSameInstitution)))
            {
                throw new Exception("Błąd przy konwersji invoiceSameOwner i ownerSameInstitution");
            }
        }
        /// <summary>
        /// Company type requires both a non-blank full name and a non-blank NIP, otherwise private
        /// person. Both keys must already be in the dictionary or the indexer throws, which is why
        /// `Fill` sets them first.
        /// </summary>
        private int GetKontrahentTypOsoba(Dictionary<string, string> doKonS)
        {
            if (!string.IsNullOrWhiteSpace(doKonS["NazwaPelna"])
                && !string.IsNullOrWhiteSpace(doKonS["Nip"]))
            {
                return (int)EKontrahentPrzedsiebiorstwo.gtaKontrahentTypPrzedsiebiorstwo;
            }

            else return (int)EKontrahentOsoba.gtaKontrahentTypOsoba;
        }
        /// <summary>
        /// First and last name come from the web service, not the node. A blank value is replaced
        /// with the placeholder "Uzupełnij". The surname check is `IsNullOrEmpty`, so a
        /// whitespace-only surname is kept as is.
        /// </summary>
        private void SetImieNazwiskoOrNazwa(XmlNode node, Dictionary<string, string> doKonS, IOrdersWebService ws, bool invoiceSameOwner)
        {
            var imie = ws.KontrahentImie();
            if (string.IsNullOrWhiteSpace(imie))
            {
                doKonS["OsobaImie"] = "Uzupełnij";
            }
            else
            {
                doKonS["OsobaImie"] = imie;
            }

            var nazwisko = ws.KontrahentNazwisko();
            if (string.IsNullOrEmpty(nazwisko))
            {
                doKonS["OsobaNazwisko"] = "Uzupełnij";
            }
            else
            {
                doKonS["OsobaNazwisko"] = nazwisko;
            }

            doKonS["Nazwa"] = GetNazwa(node, invoiceSameOwner);
            doKonS["NazwaPelna"] = GetNazwaPelna(node, invoiceSameOwner);
        }
        /// <summary>
        /// Adds each non-empty phone number from four XML elements as a phone contact, labelled
        /// with the matching description, unless `oKon` already has that number.
        /// </summary>
        private void ProcessTelephone(XmlNode node, dynamic oKon)
        {
            int liczbaKontaktów;
            bool prawidłowyNaInny;
            bool saFax;
            dynamic kontakt;


            dynamic kontakty = oKon.Telefony;
            // Rows are element name and label; `Length` of this 4x2 array is 8, so the loop below
            // runs 4 times.
            string[,] fieldsTels = { { "contactTelephone", "osoba kontaktowa" }, { "ownerTelephone", "właściciel licencji" }, { "institutionTelephone", "instytucja nadzorująca" }, { "invoiceTelephone", "telefon opłacającego rachunek" } };
            string numerNode;
            for (var i = 0; i < fieldsTels.Length / 2; i++)
            {
                // Each element must exist, since the indexer is not null-conditional; the text is
                // passed through `SubstringWE` with 0 and 35.
                numerNode = UniversalFunctions.SubstringWE(node[fieldsTels[i, 0]].InnerText, 0, 35);
                if (!string.IsNullOrWhiteSpace(numerNode))
                {
                    liczbaKontaktów = kontakty.Liczba;
                    saFax = false;
                    // None of the four element names equals "Faks", so `saFax` stays false here
                    // and any existing contact with the same number counts as a match.
                    if (string.Equals(fieldsTels[i, 0], "Faks"))
                    {
                        saFax = true;
                    }
                    prawidłowyNaInny = false;

                    // Collection elements are indexed from 1 up to `Liczba`; the loop stops at the
                    // first match.
                    for (var j = 1; j <= liczbaKontaktów && !prawidłowyNaInny; j++)
                    {
                        kontakt = kontakty.Element[j];

                        if (kontakt.Numer == numerNode)
                        {
                            //jesli saFax != kontakt.Rodzaj - to będzie fax i telefon obok siebie w kontrahencie, chyba że na telefon
                            if (saFax)
                            {
                                if (kontakt.Rodzaj != (int)EKontaktTelefonRodzaj.gtaKontaktTelefonRodzajFaks)
                                {
                                    prawidłowyNaInny = true;
                                }
                            }
                            else //jesli nie fax to ustaw nowy na prawidłowy
                            {
                                prawidłowyNaInny = true;
                            }

                        }
                    }

                    // Only an unmatched number is added, using the row's label as the contact
                    // name.
                    if (!prawidłowyNaInny)
                    {
                        kontakt = kontakty.Dodaj(fieldsTels[i, 1]);
                        kontakt.Numer = numerNode;
                        if (saFax)
                        {
                            kontakt.Rodzaj = true;
                        }
                    }

                }
            }
        }
        /// <summary>
        /// The owner e-mail is always checked. The invoice e-mail is added when the payer differs
        /// from the owner, and the institution e-mail when the owner differs from the institution.
        /// </summary>
        private void ProcessEmails(XmlNode node, dynamic oKon, bool invoiceSameOwner, bool ownerSameInstitution)
        {
            var emailsList = new List<string>() { node["ownerEmail"].InnerXml };
            if (!invoiceSameOwner)
            {
                //tutaj wiem że instytucja na takich samych zasadach
                emailsList.Add(node["invoiceEmail"].InnerXml);
            }
            if (!ownerSameInstitution)
            {
                emailsList.Add(node["institutionEmail"].InnerXml);
            }
            // The count is read once, so addresses added in this loop are not among those compared
            // against later list entries.
            int liczbaKontaktów = oKon.Emaile.Liczba;
            foreach (var email in emailsList)
            {
                if (!string.IsNullOrWhiteSpace(email))
                {
                    bool prawidłowyNaInny = false;
                    for (var i = 1; i <= liczbaKontaktów && !prawidłowyNaInny; i++)
                    {
                        dynamic emailONode = oKon.Emaile.Element(i);
                        // The comparison is ordinal and case-sensitive, so "A@x" and "a@x" are
                        // treated as different addresses.
                        if (string.Equals(emailONode.Email, email))
                        {
                            prawidłowyNaInny = true;
                        }
                    }

                    if (!prawidłowyNaInny)
                    {
                        oKon.Emaile.Dodaj(email);
                    }
                }
            }
        }
        /// <summary>
        /// A `sym` of -1 leaves "Symbol" unset. The flags must be parsed before anything else, and
        /// "Nip" and the names set before the type is chosen.
        /// </summary>
        public void Fill(dynamic oKon, IOrdersWebService ws, int sym = -1)
        {
            var node = ws.GetActiveNode();

            //rozbiór danych na informacje dla kontrahenta
            var doKonS = new Dictionary<string, string>();
            var doKonI = new Dictionary<string, int>();

            if (sym != -1)
            {
                doKonS["Symbol"] = this.CreateSubiektSymbol(sym);
            }
            bool invoiceSameOwner;
            bool ownerSameInstitution;
            ParseFillBoolean(node, out invoiceSameOwner, out ownerSameInstitution);
            //zaczynam od postawienia instytucji

            doKonS["Nip"] = GetNip(node);
            SetImieNazwiskoOrNazwa(node, doKonS, ws, invoiceSameOwner);

            var typ = GetKontrahentTypOsoba(doKonS);


            ProcessTelephone(node, oKon);

            ProcessEmails(node, oKon, invoiceSameOwner, ownerSameInstitution);



            doKonS["KodPocztowy"] = GetKodPocztowy(node);
            doKonS["Miejscowosc"] = GetMiejscowosc(node);
            doKonS["Ulica"] = GetUlica(node);
            
            
            
            // When the invoice payer differs from the owner, the invoice fields form the
            // correspondence address; the postal code is limited to 6 characters and the name to
            // 50. City and street have no null check, so missing elements throw.
            if (!invoiceSameOwner)
            {
                oKon.CrmAdresKorespondencyjny = true;
                doKonS["CrmKodPocztowy"] = node["invoicePostalCode"]?.InnerText.SubstringWE(0, 6);
                doKonS["CrmMiejscowosc"] = node["invoiceCity"].InnerText;
                doKonS["CrmNazwa"] = node["invoiceShortName"]?.InnerText.SubstringWE(0, 50);
                doKonS["CrmUlica"] = node["invoiceAddress"].InnerText;
            }

            // When the owner differs from the institution, the owner's data becomes the delivery
            // address, with the same 6 and 50 character limits.
            if (!ownerSameInstitution)
            {
                oKon.AdresDostawy = true;
                doKonS["AdrDostKodPocztowy"] = node["ownerPostalCode"]?.InnerText.SubstringWE(0, 6);
                doKonS["AdrDostMiejscowosc"] = node["ownerCity"].InnerText;
                doKonS["AdrDostNazwa"] = node["ownerName"].InnerText.SubstringWE(0, 50);
                doKonS["AdrDostUlica"] = node["ownerAddress"].InnerText;
            }

            // The type is kept both in the int dictionary and directly on `oKon`.
            doKonI["Osoba"] = typ;
            doKonI["Typ"] = (int)EKontrahentTyp.gtaKontrahentTypOdbiorca;

            oKon.Osoba = typ;
            oKon.Typ = EKontrahentTyp.gtaKontrahentTypOdbiorca;
            // All four immediate payment shares are zero and trade credit is set to 100%. Limits
            // on overdue days and credit value are set to zero.
            oKon.GotowkaProcent = 0;
            oKon.KartaPlatniczaProcent = 0;
            oKon.KredytRatalnyProcent = 0;
            oKon.PrzelewProcent = 0;
            oKon.KredytKupiecki = true;
            oKon.KredytKupieckiProcent = 100;
            oKon.KredytMaksLiczbaDniSpoznienia = 0;
            oKon.KredytMaksWartosc = 0;


            //surowe
            AdjastDataToKontrahent(doKonS);
            //ustawienie z uwzględnieniem danych z slownika
            SetDataToKontrahent(oKon, doKonS, doKonI);

        }
    }
}
