/*
 * Shows rows of the Activity table as a sortable grid bookmark, with details for the selected row.
 * Initialize must run first: it builds the filter, whose activity kinds depend on the view type,
 * and loads the user list. PrepareSqlCommand later casts that filter to compose the SQL from
 * GetSelect plus the chosen conditions, and CreateRow turns each result row into an element. When
 * the selection changes, the details object is rebuilt, and FillInfo adds entries through the
 * filler for the activity's group. Those entries come from the activity's stored snapshot or,
 * lacking one, from the current database row.
 */
using DalbeBex.Common.Extensions;
using DalbeBex.Content.Documents;
using DalbeBex.Controls.Primitives.GridViews;
using BridaZa.Authentication.Activities;
using BridaZa.Database.Schemas.Transfers.GroupsAndTeams;
using BridaZa.Documents.Features.ListOfDocuments.ViewModels;
using BridaZa.Stuff.Defaults;
using BridaZa.Stuff.Features.Lists.Interfaces;
using BridaZa.Stuff.Features.Lists.ViewModels;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Providers.Users;
using BridaZa.Stuff.Services.Activity;
using DalbeBex.Common.Xml;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Windows;
using System.Xml.Serialization;
using Data = BridaZa.Authentication.DataSets;

namespace BridaZa.Authentication.Activities.Bookmarks
{
    public class ActivityListViewModel : ListViewModel<ActivityBookmarkElement>, DalbeBex.Content.DockWindows.Interface.IBookmark
    {
        /// <summary>
        /// Decides the activity groups in Initialize, the joins in GetSelect, and whether
        /// PrepareSqlCommand restricts the list to one document.
        /// </summary>
        ActivityListViewType _listViewType;

        long? _id;
        /// <summary>
        /// Suffix of the filter's setting name, which becomes "HistoryBookmark_" followed by it.
        /// </summary>
        string _settingName;

        private ActivityDetails _detailsSelectedItem;

        public string Description => CurrentController.LanguageDict.GetText("BridaZa.Authentication.Bookmark.Description");

        public bool BookmarkIsActive => true;

        /// <summary>
        /// Replaced on each non-null selection; the private setter goes through SetProperty so the
        /// view is notified.
        /// </summary>
        public ActivityDetails DetailsSelectedItem
        {
            get { return _detailsSelectedItem; }
            private set { SetProperty(ref _detailsSelectedItem, value); }
        }



        public ActivityListViewModel(BridaZa.Stuff.Database.IDatabaseForController dockWindowController, ActivityListViewType listViewType, string settingName, long? id) : base(dockWindowController, dockWindowController.CurrentPrincipal, dockWindowController.DatabaseProvider)
        {
            _listViewType = listViewType;
            _settingName = settingName;
            _id = id;

            Title = CurrentController.LanguageDict.GetText("BridaZa.Authentication.Bookmark.Title");
        }

        /// <summary>
        /// Star widths are relative weights out of a total of 17: Number and Id get 1 each,
        /// ActivityType and Description 6 each, and Date 3. The Number and Description headers
        /// match the aliases GetSelect gives to akt.Id and the joined name.
        /// </summary>
        protected override IEnumerable<GridViewColumnData> GetColumnsData()
        {
            string asm = GetType().Assembly.GetName().Name;

            // Header texts are looked up under the assembly's name, e.g.
            // "<assembly>.ListView.ColumnName.Date".
            string GetColumnName(string name) => CurrentController.LanguageDict.GetText($"{asm}.ListView.ColumnName.{name}");
            yield return new GridViewColumnData() { Header = "Number", HeaderText = GetColumnName("Number"), GridUnitType = GridUnitType.Star, Width = 1, CanSort = true, CanResize = true };

            yield return new GridViewColumnData() { Header = "Id", HeaderText = GetColumnName("Id"), GridUnitType = GridUnitType.Star, Width = 1, CanSort = true, CanResize = true };
            yield return new GridViewColumnData() { Header = "ActivityType", HeaderText = GetColumnName("ActivityType"), GridUnitType = GridUnitType.Star, Width = 6, CanSort = true, CanResize = true };
            yield return new GridViewColumnData() { Header = "Description", HeaderText = GetColumnName("Description"), GridUnitType = GridUnitType.Star, Width = 6, CanSort = true, CanResize = true };
            yield return new GridViewColumnData() { Header = "Date", HeaderText = GetColumnName("Date"), GridUnitType = GridUnitType.Star, Width = 3, CanSort = true, CanResize = true };
        }

        protected override IEnumerable<Type> SupportTypeOfFinder => throw new NotImplementedException();

        public override void AddElementToList(IObjectFinderElement element)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The Employee view shows every activity group, the Document view the studies' group (the
        /// list of documents' rows are studies); Patient leaves them null.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            IEnumerable<ActivityGroup>? activityGroups = null;
            switch (_listViewType)
            {
                case ActivityListViewType.Employee:
                    // Every group is offered; Distinct keeps one copy of any value shared by
                    // aliased names.
                    activityGroups = Enum.GetValues(typeof(ActivityGroup)).Cast<ActivityGroup>().Distinct();
                    break;
                case ActivityListViewType.Document:
                    activityGroups = new[] { ActivityGroup.Studies };
                    break;
                default:
                    break;
            }

            // The filter's constructor fills only the kind list; its user list is filled below,
            // before the filter is assigned to Filter.
            var filter = new ActivityBookmarkFilterModelView(activityGroups, Principal.UserIdentity.Settings, CurrentController.LanguageDict, _settingName);

            filter.Users.Clear();
            DataSets.uzytkownicyDataTable userTable;
            // The connection is held only while the user rows are read into userTable.
            using (var dbUse = CurrentController.DatabaseProvider.DatabaseUseFactory.Use())
            {
                var adapter = new DataSetsTableAdapters.uzytkownicyTableAdapter() { Connection = dbUse.Connection };
                userTable = adapter.GetUsers();
            }

            var ActiveNameConverter = new DalbeBex.Converters.ActiveNameConverter();
            // Key -1 is the filter's default User, which PrepareSqlCommand treats as any user.
            filter.Users.Add(-1, CurrentController.LanguageDict.GetText("txtAny"));
            foreach (DataSets.uzytkownicyRow item in userTable.Rows)
            {
                // The entry text joins the row's Imie, Nazwisko and Nazwa columns as "Imie
                // Nazwisko - Nazwa".
                string txt = $"{item.Imie} {item.Nazwisko} - {item.Nazwa}";
                // Only hidden users get a suffix, from GetActiveNameById called with false.
                if (item.hidden)
                {
                    txt += $" ({DalbeBex.Converters.ActiveNameConverter.GetActiveNameById(!item.hidden)})";
                }

                filter.Users.Add(item.id, txt);
            }

            Filter = filter;
        }

        protected override void OnCurrentSelectDocumentChanged()
        {
            base.OnCurrentSelectDocumentChanged();

            try
            {
                if (CurrentSelectDocument != null)
                {
                    // The new details object is assigned first, then FillInfo adds to its
                    // MoreInfos; groups not listed in the switch leave MoreInfos empty.
                    DetailsSelectedItem = new ActivityDetails(CurrentSelectDocument.Date, CurrentSelectDocument.Description, CurrentSelectDocument.ActivityType);

                    switch (ActivityFuntions.GetGroupFrom((EnumActivity)CurrentSelectDocument.ActivityType))
                    {
                        case ActivityGroup.Studies:
                            // The same name picks the table inside a snapshot and the database
                            // table in the fallback read.
                            FillInfo(CurrentSelectDocument.Id, "badania", DetailsSelectedItem.MoreInfos, FillStudyFromDataRow);
                            break;
                        case ActivityGroup.User:
                            FillInfo(CurrentSelectDocument.Id, "uzytkownicy", DetailsSelectedItem.MoreInfos, FillUserFromDataRow);
                            break;
                        case ActivityGroup.Patients:
                            FillInfo(CurrentSelectDocument.Id, "pacjenci", DetailsSelectedItem.MoreInfos, FillPatientFromDataRow);
                            break;
                        case ActivityGroup.Documents:
                            FillInfo(CurrentSelectDocument.Id, "document", DetailsSelectedItem.MoreInfos, FillDocumentFromDataRow);
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure in the lookup, decompression, XML reading or casts is logged here
                // rather than raised, and entries added before it stay shown.
                DalbeBex.Diagnostic.LogFile.Report(System.Diagnostics.TraceEventType.Error, e);
            }
        }

        /// <summary>
        /// id is the activity row's id. A snapshot recorded in its history wins; otherwise, if the
        /// selected element's IdElement has a value, the row with that id is read from the
        /// database. When a snapshot exists but lacks tableName, data stays null and nothing is
        /// added, with no database fallback. Only the first row reaches the filler.
        /// </summary>
        void FillInfo(int id, string tableName, DalbeBex.Collections.KObservableDictionary<string, string> moreInfos, Action<DalbeBex.Collections.KObservableDictionary<string, string>, DataRow> fillFromDataRow)
        {
            DataTable? data = null;

            var history = GetActivityHistory(id);
            // The else branch runs both when there is no history and when its DataRegister is some
            // other type.
            if (history != null && history.DataRegister is ActivityDataRegisterFieldSnapshot snapshotXml)
            {
                var dataSet = new DataSet();
                dataSet.ReadXml(new StringReader(snapshotXml.XML));
                if (dataSet.Tables.Contains(tableName))
                    data = dataSet.Tables[tableName];
            }
            else if (CurrentSelectDocument.IdElement.HasValue)
            {
                data = GetDataFromDbById(CurrentSelectDocument.IdElement.Value, tableName);
                // The single-space key marks that the values shown come from the current row; it
                // is added only when a row was found.
                if (data.Rows.Count > 0)
                    moreInfos.Add(" ", CurrentController.LanguageDict.GetText("txt.Authentication.Employees.History.Detail.DataIsUpdated"));
            }

            if (data != null && data.Rows.Count > 0)
            {
                var row = data.Rows[0];
                if (row != null)
                    fillFromDataRow(moreInfos, row);
            }
        }

        /// <summary>
        /// Missing or null columns come back as null, which string.Join writes as empty: a nazwisko
        /// of X with no imie gives "X ".
        /// </summary>
        void FillStudyFromDataRow(DalbeBex.Collections.KObservableDictionary<string, string> moreInfos, DataRow row)
        {
            moreInfos.Add(CurrentController.LanguageDict.GetText("txt.Authentication.Employees.History.Detail.Patient"), string.Join(" ", GetValueFromDataRow<string>(row, "nazwisko"), GetValueFromDataRow<string>(row, "imie")));
            moreInfos.Add(CurrentController.LanguageDict.GetText("txt.Authentication.Employees.History.Detail.DocumentKind"), GetValueFromDataRow<string>(row, "typ_badania"));
            moreInfos.Add(CurrentController.LanguageDict.GetText("txt.Authentication.Employees.History.Detail.DocumentNumber"), GetValueFromDataRow<string>(row, "ordinal_study_number"));
        }

        void FillUserFromDataRow(DalbeBex.Collections.KObservableDictionary<string, string> moreInfos, DataRow row)
        {
            moreInfos.Add(CurrentController.LanguageDict.GetText("txt.Authentication.Employees.History.Detail.User"), string.Join(" ", GetValueFromDataRow<string>(row, "Nazwisko"), GetValueFromDataRow<string>(row, "Imie")));
        }

        void FillPatientFromDataRow(DalbeBex.Collections.KObservableDictionary<string, string> moreInfos, DataRow row)
        {
            moreInfos.Add(CurrentController.LanguageDict.GetText("txt.Authentication.Employees.History.Detail.Patient"), string.Join(" ", GetValueFromDataRow<string>(row, "Nazwisko"), GetValueFromDataRow<string>(row, "Imie")));
            // A null data_urodzenia gives a null value; otherwise ToShortDateString formats it in
            // the current culture.
            moreInfos.Add(CurrentController.LanguageDict.GetText("txt.Authentication.Employees.History.Detail.DateBird"), GetValueFromDataRow<DateTime?>(row, "data_urodzenia")?.ToShortDateString());
            moreInfos.Add(CurrentController.LanguageDict.GetText("txt.Authentication.Employees.History.Detail.PESEL"), GetValueFromDataRow<string>(row, "pesel"));
        }

        void FillDocumentFromDataRow(DalbeBex.Collections.KObservableDictionary<string, string> moreInfos, DataRow row)
        {
            moreInfos.Add(CurrentController.LanguageDict.GetText("txt.Authentication.Employees.History.Detail.Wrote"), GetValueFromDataRow<string>(row, "wrote"));
            moreInfos.Add(CurrentController.LanguageDict.GetText("txt.Authentication.Employees.History.Detail.DocumentKind"), DocumentType.GetDocumentType(GetValueFromDataRow<string>(row, "document_type")).Name);
            moreInfos.Add(CurrentController.LanguageDict.GetText("txt.Authentication.Employees.History.Detail.DocumentNumber"), GetValueFromDataRow<string>(row, "document_id"));
        }

        /// <summary>
        /// Returns default(T) when the column is absent or DBNull. Otherwise it unboxes directly,
        /// so T must match the stored type: an int column read as long? throws
        /// InvalidCastException.
        /// </summary>
        T? GetValueFromDataRow<T>(DataRow row, string columnName, System.Windows.Data.IValueConverter? converter = null)
        {
            if (row.Table.Columns.Contains(columnName) && !(row[columnName] is DBNull))
            {
                return (T)row[columnName];
            }

            return default(T);
        }

        /// <summary>
        /// The table name goes into the SQL text as given and only the id is a parameter, so
        /// callers pass the fixed names from OnCurrentSelectDocumentChanged. No match yields an
        /// empty table.
        /// </summary>
        DataTable GetDataFromDbById(int id, string tableName)
        {
            var dt = new DataTable();
            using (var dbUse = CurrentController.DatabaseProvider.DatabaseUseFactory.Use())
            {
                var cmd = new SqlCommand($"SELECT * FROM {tableName} WHERE id = @id", dbUse.Connection);
                cmd.Parameters.AddWithValue("@id", id);
                // Load reads every row before the using block disposes the database use.
                dt.Load(cmd.ExecuteReader());
            }

            return dt;
        }

        /// <summary>
        /// Returns null when no Activity row has this id or when its History is null.
        /// </summary>
        ActivityHistory? GetActivityHistory(int id)
        {
            var dataTable = new DataSets.ActivityDataTable();

            using (var dbUse = CurrentController.DatabaseProvider.DatabaseUseFactory.Use())
            {
                var adapter = new DataSetsTableAdapters.ActivityTableAdapter() { Connection = dbUse.Connection };
                adapter.FillById(dataTable, id);
            }

            if (dataTable.Count > 0)
            {
                var row = (DataSets.ActivityRow)dataTable.Rows[0];
                if (!row.IsHistoryNull())
                {
                    return GetHistoryFromDataFromHistory(row.History);
                }
            }
            return null;
        }

        /// <summary>
        /// History bytes are deflate-compressed UTF-8 JSON. A DataRegister object without "__type"
        /// is tagged ActivityDataRegisterFieldSnapshot so the deserializer builds that type, which
        /// FillInfo then reads as XML; e.g. {"DataRegister":{...}} gains
        /// "__type":"ActivityDataRegisterFieldSnapshot". A null, missing or already typed
        /// DataRegister leaves the bytes as decompressed.
        /// </summary>
        ActivityHistory? GetHistoryFromDataFromHistory(byte[]? data)
        {
            if (data != null)
            {
                var before = data.DecompressDeflate();

                var job = JObject.Parse(Encoding.UTF8.GetString(before));

                if (job["DataRegister"] is JObject changesJToken && changesJToken["__type"] == null)
                {
                    changesJToken["__type"] = "ActivityDataRegisterFieldSnapshot";

                    // The JSON is re-encoded only when it was changed.
                    before = Encoding.UTF8.GetBytes(job.ToString());
                }

                return MultiDataContractSerializer.Deserialize<ActivityHistory>(before, MultiDataContractSerializerType.Json);
            }
            return null;
        }

        protected override string GetDefaultSortColumnName()
        {
            return "Date";
        }

        /// <summary>One document's entries (a study's, by its id), with the parameter @idDocument.</summary>
        internal const string DocumentCondition = "akt.IdDocument = @idDocument AND akt.ActivityType / 100 = 3";

        /// <summary>
        /// Without the read permission, the list is emptied and false is returned, so no query is
        /// built. Otherwise conditions are joined with AND after GetSelect's text. E.g. Employee
        /// view, kind 305, any user: "... WHERE akt.ActivityType = 305". The cast needs the Filter
        /// set by Initialize.
        /// </summary>
        protected override bool PrepareSqlCommand()
        {
            if (!Principal.AllowedTo(Functionalities.Bookmarks_Events_ViewInRead))
            {
                documents.Clear();
                return false;
            }

            var parameters = new Dictionary<string, object>();
            var filter = (ActivityBookmarkFilterModelView)Filter;

            string select = GetSelect();

            List<string> where = new List<string>();

            // A negative value, such as the default -1, adds no condition.
            if (filter.KindOfActivity >= 0)
            {
                where.Add($"akt.ActivityType = {filter.KindOfActivity}");
            }
            if (filter.User >= 0)
            {
                where.Add($"akt.IdUser = {filter.User}");
            }

            // One document's entries: its id, and the studies' activities (the group GetSelect's
            // Employee view joins to badania).
            if (_listViewType == ActivityListViewType.Document)
            {
                where.Add(DocumentCondition);
                parameters.Add("idDocument", _id);
            }

            if (where.Count > 0)
            {
                select += " WHERE " + string.Join(" AND ", where);
            }

            // The command carries only its text; the values travel separately in SqlParameter.
            SqlCommand = new SqlCommand(select);
            SqlParameter = parameters;
            return true;
        }

        /// <summary>
        /// The Employee and Document views have a query (the Document view's condition is added by
        /// PrepareSqlCommand); Patient throws here.
        /// </summary>
        private string GetSelect()
        {
            // ROW_NUMBER is computed over the rows left after WHERE, so lp numbers the filtered
            // rows in Id order: Ids 7, 12 and 40 give 1, 2 and 3. It is bigint, which CreateRow
            // reads as long.
            string select = "SELECT ROW_NUMBER() OVER (ORDER BY akt.Id) AS lp, akt.*, akt.Id as Number,akt.FirstName + ' ' + akt.SurName as Description FROM Activity akt ";

            switch (_listViewType)
            {
                case ActivityListViewType.Employee:
                    // Integer division picks the activity range: ActivityType 305 gives 3 and
                    // joins badania, while 120 gives 1 and joins uzytkownicy. Both are LEFT JOINs,
                    // so unmatched activities stay, and only akt columns are selected.
                    select += " LEFT JOIN badania bad on bad.Id = akt.IdDocument AND akt.ActivityType / 100 = 3 ";
                    select += " LEFT JOIN uzytkownicy uz on uz.id = akt.IdDocument AND akt.ActivityType / 100 = 1 ";
                    break;
                case ActivityListViewType.Document:
                    break;

                default:
                    throw new Exception($"Brak zdefiniowanego typu: {_listViewType}");
            }

            return select;
        }

        /// <summary>
        /// Id, Lp, ActivityType, Date and the name columns are cast directly and need non-null
        /// values of those types. IdDocument goes through GetValueFromDataRow, so a NULL stays
        /// null; it is read as long? before narrowing to int?.
        /// </summary>
        protected override ActivityBookmarkElement CreateRow(DataRow row)
        {
            return new ActivityBookmarkElement(
                (int)row["Id"],
                (int?)GetValueFromDataRow<long?>(row, "IdDocument"),
                (long)row["Lp"],
                (int)row["ActivityType"],
                (DateTime)row["Date"],
                string.Join(" ", (string)row["FirstName"], (string)row["SurName"])
                )
            {
                DefaultAction = new DalbeBex.MVVM.RelayCommand(OpenDocumentInEditMode)
            };
        }

        public override void DeleteDocument()
        {
            throw new NotImplementedException();
        }

        public override void OpenDocumentInEditMode()
        {
            throw new NotImplementedException();
        }

        public override void OpenDocumentInPreviewMode()
        {
            throw new NotImplementedException();
        }

        protected override void FillButtonActions()
        {
        }
    }
}
