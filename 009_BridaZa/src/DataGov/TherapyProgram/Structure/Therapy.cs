using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using CSharpClasses.Common;
using DalbeBex.Common.Xml;
using KDocuments.BridaZa.Schema.DocumentCollection;
using KDocuments.BridaZa.Schema.DocumentTherapy;
using BridaZa.Documents;
using BridaZa.Documents.badanieDataSetTableAdapters;
using BridaZa.Stuff.Database;
using BridaZa.Stuff.General.Documents;

namespace BridaZa.DataGov.TherapyProgram.Structure
{
    /// <summary>
    /// A therapy programme as the program keeps it: its tree read from the programme's definition
    /// (Therapy.xml) or a file, and stored with the document as one compressed XML schema row
    /// (karta_plan_terapii_schemat) and one result row per exercise form in use (karta_plan_terapii),
    /// in the format of the therapy plans (PlanTerapii 2.0).
    /// </summary>
    [XmlRoot("TherapyProgram")]
    public class Therapy : TherapyCollection
    {
        /// <summary>
        /// The programme's document type, from the code in the typBadania attribute.
        /// </summary>
        [XmlIgnore]
        public DocumentType TypBadania => DocumentType.GetDocumentType(TypBadaniaTekst);

        /// <summary>
        /// The schema row the programme was read from or saved to.
        /// </summary>
        [XmlIgnore]
        public badanieDataSet.karta_plan_terapii_schematRow TherapySchemaRow { get; private set; }

        /// <summary>
        /// The programme as the string stored in the schema row: its XML, compressed.
        /// </summary>
        public static string PrepareDataSchemaString(Therapy therapy)
        {
            return XmlSerialize.SerializeToString(therapy).Compress();
        }

        /// <summary>
        /// Reads a programme from a stored (compressed) schema string.
        /// </summary>
        public static Therapy CreateTherapyProgram(string compressData)
        {
            using (Stream stream = compressData.Decompress().ToMemoryStream())
            {
                return CreateTherapyProgram(stream);
            }
        }

        public static Therapy CreateTherapyProgram(Stream stream)
        {
            Therapy therapy = XmlSerialize.Load<Therapy>(stream);
            therapy.AcceptChanged();
            return therapy;
        }

        /// <summary>
        /// Reads a programme saved by the editor to a file.
        /// </summary>
        public static Therapy CreateTherapyProgramFromFile(string filename)
        {
            using (Stream stream = File.OpenRead(filename))
            {
                return CreateTherapyProgram(stream);
            }
        }

        /// <summary>
        /// Numbers every exercise form in tree order (IdIncResult), keeps one result row for each
        /// form in use under a goal of a chosen age and deletes the rows of the others, then writes
        /// the compressed schema into the document's schema row (made on the first save).
        /// </summary>
        public static bool PrepareDataToSaveInBase(Therapy therapy,
            badanieDataSet.karta_plan_terapii_schematDataTable tableSchema,
            badanieDataSet.karta_plan_terapiiDataTable tableResults,
            int idKartyMain)
        {
            if (therapy == null || tableSchema == null || tableResults == null)
                return false;

            if (therapy.TherapySchemaRow == null || therapy.TherapySchemaRow.RowState == DataRowState.Detached)
            {
                therapy.TherapySchemaRow = tableSchema.FirstOrDefault(x => x.RowState != DataRowState.Deleted && x.Id_kartyMain == idKartyMain);
                if (therapy.TherapySchemaRow == null)
                {
                    therapy.TherapySchemaRow = tableSchema.Newkarta_plan_terapii_schematRow();
                    therapy.TherapySchemaRow.Id_kartyMain = idKartyMain;
                    therapy.TherapySchemaRow.Version = 2;
                    tableSchema.Addkarta_plan_terapii_schematRow(therapy.TherapySchemaRow);
                }
            }

            int idIncResult = 0;
            foreach (TherapyProgramCelOgolny celOgolny in therapy.CeleOgolne)
            {
                foreach (TherapyProgramCelSzczegolowy celSzczegolowy in celOgolny.CeleSzczegolowe)
                {
                    foreach (TherapyProgramProba proba in celSzczegolowy.Proba)
                    {
                        foreach (TherapyProgramUmiejetnosc umiejetnosc in proba.Umiejetnosci)
                        {
                            foreach (TherapyProgramFormaCwiczenia forma in umiejetnosc.FormyCwiczen)
                            {
                                forma.IdIncResult = idIncResult++;
                                var row = tableResults.FirstOrDefault(x => x.RowState != DataRowState.Deleted
                                    && x.Id_kartyMain == idKartyMain && x.Id_incResult == forma.IdIncResult);

                                if (!forma.IsUsed || celSzczegolowy.IsDisabled)
                                {
                                    row?.Delete();
                                }
                                else if (row == null)
                                {
                                    row = tableResults.Newkarta_plan_terapiiRow();
                                    row.Id_kartyMain = idKartyMain;
                                    row.Id_incResult = forma.IdIncResult;
                                    tableResults.Addkarta_plan_terapiiRow(row);
                                }
                            }
                        }
                    }
                }
            }

            // Written after the numbering, so the stored schema holds the numbers the result rows
            // are matched by.
            therapy.TherapySchemaRow.Xml = PrepareDataSchemaString(therapy);
            return true;
        }

        /// <summary>
        /// Reads the programme stored with the document; null when it has no schema row.
        /// </summary>
        public static Therapy LoadDataFromBase(IDatabaseUseFactory databaseUseFactory,
            badanieDataSet.karta_plan_terapii_schematDataTable tableSchema, int idKartaMain)
        {
            using (IDatabaseUse use = databaseUseFactory.Use())
            {
                new karta_plan_terapii_schematTableAdapter { Connection = use.Connection, Transaction = use.Transaction }
                    .FillByIdKartaMain(tableSchema, idKartaMain);
            }

            var schemaRow = tableSchema.FirstOrDefault(x => x.RowState != DataRowState.Deleted && x.Id_kartyMain == idKartaMain);
            if (schemaRow == null)
                return null;

            Therapy therapy = CreateTherapyProgram(schemaRow.Xml);
            therapy.TherapySchemaRow = schemaRow;
            return therapy;
        }

        /// <summary>
        /// Reads the document's result rows: the forms that have one are in use, and the ages of
        /// their goals are the programme's chosen ages.
        /// </summary>
        public static void LoadResultToTherapyProgram(Therapy therapy, IDatabaseUseFactory databaseUseFactory,
            badanieDataSet.karta_plan_terapiiDataTable tableResults, int idKartaMain)
        {
            using (IDatabaseUse use = databaseUseFactory.Use())
            {
                new karta_plan_terapiiTableAdapter { Connection = use.Connection, Transaction = use.Transaction }
                    .FillByIdKartaMain(tableResults, idKartaMain);
            }

            foreach (TherapyProgramCelOgolny celOgolny in therapy.CeleOgolne)
            {
                foreach (TherapyProgramCelSzczegolowy celSzczegolowy in celOgolny.CeleSzczegolowe)
                {
                    bool hasResult = false;
                    foreach (TherapyProgramFormaCwiczenia forma in celSzczegolowy.Proba
                        .SelectMany(x => x.Umiejetnosci).SelectMany(x => x.FormyCwiczen))
                    {
                        forma.IsUsed = tableResults.Any(x => x.RowState != DataRowState.Deleted
                            && x.Id_kartyMain == idKartaMain && x.Id_incResult == forma.IdIncResult);
                        hasResult |= forma.IsUsed;
                    }

                    if (hasResult && therapy.Age.IndexOf(celSzczegolowy.IdAge) < 0)
                        therapy.Age.Add(celSzczegolowy.IdAge);
                }
            }

            // Filling the uses and ages marks the programme changed; as loaded it is unchanged.
            therapy.AcceptChanged();
        }
    }
}
