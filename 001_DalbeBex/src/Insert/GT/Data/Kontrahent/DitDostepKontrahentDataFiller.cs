/*
 * Copies one customer record from the web service's active XML node onto a dynamic customer
 * object, so an imported customer can be created or updated. Fill reads the node's attributes and
 * sets the symbol, tax number, person or company fields, phones, emails, fixed payment terms, main
 * address and, when the receiver differs from the owner, a delivery address. The web service given
 * to the constructor or to SetWebService supplies both the node and the first and last names, so
 * it must point at the wanted record before Fill is called.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using DalbeBex.Common;
using DalbeBex.Webservice;

namespace DalbeBex.Insert.GT.Data.Kontrahent;

using Helpers;

internal class DitDostepKontrahentDataFiller : IKontrahentDataFiller
{
	/// <summary>
	/// Replaced by SetWebService, which accepts only XML web services.
	/// </summary>
	private IXmlWebService ws;
	private IImportedTextDecoder decoder;

	/// <param name="ws">Webservice, który zostanie użyty w kolejnym wywołaniu metode Fill</param>
	public DitDostepKontrahentDataFiller(IXmlWebService ws)
	{
		this.ws = ws;
	}

	public void Fill(dynamic oKon, int sym = -1)
	{
		XmlNode xKon = ws.GetActiveNode();

		// The default -1 leaves the existing symbol untouched.
		if (sym != -1)
			oKon.Symbol = this.CreateSubiektSymbol(sym);

		string? nazwa = xKon.Attributes["kontrahent_nazwa"]?.InnerText;

		// The value is cut to 18 characters before separators are removed, so "123-456-32-18"
		// becomes "1234563218".
		string? nip = xKon.Attributes["kontrahent_nip"]?.InnerText.SubstringWE(0, 18);

		if (!String.IsNullOrWhiteSpace(nip))
		{
			nip = nip.Replace("-", "").Replace(" ", "");
		}

		// 0 when both name and tax number are present, 1 otherwise; a value of 1 later selects the
		// first-name and last-name branch.
		int typOsoby = (!String.IsNullOrWhiteSpace(nazwa) && !String.IsNullOrWhiteSpace(nip)) ? 0 : 1;

		var telefony = oKon.Telefony;

		var tels = new string[2, 2];

		// A missing or non-boolean receiver_like_owner aborts the import before any phone or email
		// is changed.
		if (!bool.TryParse(xKon.Attributes["receiver_like_owner"].InnerXml, out bool isTheSame))
		{
			throw new Exception($"Błąd przy imporcie adresów");
		}

		// Column 0 holds the attribute to read and column 1 the label passed to Dodaj for a new
		// phone entry.
		tels[0, 0] = "kontrahent_phone";
		tels[0, 1] = "osoba płacąca";
		tels[1, 0] = "odbiorca_phone";
		tels[1, 1] = "osoba otrzymująca";

		int max;
		bool ok;

		// Length counts all four cells, so halving it gives one pass per row.
		for (int it2 = 0; it2 < tels.Length / 2; it2++)
		{
			string new_phone = xKon.Attributes[tels[it2, 0]].InnerText.SubstringWE(0, 35);

			if (!String.IsNullOrWhiteSpace(new_phone))
			{
				max = (int)telefony.Liczba;

				bool isOnlyPhone = false;
				if (String.Equals(tels[it2, 0], "Faks"))
				{
					isOnlyPhone = true;
				}

				ok = false;
				// The collection is 1-based, so indices run from 1 to Liczba inclusive; the loop
				// stops at the first number that matches.
				for (int i = 1; i <= max && !ok; i++)
				{
					var tel = telefony.Element[i];
					if (tel.Numer == new_phone)
					{
						if (isOnlyPhone)
						{
							if (tel.Rodzaj != 0)
							{
								ok = true;
							}
						}
						else
						{
							ok = true;
						}
					}
				}

				if (!ok)
				{
					var tel = telefony.Dodaj(tels[it2, 1]);
					tel.Numer = new_phone;
					if (isOnlyPhone)
					{
						tel.Rodzaj = true;
					}
				}
			}

		}

		// The owner email is always a candidate; the receiver email is added only when the
		// receiver differs.
		List<string> emails = new List<string> { xKon.Attributes["kontrahent_email"].InnerXml };
		if (!isTheSame)
			emails.Add(xKon.Attributes["odbiorca_email"].InnerXml);

		var email = oKon.Emaile;

		max = (int)email.Liczba;

		foreach(string emailStr in emails)
		{
			// Blank addresses are skipped, and an address already in the list is not added again.
			if (String.IsNullOrWhiteSpace(emailStr))
			{
				continue;
			}

			ok = false;
			for (int i = 1; i <= max && !ok; i++)
			{
				var em = email.Element(i);
				if (String.Equals(em.Email, emailStr))
				{
					ok = true;
				}
			}

			if (!ok)
			{
				dynamic em = email.Dodaj(emailStr);
			}

		}

		// Payment terms are fixed: every percentage is 0 except merchant credit, which is enabled
		// at 100%.
		oKon.Osoba = typOsoby;
		oKon.Typ = EKontrahentTyp.kupiec;
		oKon.GotowkaProcent = 0;
		oKon.KartaPlatniczaProcent = 0;
		oKon.KredytRatalnyProcent = 0;
		oKon.PrzelewProcent = 0;
		oKon.KredytKupiecki = true;
		oKon.KredytKupieckiProcent = 100;
		oKon.KredytMaksLiczbaDniSpoznienia = 0;
		oKon.KredytMaksWartosc = 0;

		if (typOsoby == 1)
		{
			var imie = ws.KontrahentImie();
			// When a name is missing, the placeholder "Uzupełnij" is stored in its place.
			if (String.IsNullOrWhiteSpace(imie))
				oKon.OsobaImie = "Uzupełnij";
			else
				oKon.OsobaImie = imie.SubstringWE(0, 20);

			var nazwisko = ws.KontrahentNazwisko();
			if (String.IsNullOrEmpty(nazwisko))
				oKon.OsobaNazwisko = "Uzupełnij";
			else
				oKon.OsobaNazwisko = nazwisko.SubstringWE(0, 50);
		}
		else
		{
			// These name values are overwritten below by the attribute text, the short name again cut to 50 characters.
			oKon.Nazwa = (nazwa == null) ? null : nazwa.SubstringWE(0, 50);
			oKon.NazwaPelna = nazwa;
		}

		oKon.Nip = nip;
		oKon.Nazwa = xKon.Attributes["kontrahent_nazwa"]?.InnerXml.SubstringWE(0, 50);
		oKon.NazwaPelna = xKon.Attributes["kontrahent_nazwa"]?.InnerXml;
		oKon.Ulica = xKon.Attributes["kontrahent_ulica"]?.InnerXml;
		oKon.NrDomu = xKon.Attributes["kontrahent_nrdom"]?.InnerXml;
		oKon.NrLokalu = xKon.Attributes["kontrahent_nrlok"]?.InnerXml;
		oKon.KodPocztowy = xKon.Attributes["kontrahent_kodpocztowy"]?.InnerXml.SubstringWE(0, 6);

		int statusPanstwo = this.ConvertCountryCodeToId(xKon.Attributes["kontrahent_panstwo"]?.InnerXml);

		// -1 marks a country code that has no ID; the country text is then appended to the town,
		// and the result is cut to 50 characters.
		if (statusPanstwo == -1)
		{
			var s = xKon.Attributes["kontrahent_miejscowosc"]?.InnerXml.SubstringWE(0, 50)
				+ xKon.Attributes["kontrahent_panstwo"]?.InnerXml;

			oKon.Miejscowosc = s.SubstringWE(0, 50);
		}
		else
		{
			oKon.Miejscowosc = xKon.Attributes["kontrahent_miejscowosc"]?.InnerXml.SubstringWE(0, 50);
			oKon.Panstwo = statusPanstwo;
		}

		// The delivery address is set only when the receiver differs from the owner, using the
		// same country fallback as the main address.
		if (!isTheSame)
		{
			oKon.AdresDostawy = true;
			oKon.AdrDostNazwa = xKon.Attributes["odbiorca_nazwa"]?.InnerXml.SubstringWE(0, 50);
			oKon.AdrDostUlica = xKon.Attributes["odbiorca_ulica"]?.InnerXml.SubstringWE(0, 50);
			oKon.AdrDostNrDomu = xKon.Attributes["odbiorca_nrdom"]?.InnerXml.SubstringWE(0, 50);
			oKon.AdrDostNrLokalu = xKon.Attributes["odbiorca_nrlok"]?.InnerXml.SubstringWE(0, 50);

			statusPanstwo = this.ConvertCountryCodeToId(xKon.Attributes["odbiorca_panstwo"]?.InnerXml);

			if (statusPanstwo == -1)
			{
				var s = xKon.Attributes["odbiorca_miejscowosc"]?.InnerXml.SubstringWE(0, 50)
					+ xKon.Attributes["odbiorca_panstwo"]?.InnerXml;

				oKon.AdrDostMiejscowosc = s.SubstringWE(0, 50);
			}
			else
			{
				oKon.AdrDostMiejscowosc = xKon.Attributes["odbiorca_miejscowosc"]?.InnerXml.SubstringWE(0, 50);
				oKon.AdrDostPanstwo = statusPanstwo;
			}


			oKon.AdrDostKodPocztowy = xKon.Attributes["odbiorca_kodpocztowy"]?.InnerXml.SubstringWE(0, 6);
		}
	}

	/// <summary>
	/// Returns this so that setters can be chained.
	/// </summary>
	public IKontrahentDataFiller SetTextDecoder(IImportedTextDecoder decoder)
	{
		this.decoder = decoder;
		return this;
	}

	public IKontrahentDataFiller SetWebService(IWebService webService)
	{
		if (webService is IXmlWebService xws)
		{
			ws = xws;

			return this;
		}

		// Any web service that is not XML-based is rejected, and the current one is kept.
		throw new ArgumentException();
	}
}
