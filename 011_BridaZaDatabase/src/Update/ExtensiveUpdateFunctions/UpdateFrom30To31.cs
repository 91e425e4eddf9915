using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Xml;
using DalbeBex.Common;
using Net.Sgoliver.NRtfTree.Util;
using DalbeBex.Common.Extensions;

namespace BridaZa.Database.Update.ExtensiveUpdateFunctions
{
    /// <summary>
    /// Przenosi rtf ze stringa do bazy danych
    /// </summary>
    public class UpdateFrom30To31
    {
        /// <summary>
        /// metoda leci po bazie i przenosi ewentualne niesione stare rtfy do nowej struktury w bazie
        /// </summary>
        public void Update(SqlConnection connection, SqlTransaction transaction)
        {

            // Both must belong to the same open transaction so that the read, the rewrite and the
            // update commit or roll back together.
            Debug.Assert(connection != null && transaction != null);

            DataTable dataTable = new DataTable();

            using (var DA = new SqlDataAdapter(
                new SqlCommand("SELECT Id, Xml FROM karta_plan_terapii_schemat", connection, transaction)))
            {

                // The parameter is declared as @Xml while the text uses @xml; SQL Server treats
                // parameter names case-insensitively under the usual collations.
                DA.UpdateCommand = new SqlCommand("UPDATE karta_plan_terapii_schemat SET Xml=@xml WHERE Id=@Id", connection, transaction);
                DA.UpdateCommand.Parameters.Add("@Id", SqlDbType.Int, 4, "Id");
                DA.UpdateCommand.Parameters.Add("@Xml", SqlDbType.NVarChar, -1, "Xml");
                // Nothing is read back after an update, so the in-memory rows are not refreshed.
                DA.UpdateCommand.UpdatedRowSource = UpdateRowSource.None;

                DA.Fill(dataTable);

                using (new WaitCursor())
                {
                    foreach (DataRow rowDat in dataTable.Rows)
                    {
                        // Rows with a null Xml are left unchanged and are not written back.
                        string xml = rowDat["Xml"] as string;

                        if (xml != null)
                        {
                            XmlDocument xDocument = new XmlDocument();
                            // Stored XML is compressed; it is decompressed, edited and compressed
                            // again before saving.
                            string xmlDecomp = xml.Decompress();
                            using (var memStream = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(xmlDecomp)))
                            {
                                memStream.Flush();
                                memStream.Position = 0;
                                xDocument.Load(memStream);
                            }
                            UpdateTherapyProgram(xDocument);
                            rowDat["Xml"] = xDocument.OuterXml.Compress();
                        }
                    }
                }

                // Only rows whose Xml was assigned are modified, so only those produce UPDATE
                // statements.
                DA.Update(dataTable);


            }
        }

        /// <summary>
        /// Converts every non-blank Opis attribute of Forma nodes from the bracket markup to RTF
        /// text. A Forma node without Opis would throw.
        /// </summary>
        private void UpdateTherapyProgram(XmlDocument xmlTherapy)
        {

            RtfTextFormat defaultFormat = new RtfTextFormat();

            XmlNodeList formaNodes = xmlTherapy.SelectNodes("/PlanTerapii/CelOgolny/CelSzczegolowy/Proba/Umiejetnosc/Forma");
            foreach (XmlNode formaNode in formaNodes)
            {
                if (!string.IsNullOrWhiteSpace(formaNode.Attributes["Opis"].Value))
                {
                    RtfDocument RD = CreateRtfDocument(formaNode.Attributes["Opis"].Value);
                    formaNode.Attributes["Opis"].Value = RD.GenerateRtf();
                }
            }

        }

        /// <summary>
        /// Tworzy dokument rtf ze stringa tekstu. 
        /// Tekst zawiera znaczniki typu [b]
        /// </summary>
        private static RtfDocument CreateRtfDocument(string text)
        {
            //Tworze nowy plik rtf
            var rtf = new RtfDocument(System.IO.Path.GetTempPath() + Guid.NewGuid().ToString() + ".rtf", System.Text.Encoding.Default);

            //Pobieram styl
            var style = new RtfTextFormat();

            //Zamieniam tekst na format rtf
            ConvertToRtf(rtf, text, 0, style);

            //Na razie nie zapisuje pliku na dysku.

            return rtf;
        }

        /// <summary>
        /// Funkcja pobiera tektst 'text' i konwertuje go na dokument rtf zapisany w 'rtf',
        /// Funkcja jest rekurencyjna i korzysta z parametrów 'pos' (pozycją przetwarzania) 
        /// i 'format'(formatowanie) by swobodnie przemieszczać się po stringu tekstu.
        /// </summary>
        private static void ConvertToRtf(RtfDocument rtf, string text, int pos, RtfTextFormat format)
        {
            // Every line break form becomes [/br], so "a\r\nb" is parsed as "a", a new line, then
            // "b". Because this runs on every recursive call, it is repeated on already converted
            // text, where it changes nothing.
            text = text
                .Replace("\r\n ", "[/br]").Replace("\n\r ", "[/br]")
                .Replace("\r\n", "[/br]").Replace("\n\r", "[/br]")
                .Replace("\r", "[/br]").Replace("\n", "[/br]");

            //Zabezpieczenie by nie wyjść poza rozmiar stringa tekstu
            //W każdej funkcji wywołującej rekurencyjnie foramtowanie zwiększamy potencjalna pozycje o 1
            //Nawet jak tego nie zrobimy to wchdząc do funkcji dodajemy 1 to pozycji, czynimy to w tej deklaracji 'if'
            if (pos >= text.Length)
            {
                // This has no effect outside the call; recursion simply stops here.
                pos++;
                //tutaj rekurencja sie zakończy
            }
            else
            {
                //To musi być string bo string.substring zwraca string!!!
                string textToFormat;

                //Zobacz czy zaczyna się nowy znacznik (nawias [])
                int posBracket1 = text.IndexOf('[', pos);
                // Plain text is present when the next '[' is not at pos, or when IndexOf returned
                // -1.
                if (posBracket1 - pos != 0)
                {
                    //Pozycja nawiasu jest różna od pozycji formatowania czyli
                    //mamy do podzialenia dwie sekwencle tekstowe:
                    //1 - formatowana i ladowana do tej pory rtf, zapisujemy ja z formatem domyślnym
                    //2 - od pozycji do konca tekstu lub do znacznika - używamy jej w następnym wywołaniu formatowania

                    //Uproszczamy sobie zapis a delikatnie zmniejszamy wydajność (no bym przypuszczał że jednak nie)

                    //Pozycja nawiasu znakduje się w innym miejscu. Możemy założyć, że wystąpiła wczesniej.
                    if (posBracket1 > 0)
                    {
                        // For example, with "ab[b]c" and pos 0, "ab" is written and pos moves to
                        // 2.
                        textToFormat = text.Substring(pos, posBracket1 - pos);
                        pos = posBracket1;
                    }
                    else
                    {
                        //Nie był to nawias więc dopisz do końca.
                        textToFormat = text.Substring(pos);
                        // No bracket follows, so the rest of the text is written as one run.
                        pos = text.Length;
                    }

                    //Wywołaj formatowanie
                    rtf.AddText(textToFormat, format);
                    //Może dalsza część tekstu będzie miała już jakieś formatowanie
                    //więc przejdźmy do następnego formatowania
                    ConvertToRtf(rtf, text, pos, format);
                }
                else
                {
                    //Pozycja nawiasu pokrywa się z pozycją do formatowania więc mamy na 
                    //pewno do czynienia z komendą formatowania
                    int posBracket2 = text.IndexOf(']', posBracket1);
                    // An unclosed '[' yields an empty command. Because pos then lands just past
                    // the bracket, the formatting is reset and parsing goes on.
                    if (posBracket2 < 0)
                        posBracket2 = posBracket1 + 1;

                    // Commands are matched case-insensitively, so [B] equals [b].
                    string command = text.Substring(posBracket1 + 1, posBracket2 - posBracket1 - 1).ToLower();

                    if (command == "br")
                    {
                        pos = posBracket2 + 1;
                        rtf.AddNewLine();
                        ConvertToRtf(rtf, text, pos, format);
                        return;
                    }


                    bool turnOff = false;
                    if (command.Length > 0 && command[0] == '/')
                    {
                        //To jeśli jest to komenda zamykająca to po obcieciu zamykającego musimy też zrobic format 
                        pos = posBracket2 + 1;
                        // [/br], which every line break becomes, adds a new line here and then
                        // falls through the turn-off handling.
                        if (command == "/br")
                            rtf.AddNewLine();

                        turnOff = true;
                        command = command.Substring(1);
                    }
                    else
                    {
                        //to jest tekstowa i obcinamy komendę tekstową '[' ']'
                        pos = posBracket2 + 1;
                    }

                    // A url= tag is dropped without changing the formatting. Its closing [/url]
                    // reaches the default case and resets all formatting.
                    if (command.Length > 4  && command.Substring(0,4) == "url=")
                    {
                        Console.WriteLine("Parametr url= nie jest obsługiwany przez konwersję.");
                    }
                    else
                    {
                        // The format object is shared and mutated, so the change applies to all
                        // text that follows. Any unknown tag, including br after the slash is
                        // stripped, resets bold, italic and underline.
                        switch (command)
                        {
                            case "b":
                                format.bold = !turnOff;
                                break;
                            case "i":
                                format.italic = !turnOff;
                                break;
                            case "u":
                                format.underline = !turnOff;
                                break;
                            default:
                                format.bold = false;
                                format.italic = false;
                                format.underline = false;
                                break;
                        }
                    }

                    // The recursion depth grows with every text run and tag, so very long
                    // descriptions use a lot of stack.
                    ConvertToRtf(rtf, text, pos, format);

                }
            }
        }

    }
}
