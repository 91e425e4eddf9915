/*
 * Fills a dynamic contractor object from the attendee web service's active node. Fill chooses a
 * person or company layout from IsFirma and gathers fixed defaults and address fields into three
 * dictionaries. It passes the text map through AdjastDataToKontrahent, merges the phone and email
 * into the object's existing collections, and then writes all three maps onto the object.
 * SetTextDecoder returns this for chaining, and it must run before Fill for company buyers because
 * only that branch calls the decoder.
 */
using System.Collections.Generic;
using DalbeBex.Insert.GT.Helpers;
using DalbeBex.Webservice;
using DalbeBex.Webservice.Json.Szkolenia;

namespace DalbeBex.Insert.GT.Data.Kontrahent {
	public class SolvenoSzkoleniaKontrahentDataFiller : KontrahentDataFiller, IKontrahentDataFiller {
		private IImportedTextDecoder decoder;
		private IJsonWebService<Attendee> wsJson;
		public SolvenoSzkoleniaKontrahentDataFiller(IJsonWebService<Attendee> ws) {
			this.wsJson = ws;
		}

		public IKontrahentDataFiller SetTextDecoder(IImportedTextDecoder decoder) {
			this.decoder = decoder;
			return this;
		}

		/// <summary>
		/// A sym of -1, the default, leaves Symbol unset; any other value is turned into a symbol
		/// by CreateSubiektSymbol.
		/// </summary>
		public void Fill(dynamic oKon, int sym=-1) {
			var transporterData = wsJson.GetActiveNode();

			SortedDictionary<string, object> kon = new SortedDictionary<string, object>();
			Dictionary<string, string> konText = new Dictionary<string, string>();
			Dictionary<string, object> konInt = new Dictionary<string, object>();

			//ustawienia na sztywno
			if(sym!=-1) konText["Symbol"] = this.CreateSubiektSymbol(sym);
			// If IsFirma is true this gives 0 (company), otherwise 1 (person); the value is stored
			// as Osoba and picks the branch below.
			int x = wsJson.IsFirma()?0:1;
			kon["Osoba"] = x;

			//domyślne dane na sztywno
			konInt["Typ"] = 2;
			konInt["GotowkaProcent"] = 0;
			konInt["KartaPlatniczaProcent"] = 0;
			konInt["KredytRatalnyProcent"] = 0;
			konInt["PrzelewProcent"] = 0;
			konInt["KredytKupiecki"] = true;
			konInt["KredytKupieckiProcent"] = 100;
			konInt["KredytMaksLiczbaDniSpoznienia"] = 0;
			konInt["KredytMaksWartosc"] = 0;

			//ustawianie danych o kontrahencie
			if(x == 1) {
				// An empty or null first name or surname becomes the placeholder "Uzupełnij", so
				// both fields always receive a value.
				var imie = wsJson.KontrahentImie();
				if(string.IsNullOrEmpty(imie))
					konText["OsobaImie"] = "Uzupełnij";
				else
					konText["OsobaImie"] = imie;

				var nazwisko = wsJson.KontrahentNazwisko();
				if(string.IsNullOrEmpty(nazwisko))
					konText["OsobaNazwisko"] = "Uzupełnij";
				else
					konText["OsobaNazwisko"] = nazwisko;

				konText["Ulica"] = transporterData.Params.Address;
				konText["Miejscowosc"] = transporterData.Params.City;
				konText["KodPocztowy"] = transporterData.Params.PostalCode;
			} else {
				// Only the company name goes through the decoder. Buyer fields fill the main
				// address, and recipient fields fill a delivery address switched on by
				// AdresDostawy = 1.
				var strCompanyName = decoder.Decode(transporterData.Params.BuyerCompanyName);
				konText["Nazwa"] = strCompanyName;
				konText["NazwaPelna"] = strCompanyName;
				konText["Nip"] = transporterData.Params.BuyerVatId;
				konText["Ulica"] = transporterData.Params.BuyerAddress;
				konText["Miejscowosc"] = transporterData.Params.BuyerCity;
				konText["KodPocztowy"] = transporterData.Params.BuyerPostalCode;

				konInt["AdresDostawy"] = 1;
				konText["AdrDostNazwa"] = transporterData.Params.RecipientCompanyName;
				konText["AdrDostUlica"] = transporterData.Params.RecipientAddress;
				konText["AdrDostMiejscowosc"] = transporterData.Params.RecipientCity;
				konText["AdrDostKodPocztowy"] = transporterData.Params.RecipientPostalCode;
			}

			//ujednolicenie danych
			AdjastDataToKontrahent(konText);


            //wypełnianie danych
            ProcessTelephone(transporterData.Params.Phone, oKon);
            ProcessEmails(wsJson.KontrahentEmail(), oKon);
            // Osoba, the strings and the numeric or boolean settings are written as three separate
            // maps.
            SetDataToSubiektObject(oKon, kon);
			SetDataToSubiektObject(oKon, konText);
			SetDataToSubiektObject(oKon, konInt);
		}

        /// <summary>
        /// Adds the email only when it is non-empty and not already present. The scan runs over
        /// 1-based indexes 1..Liczba and stops at the first exact, case-sensitive match.
        /// </summary>
        private void ProcessEmails(string email, dynamic oKon) {
            if (!string.IsNullOrEmpty(email)) {
                var nr = oKon.Emaile.Liczba;
                bool znaleziono = false;
                for (int i = 1; i <= nr && !znaleziono; i++) {
                    var em = oKon.Emaile.Element(i);
                    if (string.Equals(em.Email, email))
                        znaleziono = true;
                }

                if (!znaleziono)
                    oKon.Emaile.Dodaj(email);
            }
        }

        /// <summary>
        /// Applies the same de-duplication to phones. A new entry is created with an empty argument
        /// and then given the number, but only when no existing Numer equals it.
        /// </summary>
        private void ProcessTelephone(string phone, dynamic oKon) {
            if (phone != null && !string.IsNullOrEmpty(phone)) {
                var phones = oKon.Telefony;
                var nr = phones.Liczba;
                bool znaleziono = false;
                dynamic telefon;
                for (int i = 1; i <= nr && !znaleziono; i++) {
                    telefon = phones.Element[i];
                    if (telefon.Numer == phone) {
                        znaleziono = true;
                    }
                }

                if (!znaleziono) {
                    telefon = phones.Dodaj("");
                    telefon.Numer = phone;
                }
            }
        }
    }
}
