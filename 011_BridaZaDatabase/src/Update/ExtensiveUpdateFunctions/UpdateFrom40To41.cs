/*
 * Rewrites the IdAge attribute of every CelSzczegolowy node in each stored therapy-plan schema,
 * turning AGE_34 into RZ_3_4 and AGE_56 into RZ_5_6. Update reads Id and Xml of all
 * karta_plan_terapii_schemat rows into a DataTable. It parses each non-null Xml and lets
 * UpdateTherapyProgram edit the document, then stores the result compressed. A single
 * SqlDataAdapter.Update writes the rows back. All commands run on the caller's connection and
 * transaction, and the caller decides whether to commit.
 */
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
    /// Zmienia IdAge
    /// </summary>
    public class UpdateFrom40To41
    {
        /// <summary>
        /// metoda leci po bazie i zamienia stare wartości IdAge w planach terapii na nowe
        /// </summary>
        public void Update(SqlConnection connection, SqlTransaction transaction)
        {

            Debug.Assert(connection != null && transaction != null);

            DataTable dataTable = new DataTable();

            var DA = new SqlDataAdapter(
                new SqlCommand("SELECT Id, Xml FROM karta_plan_terapii_schemat", connection, transaction));

            // Parameters are bound to source columns, so each modified row sends its own Id and
            // Xml; UpdatedRowSource.None keeps the adapter from reading anything back into the
            // row.
            DA.UpdateCommand = new SqlCommand("UPDATE karta_plan_terapii_schemat SET Xml=@xml WHERE Id=@Id", connection, transaction);
            DA.UpdateCommand.Parameters.Add("@Id", SqlDbType.Int, 4, "Id");
            DA.UpdateCommand.Parameters.Add("@Xml", SqlDbType.NVarChar, -1, "Xml");
            DA.UpdateCommand.UpdatedRowSource = UpdateRowSource.None;

            DA.Fill(dataTable);

            using (new WaitCursor())
            {
                foreach (DataRow rowDat in dataTable.Rows)
                {
                    string xml = rowDat["Xml"] as string;

                    if (xml != null)
                    {
                        XmlDocument xDocument = new XmlDocument();
                        // Xml is stored compressed; the decompressed text is turned into UTF-8
                        // bytes so XmlDocument.Load can read it from a stream.
                        string xmlDecomp = xml.Decompress();
                        using (var memStream = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(xmlDecomp)))
                        {
                            memStream.Flush();
                            memStream.Position = 0;
                            xDocument.Load(memStream);
                        }
                        UpdateTherapyProgram(xDocument);
                        // Assigning the column marks the row Modified, which is what makes
                        // DA.Update write it; rows with null Xml stay Unchanged and are not sent.
                        rowDat["Xml"] = xDocument.OuterXml.Compress();
                    }
                }
            }

            DA.Update(dataTable);
        }

        private void UpdateTherapyProgram(XmlDocument xmlTherapy)
        {

            XmlNodeList celSzczegolowyNodes = xmlTherapy.SelectNodes("/PlanTerapii/CelOgolny/CelSzczegolowy");
            foreach (XmlNode celSzczegolowyNode in celSzczegolowyNodes)
            {
                if (!string.IsNullOrWhiteSpace(celSzczegolowyNode.Attributes["IdAge"].Value))
                {
                    if (celSzczegolowyNode.Attributes["IdAge"].Value == "AGE_34")
                        celSzczegolowyNode.Attributes["IdAge"].Value = "RZ_3_4";

                    // A value set by the first check (RZ_3_4) cannot match the second, so each
                    // node changes at most once.
                    if (celSzczegolowyNode.Attributes["IdAge"].Value == "AGE_56")
                        celSzczegolowyNode.Attributes["IdAge"].Value = "RZ_5_6";
                }
            }

        }

        
    }
}
