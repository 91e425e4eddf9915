/*
 * Fills a Subiekt order from the web service's active XML order node. InsertPozycjeToZamowienie
 * walks the order's "linie" items. It creates any product missing from the sphere, then adds each
 * item as an order line with its price and quantity. InsertZamowienieDataWithSubiekt copies the
 * status, pickup point, assembled notes, payment amount and payment form onto the document.
 * SetTextDecoder has to be called before InsertZamowienieDataWithSubiekt, because the notes are
 * always passed through importedTextDecoder.
 */
using System;
using System.Collections.Generic;
using DalbeBex.Insert.GT.Data.Zamowienia;
using DalbeBex.Insert.GT.Helpers;
using DalbeBex.Language;
using DalbeBex.Logs;
using DalbeBex.Webservice;
using System.Xml;
using System.Text;
using static DalbeBex.Common.UniversalFunctions;

namespace DalbeBex.Insert.GT.Data.Zamowienia
{
	public class SolvenoSklepZamowienieDataFiller	: ZamowienieDataFiller, IZamowienieDataFiller
	{
		private SolvenoSklepWebService			ws;
		private readonly ILanguageDict			languageDict;
		protected IImportedTextDecoder			importedTextDecoder;

		public SolvenoSklepZamowienieDataFiller(SolvenoSklepWebService ws, ILanguageDict languageDict)
		{
			this.ws = ws;
			this.languageDict = languageDict;
		}

		public IZamowienieDataFiller SetTextDecoder(IImportedTextDecoder decoder)
		{
			this.importedTextDecoder = decoder;
			return this;
		}

		/// <summary>
		/// Maps the shop's product tax id to a VAT rate string. For example, 6 gives "8", and any
		/// unlisted id falls back to "23", including the 0 left when the tax id fails to parse.
		/// </summary>
		private static string ConvertProductTaxId_To_SprzedazVatId(int product_tax_id)
		{
			switch (product_tax_id)
			{
				case 8: return "0";
				case 7: return "5";
				case 6: return "8";
				case 5: return "23";
				default: break;
			}
			return "23"; // default value
		}

		public  void InsertPozycjeToZamowienie(ISfera sfera, dynamic pozycjeZamowienia, Log log)
		{
			// An exception on any item is rethrown with that item's name and symbol, which ends
			// the loop at the first failing line.
			foreach (XmlNode xml_item in ws.GetActiveNode()["linie"])
			{
				try
				{
					string symbol = xml_item["dl_Symbol"].InnerXml;
					// Gross price from dl_CenaBrutto with the dot swapped for a comma, so "12.50"
					// becomes "12,50". It is used both as the new product's Brutto price and as
					// the line's price before discount.
					string netto = xml_item["dl_CenaBrutto"].InnerXml.Replace(".", ",");

					dynamic towar = sfera.GetTowary();
					if (!towar.Istnieje(symbol)) // jezeli nie ma towaru 
					{
						string nazwa = Common.UniversalFunctions.SubstringWE(xml_item["dl_Nazwa"].InnerXml, 0, 49);
						Log.Instance.ShowMessage(languageDict.GetText("txtImportProcessSolvenoWebserviceNoProduct", new string[] { nazwa }), true, true);

						string cena = xml_item["dl_CenaNetto"].InnerXml.Replace(".", ",");
						// Dodaj replaces towar with the new product object, which is saved before
						// its Identyfikator is read to add the order line.
						towar = towar.Dodaj(ETowarRodzaj.gtaTowarRodzajTowar);
						towar.Symbol(symbol);
						towar.Nazwa							= nazwa;

						int id_vat;
						int.TryParse(xml_item["zp_product_tax_id"].InnerXml, out id_vat);
						towar.SprzedazVatId					= ConvertProductTaxId_To_SprzedazVatId(id_vat);
						towar.Ceny.Element(1).Netto			= cena;
						towar.Ceny.Element(1).Brutto		= netto;
						towar.Zapisz();
					}
					else
						towar = towar.Wczytaj(symbol);

					var dodawaneTowary					= pozycjeZamowienia.Dodaj(towar.Identyfikator);
					dodawaneTowary.CenaBruttoPrzedRabatem	= netto;
					// Int32.Parse throws on an empty or fractional quantity, and the catch below
					// wraps that exception.
					dodawaneTowary.IloscJm					= Int32.Parse(xml_item["dl_Ilosc"].InnerText);
				}
				catch (Exception e)
				{
					string nazwa = xml_item["dl_Nazwa"].InnerXml; string symbol = xml_item["dl_Symbol"].InnerXml;
					throw new Exception(" - nazwa: " + nazwa + " symbol: " + symbol, e);
				}
			}
		}

		public void InsertZamowienieDataWithSubiekt(ISfera sfera, dynamic suDok)
		{
			Dictionary<string, string> row = new Dictionary<string, string>();
			Dictionary<string, dynamic> dataDict = new Dictionary<string, dynamic>();

			XmlNode node = ws.GetActiveNode();
			row["NumerOryginalny"] = ws.NumerOryginalny();

			// A missing dok_Status node passes null to the conversion instead of throwing.
			int? status_int = sfera.ConvertSolvenoStatusStringToInt( node["dok_Status"]?.InnerText );
			suDok.PoleWlasne[SferaObiektyPrzetwarzane.PW_STATUS_VM] = status_int;
			suDok.PoleWlasne[SferaObiektyPrzetwarzane.PW_LAST_SYNCHRO_STATUS_VM] = status_int;

			var pickup_point = ws.GetPickupPoint();
			if (pickup_point != null)
				suDok.PoleWlasne[SferaObiektyPrzetwarzane.PW_POCZTEX_POINT] = "ID:" + pickup_point.PointId;

			string text_dodatkowy		= "";
			string f_odb_LikeNab		= node["f_odb_LikeNab"]?.InnerText;
			string dok_TypDokumentu		= node["f_TypDokumentu"]?.InnerText;

			// A separate shipping address decides the delivery note, whatever its place in the list.
			foreach (XmlNode addr in node["adresy"])
			{
				// A type "3" address always overwrites the note, even one built from a type "2"
				// address earlier in the list.
				String adr_type = addr.Attributes["typ"].Value;
				if (adr_type == "3")
				{ // znaleziony rozny adres wysylki textowo poinformujemy w uwagach
					text_dodatkowy = "UWAGA ! Adres dostawy: ";
					text_dodatkowy += addr["dka_Nazwa"].InnerXml + " ";
					text_dodatkowy += addr["dka_Ulica"].InnerXml + " ";
					text_dodatkowy += Common.UniversalFunctions.SubstringWE(addr["dka_Kod"].InnerXml, 0, 8) + " ";
					text_dodatkowy += addr["dka_Miasto"].InnerXml + " ";
				}
				else if (adr_type == "2")
				{
					// A type "2" address fills the note only while it is still empty, and only
					// when the document is not an invoice or f_odb_LikeNab is "1".
					if ((dok_TypDokumentu != SolvenoSklepWebService.TYP_DOKUMENTU_FAKTURA
						|| f_odb_LikeNab == "1") && String.IsNullOrEmpty(text_dodatkowy))
					{ // adres faktury jako adres dostawy textowo poinformujemy w uwagach
						text_dodatkowy = "UWAGA ! Adres dostawy jak do faktury: ";
						text_dodatkowy += addr["dka_Nazwa"].InnerXml + " ";
						text_dodatkowy += addr["dka_Ulica"].InnerXml + " ";
						text_dodatkowy += Common.UniversalFunctions.SubstringWE(addr["dka_Kod"].InnerXml, 0, 8) + " ";
						text_dodatkowy += addr["dka_Miasto"].InnerXml + " ";
					}
				}
			}

			// The notes are built in this order: payment text, separate recipient, ordering
			// person, customer remark, and finally the delivery address after a blank line.
			StringBuilder sb = new StringBuilder();
			if (!String.IsNullOrWhiteSpace(node["dok_PlatnoscTekst"].InnerXml))
			{
				sb.AppendLine(node["dok_PlatnoscTekst"].InnerXml);
			}

			// This is the case the type "2" branch leaves out: an invoice whose recipient differs
			// from the buyer gets its recipient written out in full.
			if (dok_TypDokumentu == SolvenoSklepWebService.TYP_DOKUMENTU_FAKTURA
					&& f_odb_LikeNab != "1")
			{
				sb.Append( "Odbiorca: ").Append( node["f_odb_NazwaFirmy"]?.InnerText)
					.Append(" ").Append(node["f_odb_Adres"]?.InnerText)
					.Append(" ").Append(node["f_odb_Kod"]?.InnerText)
					.Append(" ").Append(node["f_odb_Miasto"]?.InnerText)
					.Append(" ").AppendLine(node["f_odb_Telefon"]?.InnerText);
			}
			if (ws.IsFirma())
			{
				string 
						dlugieImieZamawiajacego					= node["user"]?["u_Imie"]?.InnerText
					,	dlugieNazwiskoZamawiajacego				= node["user"]?["u_Nazwisko"]?.InnerText;
				// The line is written when at least one of the first name or surname is non-blank.
				if (!(String.IsNullOrWhiteSpace(dlugieImieZamawiajacego) && String.IsNullOrWhiteSpace(dlugieNazwiskoZamawiajacego)))
				{
					sb.Append("Zamawiający: ").Append(dlugieImieZamawiajacego).Append(" ").AppendLine(dlugieNazwiskoZamawiajacego);
				}
			}
			if ( ! String.IsNullOrWhiteSpace(node["dok_Uwaga"].InnerXml)) {
				sb.AppendLine("Klient pisze:").AppendLine(importedTextDecoder.Decode(node["dok_Uwaga"].InnerXml));
			}

			if (!String.IsNullOrEmpty(text_dodatkowy))
			{
				sb.AppendLine().Append(text_dodatkowy);
			}
			row["Uwagi"] = importedTextDecoder.Decode(sb.ToString());
			
			// The whole order sum is booked as credit payment and cash is set to 0. For example,
			// "149.99" becomes "149,99".
			string płatność			= node["dok_Suma"].InnerXml.Replace(".", ",");
			dataDict["PlatnoscKredytKwota"] = płatność;
			dataDict["PlatnoscGotowkaKwota"] = 0;

			// Payment form 1 maps to form id 2 and form 2 maps to id 3. Any other number leaves
			// PlatnoscKredytId unset, and a non-numeric value throws.
			int forma_plat = Int32.Parse(node["dok_Platnosc"].InnerXml);
			if (forma_plat == 1)
				dataDict["PlatnoscKredytId"] = (SL_FORMAPLATNOSCI)2;
			else if (forma_plat == 2)
				dataDict["PlatnoscKredytId"] = (SL_FORMAPLATNOSCI)3;

			// The row is adjusted first, then written to the document before the payment
			// dictionary.
			AdjastDataToZamowienie(row);
			SetDataToSubiektObject(suDok, row);
			SetDataToSubiektObject(suDok, dataDict);
		}
	}
}
