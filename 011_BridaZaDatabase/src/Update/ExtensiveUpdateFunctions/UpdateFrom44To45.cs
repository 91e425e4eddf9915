/*
 * Moves the old aktywnosc log into the Activity table, merged by time with rows of the history
 * table. Update pages through aktywnosc by id in blocks of 1000. For each page it loads the
 * history rows whose DateChanged falls in the matching time window, then walks both tables in date
 * order: history dated before an activity row is converted first, then the activity row itself
 * unless it is skipped. History rows get ActivityType 1 or 4 plus an offset chosen by the shape of
 * their payload, which is stored as a compressed History blob. Activity rows get a remapped code
 * and a document id parsed from Description. Each page is inserted through the base class's
 * connection and transaction.
 */
using DalbeBex.Common;
using DalbeBex.Common.Extensions;
using DalbeBex.Common.Xml;
using DalbeBex.Controls.ProgressBar;
using DalbeBex.Resources.Lang.TextDict;
using BridaZa.Database.Update.ExtensiveUpdateFunctions.ClassesForUpdate44To45;
using BridaZa.Database.Update.ExtensiveUpdateFunctions.Primitive;
using BridaZa.Stuff.Providers.Database;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace BridaZa.Database.Update.ExtensiveUpdateFunctions
{
    public class UpdateFrom44To45 : UpdateFunction
    {
        public UpdateFrom44To45(ProgressBarModelView progressBarModelView, IConnectionParameters cp) : base(progressBarModelView, cp)
        {
        }

        public override void Update()
        {
            // iterRowCont counts activity rows over all pages for the progress text; amount is the
            // id range covered by one page.
            var iterRowCont = 0;
            var amount = 1000;
            // Max id divided by 1000, rounded up, e.g. max id 2500 gives 3 pages covering ids
            // 1–1000, 1001–2000 and 2001–3000; an empty table gives 0 and the loop never runs.
            var maxPage = (int)Math.Ceiling(this.GetMaxIdValue() / (double)amount);
            // Lower bound of the history window; starting at 1900-01-01 lets the first page take
            // all earlier history.
            var dateStart = new DateTime(1900, 01, 01);
            // Maps id_user to the latest Nazwa seen, across all pages; history rows only carry
            // UserId, so their UserName comes from here and is null for users not yet met in an
            // activity row.
            var dict = new Dictionary<int, string>();

            base.ProgressBarModelView.Minimum = 0;
            base.ProgressBarModelView.Maximum = maxPage;
            // Most recently emitted history row, kept across pages; it is used to drop an activity
            // 13 that closely follows a Pacjenci update.
            DataRow lastRow = null;
            for (int pagination = 0; pagination < maxPage; pagination++)
            {
                base.ProgressBarModelView.Value = (pagination + 1);

                // A new table for each page, so only this page's rows are inserted; its columns
                // are the source columns of the INSERT parameters.
                var dtActivity = new DataTable();
                dtActivity.Columns.Add(new DataColumn("Id", typeof(int)));
                dtActivity.Columns.Add(new DataColumn("IdUser", typeof(int)));
                dtActivity.Columns.Add(new DataColumn("IdDocument", typeof(int)));
                dtActivity.Columns.Add(new DataColumn("ActivityType", typeof(int)));
                dtActivity.Columns.Add(new DataColumn("Date", typeof(DateTime)));
                dtActivity.Columns.Add(new DataColumn("FirstName", typeof(string)));
                dtActivity.Columns.Add(new DataColumn("SurName", typeof(string)));
                dtActivity.Columns.Add(new DataColumn("UserName", typeof(string)));
                dtActivity.Columns.Add(new DataColumn("UidSession", typeof(string)));
                dtActivity.Columns.Add(new DataColumn("History", typeof(byte[])));


                // Pages are id ranges, but rows come sorted by Data; a page with no rows is
                // skipped and leaves dateStart unchanged.
                var dtAkt = this.LoadDataFromDB("SELECT * FROM aktywnosc where id > " + (pagination * amount) + " AND id <= " + ((pagination + 1) * amount) + " ORDER BY Data, id");

                if (dtAkt.Rows.Count == 0)
                    continue;

                // The last row is assumed to hold the latest date for the page. History up to one
                // minute after it is loaded (on the last page, all later history), and dateStart
                // advances so the next page starts there.
                var last = (DateTime)dtAkt.Rows[dtAkt.Rows.Count - 1]["Data"];
                var dtHist = this.LoadDataFromDB("SELECT * FROM history where DateChanged >= '" + dateStart.ToString("yyyy-MM-ddTHH\\:mm\\:ss.fff") + "'"
                    + (pagination == maxPage - 1 ? "" : " AND DateChanged < '" + last.AddMinutes(1).ToString("yyyy-MM-ddTHH\\:mm\\:ss.fff") + "'") + " ORDER BY DateChanged");
                
                dateStart = last;
                

                // Merge cursor into dtHist. Only history strictly earlier than some activity row
                // on this page is emitted in the loop below, so each emitted row is earlier than
                // last. The next page's window starts at last and therefore does not repeat it.
                int iterHist = 0;
                foreach (DataRow dataRowAkt in dtAkt.Rows)
                {

                    iterRowCont++;
                    base.ProgressBarModelView.SubActionName = LanguageDict.GetText("txtArchUpdateProcessingRecord", iterRowCont.ToString());

                    if ((int)dataRowAkt["id_user"] >= 0)
                    {
                        if (dict.ContainsKey((int)dataRowAkt["id_user"]))
                            dict[(int)dataRowAkt["id_user"]] = dataRowAkt["Nazwa"] as string;
                        else
                            dict.Add((int)dataRowAkt["id_user"], dataRowAkt["Nazwa"] as string);
                    }

                    

                    // Emits history rows dated strictly before this activity row and stops at the
                    // first that is not, e.g. an activity at 10:00:05 emits history at 10:00:01
                    // and 10:00:04 but not one at 10:00:05.
                    for (; iterHist < dtHist.Rows.Count; iterHist++)
                    {
                        DataRow rowHist = dtHist.Rows[iterHist];
                        if ((DateTime)dataRowAkt["Data"] > (DateTime)rowHist["DateChanged"])
                        {

                            string nazwa = null;
                            var obj = rowHist["UserId"];
                            // A non-int UserId is attributed to SYSTEM PROCEDURE; the names are
                            // written into the history row so CreateNewRowFromHistory copies them
                            // from there.
                            if (obj is int)
                            {
                                var id = (int)obj;
                                nazwa = (dict.ContainsKey(id)) ? dict[id] : null;
                            }
                            else
                            {
                                rowHist["UserFirstname"] = "SYSTEM";
                                rowHist["UserSurname"] = "PROCEDURE";
                                nazwa = "SYSTEM";
                            }

                            this.CreateNewRowFromHistory(dtActivity, rowHist, nazwa);
                            lastRow = rowHist;
                        }
                        else
                            break;
                    }

                    
                    // Activity codes 5 and 6 produce no Activity row, though the history merged in
                    // before them is still emitted.
                    if ((int)dataRowAkt["Activity"] == 6 || (int)dataRowAkt["Activity"] == 5)
                        continue;

                    // An activity 13 dated less than two seconds after a Pacjenci update is
                    // dropped, e.g. update at 12:00:00.500 and activity at 12:00:01.900 are 1.4 s
                    // apart, so no row is added.
                    if ((int)dataRowAkt["Activity"] == 13 && lastRow != null && lastRow["OperationType"] as string == "U" && lastRow["DocType"] as string == "Pacjenci")
                    {
                        var obj = lastRow["DateChanged"];
                        if (obj is DateTime)
                        {
                            var d = (DateTime)obj;
                            if (d < (DateTime)dataRowAkt["Data"] && d.AddSeconds(2) > (DateTime)dataRowAkt["Data"])
                                continue;
                        }
                    }


                    this.CreateNewRowFromAktywnosc(dtActivity, dataRowAkt);

                }

                // On the last page, history later than every activity row is emitted at the end.
                if (pagination == maxPage - 1)
                {
                    for (; iterHist < dtHist.Rows.Count; iterHist++)
                    {
                        DataRow rowHist = dtHist.Rows[iterHist];
                        string nazwa = null;
                        var obj = rowHist["UserId"];
                        if (obj is int)
                        {
                            var id = (int)obj;
                            nazwa = (dict.ContainsKey(id)) ? dict[id] : null;
                        }
                        else
                        {
                            rowHist["UserFirstname"] = "SYSTEM";
                            rowHist["UserSurname"] = "PROCEDURE";
                            nazwa = "SYSTEM";
                        }

                        this.CreateNewRowFromHistory(dtActivity, rowHist, nazwa);
                        lastRow = rowHist;
                    }
                }

                // Every row of dtActivity was added with Rows.Add and is in the Added state, so
                // da.Update inserts all of them; Id is not among the inserted columns.
                var da = new SqlDataAdapter();
                da.InsertCommand = new SqlCommand("INSERT INTO [dbo].[Activity] ([IdUser],[IdDocument],[ActivityType],[Date],[FirstName],[SurName],[UserName],[UidSession],[History])" +
                    "VALUES (@IdUser, @IdDocument, @ActivityType, @Date, @FirstName, @SurName, @UserName, @UidSession, @History)", base.ConnectionParameters.Connection, base.ConnectionParameters.Transaction);
                da.InsertCommand.Parameters.Add(new SqlParameter("@IdUser", SqlDbType.Int, 0, "idUser"));
                da.InsertCommand.Parameters.Add(new SqlParameter("@IdDocument", SqlDbType.Int, 0, "IdDocument"));
                da.InsertCommand.Parameters.Add(new SqlParameter("@ActivityType", SqlDbType.Int, 0, "ActivityType"));
                da.InsertCommand.Parameters.Add(new SqlParameter("@Date", SqlDbType.DateTime, 0, "Date"));
                da.InsertCommand.Parameters.Add(new SqlParameter("@FirstName", SqlDbType.NVarChar, 0, "FirstName"));
                da.InsertCommand.Parameters.Add(new SqlParameter("@SurName", SqlDbType.NVarChar, 0, "SurName"));
                da.InsertCommand.Parameters.Add(new SqlParameter("@UserName", SqlDbType.NVarChar, 0, "UserName"));
                da.InsertCommand.Parameters.Add(new SqlParameter("@UidSession", SqlDbType.NVarChar, 0, "UidSession"));
                da.InsertCommand.Parameters.Add(new SqlParameter("@History", SqlDbType.VarBinary, 0, "History"));


                da.Update(dtActivity);

            }

        }

        /// <summary>
        /// ActivityType starts at 1, or 4 when OperationType is "U". Content holds compressed XML,
        /// which is read into a DataSet whose shape picks how History is built and may add an
        /// offset to the type.
        /// </summary>
        private void CreateNewRowFromHistory(DataTable activitieDataTable, DataRow dataRowHist, string userName)
        {

            int activitie = 1;

            byte[] historyContent = null;

            var objTmp = dataRowHist["OperationType"] as string;
            if (objTmp != null && objTmp == "U")
                activitie = 4;

            
            objTmp = dataRowHist["Content"] as string;

            if (objTmp != null)
            {
                var data = objTmp.Decompress();
                var ds = new DataSet();
                using (var strRead = new System.IO.StringReader(data))
                {
                    ds.ReadXml(strRead, XmlReadMode.InferSchema);
                }

                // A badanieDataSet is handled first whatever its table count. Other datasets with
                // several tables are stored whole, a single table goes through
                // HistoryCreateRowData, and a dataset with no tables leaves History null.
                if (ds.DataSetName == "badanieDataSet")
                {
                    historyContent = this.HistoryBadanieDataSetUpdate(data, ds, ref activitie);
                }
                else if (ds.Tables.Count > 1)
                    historyContent = this.HistoryCreateRecordFromDataset(ds);
                else if (ds.Tables.Count == 1)
                    historyContent = this.HistoryCreateRowData(ds.Tables[0], ref activitie);
            }


            int? idUser = null;
            var obj = dataRowHist["UserId"];
            if (obj is int) idUser = (int)obj;
            this.CreateNewRow(activitieDataTable, idUser, (int)dataRowHist["DocId"], activitie, (DateTime)dataRowHist["DateChanged"],
                dataRowHist["UserFirstname"] as string, dataRowHist["UserSurname"] as string, userName, dataRowHist["UserSessionUid"] as string, historyContent);



        }

        /// <summary>
        /// Adds an offset to activity by table and serializes a single row. A table with more than
        /// one row gets +900 and is stored as its whole DataSet. Otherwise uzytkownicy gets +100
        /// with Haslo left out, pacjenci gets +200, and any other table gets +900 with no content.
        /// E.g. an update (4) of one pacjenci row yields 204.
        /// </summary>
        private byte[] HistoryCreateRowData(DataTable dataTable, ref int activity)
        {
            if (dataTable.Rows.Count > 1)
            {
                activity += 900;
                return this.HistoryCreateRecordFromDataset(dataTable.DataSet);
            }

            updActivityHistory instance = null;
            switch (dataTable.TableName)
            {
                case "uzytkownicy":
                    activity += 100;
                    // Only a table with zero rows gets here, since more than one returned above;
                    // the offset is kept and History stays null.
                    if (dataTable.Rows.Count != 1)
                        break;
                    instance = this.CreateActivity(dataTable.Rows[0], new string[] { "Haslo" });
                    break;
                case "pacjenci":
                    activity += 200;
                    if (dataTable.Rows.Count != 1)
                        break;
                    instance = this.CreateActivity(dataTable.Rows[0]);
                    break;
                default:
                    activity += 900;
                    break;

            }
            
            if (instance == null)
                return null;

            
            return MultiDataContractSerializer.SerializeToArrayByte(instance, MultiDataContractSerializerType.Binary).CompressDeflate();
        }

        /// <summary>
        /// A filtered copy of the row, without the columns in noColumn, is passed to
        /// updActivityHistory.
        /// </summary>
        private updActivityHistory CreateActivity(DataRow row, string[] noColumn = null)
        {
            var dt = new DataTable(row.Table.TableName);
            foreach (DataColumn col in row.Table.Columns)
            {
                if (string.IsNullOrWhiteSpace(col.ColumnName) || (noColumn != null && noColumn.Contains(col.ColumnName)))
                    continue;
                dt.Columns.Add(col.ColumnName, col.DataType);
            }

            var dataRow = dt.NewRow();
            this.CopyDataRowToPersonaliseDataRow(dataRow, dt.Columns, row);

            return new updActivityHistory(dataRow);
        }

        /// <summary>
        /// Copies only values whose column exists in the target, which keeps excluded columns out.
        /// </summary>
        private void CopyDataRowToPersonaliseDataRow(DataRow row, DataColumnCollection columns, DataRow rowToCopy)
        {
            foreach (DataColumn col in rowToCopy.Table.Columns)
            {
                if (columns.Contains(col.ColumnName))
                    row[col.ColumnName] = rowToCopy[col.ColumnName];
            }
        }

        /// <summary>
        /// Every badanieDataSet adds 300. Only for a single Badania row of type KOSF-PT with a
        /// karta_plan_terapii table are Wynik values Z and N rewritten to '+' and '-'. The whole
        /// dataset is stored either way.
        /// </summary>
        private byte[] HistoryBadanieDataSetUpdate(string data, DataSet dataSet, ref int activity)
        {
            activity += 300;
            if (dataSet.Tables.Contains("Badania") && dataSet.Tables["Badania"].Rows.Count == 1 && (dataSet.Tables["Badania"].Rows[0]["typ_badania"] as string == "KOSF-PT")
                && dataSet.Tables.Contains("karta_plan_terapii"))
            {
                foreach (DataRow row in dataSet.Tables["karta_plan_terapii"].Rows)
                {
                    switch (row["Wynik"] as string)
                    {
                        case "Z":
                            row["Wynik"] = '+';
                            break;
                        case "N":
                            row["Wynik"] = '-';
                            break;
                        default:
                            break;
                    }
                }

                
            }

            return this.HistoryCreateRecordFromDataset(dataSet);
        }

        private byte[] HistoryCreateRecordFromDataset(DataSet dataSet)
        {
            return MultiDataContractSerializer.SerializeToArrayByte(new updActivityHistory(dataSet), MultiDataContractSerializerType.Binary).CompressDeflate();
        }

        /// <summary>
        /// Takes the first comma-separated part of Description whose three characters from 0, as
        /// returned by SubstringWE, equal id= and whose remainder parses as an int, e.g.
        /// "x=1,id=42" gives 42; otherwise idDoc is 0, which TryParse also leaves on failure.
        /// </summary>
        private void CreateNewRowFromAktywnosc(DataTable activitieDataTable, DataRow dataRowAkt)
        {
            int idDoc = 0;

            var str = dataRowAkt["Description"] as string;
            if (str != null)
            {
                foreach (var tempargs in str.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (UniversalFunctions.SubstringWE(tempargs, 0, 3) != "id=") continue;
                    if (!int.TryParse(UniversalFunctions.SubstringWE(tempargs, 3, int.MaxValue), out idDoc)) continue;
                    break;
                }
            }
            CreateNewRow(activitieDataTable, (int)dataRowAkt["id_user"], idDoc, ActivityConvertionToNewValue((int)dataRowAkt["Activity"]), (DateTime)dataRowAkt["Data"],
                dataRowAkt["Imie"] as string, dataRowAkt["Nazwisko"] as string, dataRowAkt["Nazwa"] as string, null, null);
        }

        private void CreateNewRow(DataTable activitieDataTable, int? idUser, int idDoc, int actType, DateTime date, string firstName, string surName, string userName, string uid_Session, byte[] history)
        {
            var newRow = activitieDataTable.NewRow();
            newRow["IdUser"] = (idUser == null) ? DBNull.Value : idUser;
            newRow["IdDocument"] = idDoc;
            newRow["ActivityType"] = actType;
            newRow["Date"] = date;
            newRow["FirstName"] = firstName;
            newRow["SurName"] = surName;
            newRow["UserName"] = userName;
            newRow["UidSession"] = uid_Session;
            newRow["History"] = history;
            activitieDataTable.Rows.Add(newRow);
        }

        /// <summary>
        /// Maps an old aktywnosc code to the new ActivityType. Codes 0 to 3 keep their value and
        /// the listed codes are remapped, e.g. 13 becomes 304. Any other code, 8 included, becomes
        /// 0.
        /// </summary>
        private int ActivityConvertionToNewValue(int value)
        {
            switch (value)
            {
                case 0:
                case 3:
                case 1:
                case 2:
                    return value;
                case 4:
                    return 154;
                case 5:
                    return 104;
                case 6:
                    return 101;
                case 7:
                    return 105;
                case 9:
                    return 155;
                case 10:
                    return 301;
                case 11:
                    return 302;
                case 12:
                    return 303;
                case 13:
                    return 304;
                case 14:
                    return 306;
                case 15:
                    return 305;
                case 16:
                    return 351;
                case 17:
                    return 352;
                case 30:
                    return 201;
                case 31:
                    return 202;
                case 32:
                    return 203;
                case 33:
                    return 204;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Highest aktywnosc id, or 0 when MAX returns NULL for an empty table, which leaves Update
        /// with no pages.
        /// </summary>
        private int GetMaxIdValue()
        {
            using (var com = new SqlCommand("SELECT MAX(id) FROM aktywnosc", base.ConnectionParameters.Connection, base.ConnectionParameters.Transaction))
            {
                var obj = com.ExecuteScalar();
                if (obj is DBNull)
                    return 0;

                return (int)obj;
            }
        }


    }
}
