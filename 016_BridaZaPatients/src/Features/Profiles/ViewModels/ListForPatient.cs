/*
 * Lists a patient's studies, the patient's groups and the notes-type documents linked to the
 * patient as one sortable grid in a dockable window, on top of a generic document-list base class.
 * The constructor sets up the filter, the pin list and the optional column set. PrepareSqlCommand
 * turns the filter, the controller type and the current principal into a three-part UNION query
 * plus a parameter dictionary, and CreateRow maps each returned row to a StudyElementModelView.
 * RefreshData rebuilds the members button, calls the base refresh and, for a patient controller,
 * loads the patient header. Deleting and opening act on CurrentSelectDocument and show their
 * dialogs through Controller.Response.
 */
using DalbeBex.Common;
using DalbeBex.Common.Extensions;
using DalbeBex.Content.DockWindows;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Controls.Primitives.GridViews;
using DalbeBex.Resources.Lang.TextDict;
using BridaZa.Database.Schemas.Entities.Patients;
using BridaZa.Database.Schemas.Repositories;
using BridaZa.Database.Schemas.Transfers.Documents;
using BridaZa.Database.Schemas.Transfers.GroupsAndTeams;
using BridaZa.Database.Schemas.Transfers.Patients;
using BridaZa.Documents.Features.ListOfDocuments.Interfaces;
using BridaZa.Documents.Features.ListOfDocuments.ViewModels;
using BridaZa.Documents.Features.Trees.Metadatas;
using BridaZa.Documents.ViewModels;
using BridaZa.Documents.ViewModels.Components;
using BridaZa.Documents.ViewModels.Converters;
using BridaZa.Documents.ViewModels.ListOfDocuments;
using BridaZa.Patients.Controllers;
using BridaZa.Patients.Resource.Language;
using BridaZa.Stuff;
using BridaZa.Stuff.Features.Lists.Interfaces;
using BridaZa.Stuff.Features.Lists.ViewModels;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Providers.Users;
using BridaZa.Stuff.Services;
using BridaZa.Stuff.Services.Activity;
using BridaZa.Stuff.Services.Documents;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading;
using System.Windows;

namespace BridaZa.Patients.Features.Profiles.ViewModels
{
    /// <summary>
    /// Model wyświetlający dokumenty pacjenta.
    /// </summary>
    public class ListForPatient : ListDocumentsViewModel<PrimaryElementStudyModelView>, IBookmark, IListViewStudyModel<PrimaryElementStudyModelView>, IListViewModel
    {
        #region Fields

        /// <summary>
        /// Element przy którym wyświetlany jest nagłówek nagłówek.
        /// </summary>
        private object header;

        /// <summary>
        /// Aktywna zakladka.
        /// </summary>
        private bool isActive;

        /// <summary>
        /// Opis zakłądki.
        /// </summary>
        private string description;

        /// <summary>
        /// Pokazuj inne filtry dla pacjenta.
        /// </summary>
        protected readonly bool showOtherFilters;

        /// <summary>
        /// Informacja czy użytkownik może wyświetlać nieaktywne badania.
        /// </summary>
        public static bool CanShowInactive
        {
            // Throws InvalidCastException when the thread principal is not an IBridaZaPrincipal.
            // The discarded cast on the next line also throws when its identity is not an
            // IUserIdentity.
            get
            {
                var ki = (IBridaZaPrincipal)Thread.CurrentPrincipal;
                _ = (IUserIdentity)ki.Identity;
                // Nothing is cached: the principal is read again and the permission checked again
                // on every get.
                return ki.AllowedTo(Functionalities.ListShowingInactiveStudies);
            }
        }

        /// <summary>
        /// Kolumny dla listy.
        /// </summary>
        private IEnumerable<GridViewColumnData> _columns;

        /// <summary>
        /// Pole przechowujące ilość możliwych wyników do wyświetlenia.
        /// </summary>
        private int countPossibleToShowResult;

        /// <summary>
        /// Ilość możliwych wyników do wyświetlenia.
        /// </summary>
        public int CountPossibleToShowResult
        {
            get
            {
                return countPossibleToShowResult;
            }
            private set
            {
                // The setter is private, so only this class can change the count. Going through
                // SetProperty lets bound views see the new value.
                SetProperty(ref countPossibleToShowResult, value);
            }
        }

        /// <summary>
        /// Wartości filtra szczegółowego.
        /// </summary>
        public bool ShowOtherFilterFields => showOtherFilters;

        /// <summary>
        /// The text box as the filter shows it (hidden in a patient's window).
        /// </summary>
        public Visibility ShowTextFilterField => DocumentFilter.ShowTextFilterField;

        /// <summary>
        /// Domyślne kolumny.
        /// </summary>
        public static IEnumerable<GridViewColumnData> DefaultColumns
        {
            get
            {
                // A new list is built on every get, so a caller that edits the returned columns
                // does not change what later callers receive. Star widths are relative weights.
                // The ordinal number has 1 against 3 for each of the five other star columns, so
                // it gets 1/16 of the star space. That space is what is left after the pixel
                // columns take 40 + 120 + 120 = 280.
                var list = new List<GridViewColumnData>()
                {
                    new GridViewColumnData()
                    {
                        // Header is a key, not display text. It feeds the language lookup below,
                        // the Description/Ordinal_study_number checks of the text filter and the
                        // IsPin test in PatientColumns. Only Status and Priority also set
                        // ColumnName.
                        Header = "Ordinal_study_number",
                        GridUnitType = GridUnitType.Star,
                        Width = 1,
                        CanSort = true,
                        CanResize = true,
                        SortConverter = new DocumentIdComparer()
                    },
                    new GridViewColumnData()
                    {
                        Header = "IsPin",
                        Icon = "IconPin",
                        GridUnitType = GridUnitType.Pixel,
                        Width = 40,
                        CanSort = true,
                        CanResize = true
                    },
                    new GridViewColumnData()
                    {
                        Header = "Description",
                        GridUnitType = GridUnitType.Star,
                        Width = 3,
                        CanSort = true,
                        CanResize = true
                    },
                    new GridViewColumnData()
                    {
                        Header = "Type",
                        GridUnitType = GridUnitType.Star,
                        Width = 3,
                        CanSort = true,
                        CanResize = true
                    },
                    new GridViewColumnData()
                    {
                        Header = "Status",
                        ColumnName = "doc_status",
                        GridUnitType = GridUnitType.Star,
                        Width = 3,
                        CanSort = true,
                        CanResize = true
                    },
                    new GridViewColumnData()
                    {
                        Header = "Priority",
                        ColumnName = "priority",
                        GridUnitType = GridUnitType.Star,
                        Width = 3,
                        CanSort = true,
                        CanResize = true
                    },
                    new GridViewColumnData()
                    {
                        Header = "Date",
                        GridUnitType = GridUnitType.Star,
                        Width = 3,
                        CanSort = true,
                        CanResize = true
                    },
                    new GridViewColumnData()
                    {
                        Header = "IsProtected",
                        GridUnitType = GridUnitType.Pixel,
                        Width = 120,
                        CanSort = false,
                        CanResize = false
                    },
                    new GridViewColumnData()
                    {
                        Header = "ButtonsAction",
                        GridUnitType = GridUnitType.Pixel,
                        Width = 120,
                        CanSort = false,
                        CanResize = false
                    },
                };

                foreach (var item in list)
                {
                    // Display text comes from the language dictionary under LANGUAGE_PREFIX. A
                    // null Header passes null as the key.
                    item.HeaderText = LanguageDict.GetTextPath(PrefixResources.LANGUAGE_PREFIX, item.Header?.ToString());
                }

                return list;
            }
        }

        /// <summary>
        /// Kolumny dla pacjenta.
        /// </summary>
        public static IEnumerable<GridViewColumnData> PatientColumns
        {
            get
            {
                // Same nine columns, widths and flags as DefaultColumns. Only the header texts
                // differ, as the loop below sets them.
                var list = new List<GridViewColumnData>()
                {
                    new GridViewColumnData()
                    {
                        Header = "Ordinal_study_number",
                        GridUnitType = GridUnitType.Star,
                        Width = 1,
                        CanSort = true,
                        CanResize = true,
                        SortConverter = new DocumentIdComparer()
                    },
                    new GridViewColumnData()
                    {
                        Header = "IsPin",
                        Icon = "IconPin",
                        GridUnitType = GridUnitType.Pixel,
                        Width = 40,
                        CanSort = true,
                        CanResize = true
                    },
                    new GridViewColumnData()
                    {
                        Header = "Description",
                        GridUnitType = GridUnitType.Star,
                        Width = 3,
                        CanSort = true,
                        CanResize = true
                    },
                    new GridViewColumnData()
                    {
                        Header = "Type",
                        GridUnitType = GridUnitType.Star,
                        Width = 3,
                        CanSort = true,
                        CanResize = true
                    },
                    new GridViewColumnData()
                    {
                        Header = "Status",
                        ColumnName = "doc_status",
                        GridUnitType = GridUnitType.Star,
                        Width = 3,
                        CanSort = true,
                        CanResize = true
                    },
                    new GridViewColumnData()
                    {
                        Header = "Priority",
                        ColumnName = "priority",
                        GridUnitType = GridUnitType.Star,
                        Width = 3,
                        CanSort = true,
                        CanResize = true
                    },
                    new GridViewColumnData()
                    {
                        Header = "Date",
                        GridUnitType = GridUnitType.Star,
                        Width = 3,
                        CanSort = true,
                        CanResize = true
                    },
                    new GridViewColumnData()
                    {
                        Header = "IsProtected",
                        GridUnitType = GridUnitType.Pixel,
                        Width = 120,
                        CanSort = false,
                        CanResize = false
                    },
                    new GridViewColumnData()
                    {
                        Header = "ButtonsAction",
                        GridUnitType = GridUnitType.Pixel,
                        Width = 120,
                        CanSort = false,
                        CanResize = false
                    },
                };

                foreach (var item in list)
                {
                    // The static object.Equals falls through to string equality here, because
                    // Header holds a string. The pin column gets no text and is left with its
                    // icon.
                    if (Equals(item.Header, "IsPin"))
                    {
                        item.HeaderText = null;
                    }
                    else
                    {
                        // Patient columns take their texts from LANGUAGE_PREFIX_LIST instead of
                        // LANGUAGE_PREFIX.
                        item.HeaderText = LanguageDict.GetTextPath(PrefixResources.LANGUAGE_PREFIX_LIST, item.Header?.ToString());
                    }
                }

                return list;
            }
        }

        /// <summary>
        /// Typy obsługiwane przez klase do korzystania z `>>`.
        /// </summary>
        protected override IEnumerable<Type> SupportTypeOfFinder
        {
            get
            {
                // This one type is passed to the MemberRelationButton built in RefreshData.
                yield return typeof(ObjectFinderPatientGroup);
            }
        }

        #endregion Properties

        #region Fields

        /// <summary>
        /// Pole przechowujące opis zakładki.
        /// </summary>
        public string Description
        {
            get
            {
                return description;
            }

            set
            {
                SetProperty(ref description, value);
            }
        }

        /// <summary>
        /// Pole przchowujące informacje o tym czy dana zakładka jest aktuale.
        /// </summary>
        public bool BookmarkIsActive
        {
            get
            {
                return isActive;
            }

            set
            {
                SetProperty(ref isActive, value);
            }
        }

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Inicjalizuje instancje klasu <see cref="ListForPatient"/> class.
        /// </summary>
        /// <param name="controller">
        ///     kotroler.
        /// </param>
        /// <param name="databaseProvider">
        ///     Dostawca połączeń z bazą danych.
        /// </param>
        /// <param name="session">
        ///     Serwis służący do obsługi sesji.
        /// </param>
        public ListForPatient(IBridaZaWindow bridaZaWindow, IDockWindowControllerWithListOfDocument controller, IDatabaseProvider databaseProvider, ISessionService session, IBridaZaPrincipal IBridaZaPrincipal, bool showOtherFilters = true, IEnumerable<GridViewColumnData> columns = null)
                : base(bridaZaWindow, session, controller)
        {
            // This value does not last: the last statement of the constructor assigns the
            // showOtherFilters argument.
            this.showOtherFilters = true;
            // A new tab starts as the active bookmark.
            isActive = true;
            description = "Umożliwia dostęp do wszystkich dokumentów pracownika";
            Title = LanguageDict.GetText("txt.BridaZa.Documents.Title");
            ListPin = new ListPin(databaseProvider);

            // May stay null. GetColumnsData then falls back to DefaultColumns, while
            // PrepareSqlCommand refuses to build a query.
            _columns = columns;

            // The filter's settings come from the identity of the principal passed in. The cast
            // throws InvalidCastException when that identity is not an IUserIdentity.
            Filter = new ListOfDocumentFilterViewModel("Patient", ((IUserIdentity)IBridaZaPrincipal.Identity).Settings, databaseProvider)
            {
                TextFilterHint = LanguageDict.GetText("txt.BridaZa.Documents.List.Filter.HintText.Study"),
            };
            // A patient-bound controller hides the text box. Visibility.Hidden keeps its layout
            // space, unlike Collapsed.
            if (controller is IListDocumentPatientInfo)
            {
                if (Filter is ListOfDocumentFilterViewModel filterViewModel)
                {
                    filterViewModel.ShowTextFilterField = Visibility.Hidden;
                }
            }

            this.showOtherFilters = showOtherFilters;
        }

        /// <summary>
        /// Pobieranie kolumn listy.
        /// </summary>
        /// <returns>
        /// Kolumny przekazane w konstruktorze lub domyślne.
        /// </returns>
        protected override IEnumerable<GridViewColumnData> GetColumnsData()
        {
            // Columns given to the constructor win, even an empty sequence. Only null selects the
            // defaults.
            return _columns ?? DefaultColumns;
        }

        /// <summary>
        /// Dodaje element na początek listy dokumentów.
        /// </summary>
        /// <param name="element">
        /// Element dodawany do dokumentu.
        /// </param>
        public override void AddElementToList(IObjectFinderElement element)
        {
            var dtc = new DocumentTypesConverters();
            // The key is the element's runtime class name, run through SubStringSTAAD with the
            // length of "ObjectFinder" and then through ToSnakeCaseFromPascalCase.
            var type = element.GetType().Name.SubStringSTAAD("ObjectFinder".Length).ToSnakeCaseFromPascalCase();
            // "ObjectFinderPatient" goes through the same two helpers. An element whose class name
            // transforms to the same key is therefore mapped to "pacjenci".
            if (type == ("ObjectFinderPatient").SubStringSTAAD("ObjectFinder".Length).ToSnakeCaseFromPascalCase())
            {
                type = "pacjenci";
            }

            // The converter result is kept only if it is a string. Anything else becomes null.
            var str = dtc.Convert(type, typeof(string), null, null) as string;
            if (str == null)
            {
                // Appending to a null string treats it as empty. An element named "X" thus yields
                // " (X)", and a non-null converter text is kept without the name.
                str += $" ({element.Name})";
            }

            var doc = type.ToPascalCaseFromSnakeCase();
            // Only this branch replaces the row's Description with the converter text. The other
            // keeps whatever the StudyElementModelView constructor sets.
            if (doc == "badania")
            {
                StudyElementModelView studyElement = new StudyElementModelView(this, element, Controller.LanguageDict)
                {
                    Description = str
                };

                // Both branches insert at index 0, so each added element appears at the top of the
                // list.
                Documents.Insert(0, studyElement);
            }
            else
            {
                StudyElementModelView studyElement = new StudyElementModelView(this, element, Controller.LanguageDict);
                Documents.Insert(0, studyElement);
            }
        }

        /// <summary>
        /// Tworzy obiekt finder'a dla Pacjenta.
        /// </summary>
        /// <returns>
        /// Obiekt klasy <see cref="ObjectFinderPatient"/> class.
        /// </returns>
        protected override IObjectFinderElement GetObjectFinderPrimary()
        {
            // Only the patient id is filled in. A controller without patient info gets null
            // instead of a finder.
            if (Controller is IListDocumentPatientInfo info)
            {
                PatientData data = new PatientData();
                data.Id = info.IdData;
                return new ObjectFinderPatient(data);
            }

            return null;
        }

        /// <summary>
        /// Dodanie do parametru wyszukiwania.
        /// </summary>
        /// <param name="query">
        /// Query którego nalezy rozszerzyc.
        /// </param>
        /// <param name="param">
        /// Parametr
        /// </param>
        private static void AddAndToQuery(ref string query, string param)
        {
            // " AND " is added only after existing text. For example, "" plus "a=1" gives "
            // (a=1)\n", and then "b=2" gives " (a=1)\n AND  (b=2)\n". PrepareSqlCommand's query
            // always ends with "WHERE (1=1)", so each call there adds one AND term.
            if (!string.IsNullOrEmpty(query))
            {
                query += " AND ";
            }

            query += " (" + param + ")\n";
        }

        /// <summary>
        /// Dodanie do parametru wyszukiwania.
        /// </summary>
        /// <param name="query">
        /// Query którego nalezy rozszerzyc.
        /// </param>
        /// <param name="param">
        /// Parametr
        /// </param>
        private static void AddOrToQuery(ref string query, string param)
        {
            // Works like AddAndToQuery but joins with OR.
            if (!string.IsNullOrEmpty(query))
            {
                query += " OR ";
            }

            query += " (" + param + ")\n";
        }

        /// <summary>
        /// Pobieranie nazwy kolumny po ktorej będą sortowane wyszukana badania w zapytaniu.
        /// </summary>
        /// <returns>
        /// Nazwa kolumny.
        /// </returns>
        protected override string GetDefaultSortColumnName()
        {
            // Named for the study date column of the studies table.
            return "Data_badania";
        }

        /// <summary>
        /// Tworzenie zapytania do bazy danych.
        /// </summary>
        /// <returns>
        /// Informacja czy udało się zaprepowac zapytanie.
        /// </returns>
        protected override bool PrepareSqlCommand()
        {
            // Without explicit columns, no command is built: SqlCommand and SqlParameter keep
            // their earlier values and false is returned.
            if (_columns == null)
            {
                return false;
            }

            // Throws InvalidCastException if Filter is no longer a ListOfDocumentFilterViewModel.
            var filter = (ListOfDocumentFilterViewModel)Filter;
            // Only sortable columns go into the outer select list, in column order. Their
            // ColumnName values must match the union's aliases: description, doc_status,
            // ordinal_study_number, IsPin, date and priority.
            var resultSelect = string.Join(", ", _columns.Where((x) => x.CanSort).Select((x) => x.ColumnName));
            var parameters = new Dictionary<string, object>();

            // Study part. status is 1 for visible and 0 for hidden rows. With @hidden false only
            // hidden = 0 passes, and with true both 0 and 1 pass. IsPin is 1 when the current user
            // has a pin row for the study, otherwise NULL. Style 104 formats dates as dd.mm.yyyy.
            // priority is a fixed 4, and a NULL @idPatient lifts the patient restriction.
            string studySql = @"SELECT 'badania' as type, badania.id as id,  (1-badania.hidden) as status, id_userProtected,  badania.Typ_badania as description, badania.status as doc_status, badania.ordinal_study_number, IsPin, Convert(nvarchar(max), data_badania, 104) as date,  4 as priority
                                FROM badania JOIN pacjenci ON badania.id_pacjenta = pacjenci.id
                                LEFT JOIN(SELECT COUNT(karta_main.id) as countWywiad, karta_main.id_badania FROM karta_main where karta_main.typ_karty = 'KP-W' GROUP BY karta_main.id_badania) t2 ON t2.id_badania = badania.id
                                LEFT JOIN(SELECT CAST(1 AS BIT) as IsPin, * FROM pins) t3 ON t3.id_document = badania.id AND t3.table_name = 'badania' AND t3.id_user = @id_user
                                WHERE (badania.hidden = 0 OR badania.hidden = @hidden) AND (id_pacjenta = @idPatient OR @idPatient IS NULL) 
                                    AND (@dateSchoolMin is null OR @dateSchoolMin <= badania.data_badania)
                                    AND (@dateSchoolMax is null OR @dateSchoolMax > badania.data_badania)
                                    AND (@documentType is null OR @documentType = badania.Typ_badania) ";

            // Patient-group part. There is no date filter here. A missing end shows as '*', so an
            // open group reads "dd.mm.yyyy - *". A NULL @idPatient matches no group in SQL. When
            // @documentType is set, groups without a linked document drop out, because
            // doc.document_type is then NULL.
            string objectFinderSql = @" UNION SELECT 'patient_group' as type, 
                                        pg.id as id, 
                                        pg.status as status,
                                        cast(null as int) as id_userProtected,
                                        db.name as description,
                                        null as doc_status,
                                        pg.document_id as Ordinal_study_number,
                                        null as IsPin,                                        
                                        COALESCE(convert(nvarchar(MAX), [pg].[date_from], 104),'*') 
                                                + ' - ' + COALESCE(convert(nvarchar(MAX), [pg].[date_to], 104),'*') as date,                                        
                                        pg.priority as priority
	                            FROM patient_group pg
                                INNER JOIN dict_branch db ON db.id = pg.ref_dict_branch
		                        INNER JOIN patient_group_to_patient pgtp ON pgtp.ref_group = pg.id
                                LEFT JOIN document_to_patient_group dtpg ON dtpg.ref_group = pg.id
                                LEFT JOIN document doc ON dtpg.ref_document = doc.id
                                WHERE (pgtp.ref_patient = @idPatient) AND (pg.status > 0 OR @hidden = 1)
                                    AND (@documentType is null OR @documentType = doc.document_type)";

            // Document part, only for links with relation_type 3. status is (1-hidden)*status, so
            // a hidden document always reports 0. The lower date bound is strict here, while the
            // study part accepts a study date equal to the minimum.
            string rtfSql = @" UNION SELECT 'document' as type,
                                        d.id as id,
                                        ((1-d.hidden)*d.status) as status,
                                        d.id_user_protected as id_userProtected,
                                        dn.description as description,
                                        null as doc_status,
                                        d.document_id as Ordinal_study_number,
                                        IsPin,
                                        Convert(nvarchar(max), d.date_create, 104) as date, 
                                        d.priority as priority
	                            FROM document d
                                INNER JOIN document_note dn ON dn.ref_document = d.id
                                INNER JOIN document_to_patient dp ON dp.ref_patient = @idPatient AND dp.ref_document = d.id AND dp.relation_type = 3
                                LEFT JOIN(SELECT CAST(1 AS BIT) as IsPin, * FROM pins) t3 ON t3.id_document = d.id AND t3.table_name = 'document' AND t3.id_user = @id_user
                                WHERE (d.hidden = 0 OR @hidden = 1) AND (@documentType is null OR @documentType = d.document_type)
                                    AND (@dateSchoolMin is null OR @dateSchoolMin < d.date_create)
                                    AND (@dateSchoolMax is null OR @dateSchoolMax > d.date_create)";

            // The three parts are wrapped in one outer query. DISTINCT collapses repeats, for
            // example one group row per linked document. "WHERE (1=1)" gives every later AND term
            // a left operand.
            string sql = $"SELECT distinct id, type, status, id_userProtected, {resultSelect} FROM ({studySql + objectFinderSql + rtfSql}) as test WHERE (1=1)";

            // Throws InvalidCastException when the thread principal is not an IBridaZaPrincipal.
            // Pins are matched against this user's id.
            var principal = (IBridaZaPrincipal)Thread.CurrentPrincipal;

            // Dodawanie bindowania.
            parameters.Add("id_user", principal.UserIdentity.Id);

            if (Controller is IListDocumentPatientInfo idp)
            {
                // A patient controller restricts all three parts to that patient.
                parameters.Add("idPatient", idp.IdData);
            }
            else
            {
                // Without a patient, studies are not restricted by patient, while the group and
                // document parts return nothing.
                parameters.Add("idPatient", null);
            }

            if (Controller is IListDocumentEmployeeInfo documentEmployee)
            {
                // The condition is added to the outer query's WHERE clause, so it filters the
                // combined rows, not any single part.
                AddAndToQuery(ref sql, "act_userId = @act_userId");
                parameters.Add("act_userId", documentEmployee.IdData);
            }

            // Dodanie filtrów
            parameters.Add("hidden", filter.ShowDeleted);

            // Dodanie statusu pism wyjściowych
            if (!string.IsNullOrEmpty(filter.StudySearchDocumentStatus))
            {
                // The status filter also works on the outer rows. Group and document rows carry a
                // NULL doc_status, so any status choice leaves only studies.
                AddAndToQuery(ref sql, "doc_status = @doc_status");
                parameters.Add("doc_status", filter.StudySearchDocumentStatus);
            }

            // Dodanie filtra o rodzaj rekordu
            if (!string.IsNullOrEmpty(filter.StudySearchDocumentType))
            {
                if (filter.StudySearchDocumentType == "KOKW")
                {
                    // "KOKW" is treated like an empty choice: the parameter is DBNull and no type
                    // restriction applies.
                    parameters.Add("documentType", DBNull.Value);
                }
                else
                {
                    parameters.Add("documentType", filter.StudySearchDocumentType);
                }
            }
            else
            {
                parameters.Add("documentType", DBNull.Value);
            }

            // Missing ends of the date range are sent as DBNull rather than null, so the
            // parameters still exist. The studies and documents parts of the union take the range
            // (a study from its first day on, as the main list's), the patient's groups do not.
            var range = filter.GetDateRange();
            parameters.Add("@dateSchoolMin", !range.Item1.HasValue ? DBNull.Value : range.Item1.Value);
            parameters.Add("@dateSchoolMax", !range.Item2.HasValue ? DBNull.Value : range.Item2.Value);

            // A filter of only whitespace adds no condition.
            if (!string.IsNullOrWhiteSpace(filter.TextFilter))
            {
                string compare = filter.UseLike ? "LIKE " : "=";
                var list = new List<string>();
                // Each text condition is added only when its column is present, so hiding
                // Description also stops searching in it.
                if (_columns.Any((x) => x.Header.ToString() == "Description"))
                {
                    list.Add("description {1} {0}");
                }

                if (_columns.Any((x) => x.Header.ToString() == "Ordinal_study_number"))
                {
                    list.Add("ordinal_study_number {1} {0}");
                }

                if (list.Count > 0)
                {
                    // Each space-separated word becomes its own AND term, so every word must match
                    // at least one of the listed columns. Runs of spaces create no empty words.
                    string[] splittedSearch = filter.TextFilter.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                    var strSql = string.Join(" OR ", list.Select((x) => x));
                    for (int i = 0; i < splittedSearch.Length; i++)
                    {
                        // For example, with both columns and LIKE, word 0 adds " (@filtr0 = '' OR
                        // description LIKE  @filtr0 OR ordinal_study_number LIKE  @filtr0)" inside
                        // AddAndToQuery's parentheses.
                        AddAndToQuery(ref sql, string.Format(" ({0} = '' OR " + strSql + ")", "@filtr" + i.ToString(), compare));

                        if (filter.UseLike)
                        {
                            // The % wrapping makes LIKE a substring match, so "abc" becomes
                            // "%abc%".
                            parameters.Add($"filtr{i}", "%" + splittedSearch[i] + "%");
                        }
                        else
                        {
                            parameters.Add($"filtr{i}", splittedSearch[i]);
                        }
                    }
                }

                if (!filter.UseLike)
                {
                    // The replacement runs over the whole command text and is case-sensitive, not
                    // just over the clauses built above.
                    sql = sql.Replace("LIKE", "=");
                }
            }

            // The command holds only the text, with no connection. Values travel separately in the
            // SqlParameter dictionary, keyed to match the @ names.
            SqlCommand = new SqlCommand(sql);
            SqlParameter = parameters;

            return true;
        }

        /// <summary>
        /// Tworzenie wiersza z danych wiersza z bazy danych.
        /// </summary>
        /// <param name="row">
        /// Informacje o wierszu.
        /// </param>
        /// <returns>
        /// Wiersz zawierający wszystkie informacje dotyczące dokumentu.
        /// </returns>
        protected override StudyElementModelView CreateRow(System.Data.DataRow row)
        {
            // Each DataRow from the query becomes one list element.
            return new StudyElementModelView(this, row);
        }

        /// <summary>
        /// Inicializacja zmiennej.
        /// </summary>
        public override void Initialize()
        {
            // The base initialization runs before the filter's own Initialize.
            base.Initialize();
            ((ListOfDocumentFilterViewModel)Filter).Initialize();

            // Maps this view model type to ListOfDocumentsView, so the controller's template
            // selector can render it.
            Controller.DataTemplateSelector.AddDataTemplate(typeof(ListForPatient), typeof(BridaZa.Documents.Views.ListOfDocument.ListOfDocumentsView));

            // Logged on every call to Initialize.
            sessionService.Activity.LogActivity(EnumActivity.ShowStudyListPatient);
        }

        #endregion Methods

        #region Button

        /// <summary>
        /// Sprawdzanie czy dokument nie jest zabezpieczony przez innego użytkownika.
        /// </summary>
        /// <param name="idUserProtected">
        /// Id użytkownika, który ma dostęp do tego dokumentu.
        /// </param>
        /// <returns>
        /// Informacja czy akcja moze byc kontynuwana.
        /// </returns>
        private bool CheckDocumentIsDeleted(int idUserProtected)
        {
            bool ok = true;
            // Ids of 0 or below mean unprotected. For example, with a protection id of 7 and a
            // current user of 5, the message is shown, the selected document is unblocked and
            // false is returned. With 5 against 5, the action goes on.
            if (idUserProtected > 0 && idUserProtected != this.Identity.Id)
            {
                string protectUser = this.Principal.GetUsernameById(idUserProtected);
                MessageBoxVM mbmVM = new MessageBoxVM(LanguageDict.GetText("txtOpenStudyIsProtected", protectUser), LanguageDict.GetTextPath(PrefixResources.LANGUAGE_PREFIX, "Title"), MessageBoxButton.OK);
                mbmVM.ButtonAction += MbmvAcceptOK;
                Controller.Response(DockWindow.RequestForListOfDocument.ShowInnerWindow, mbmVM);
                ok = false;
                // The selected document is unblocked here because the action will not continue.
                this.sessionService.UnBlockStudy(this.CurrentSelectDocument.Id, this.CurrentSelectDocument.Type);
            }

            return ok;
        }

        /// <summary>
        /// Usuwanie wybranych badań.
        /// </summary>
        public override void DeleteDocument()
        {
            if (CurrentSelectDocument is StudyElementModelView)
            {
                // CheckDocumentIsDeleted is passed as the protection check. A null status stops
                // the deletion with no dialog.
                var status = CheckBlockAndAskQuestion(CheckDocumentIsDeleted, true);
                if (status != null)
                {
                    MessageBoxVM vm;
                    // Groups, matched case-insensitively, get a plain yes/no box. Every other type
                    // needs a typed reason before deletion.
                    if (string.Equals(this.CurrentSelectDocument.Type, "patient_group", StringComparison.OrdinalIgnoreCase))
                    {
                        vm = new MessageBoxVM(LanguageDict.GetText($"{PrefixResources.LANGUAGE_PREFIX}Delete.ConfirmDeleteForGroup", this.CurrentSelectDocument.Description), LanguageDict.GetTextPath(PrefixResources.LANGUAGE_PREFIX, "List.Title"), MessageBoxButton.YesNo);
                        vm.ButtonAction += this.Mbmv_ButtonActionDelete;
                    }
                    else
                    {
                        var mb = new MessageBoxWithTextFieldModelView(LanguageDict.GetText($"{PrefixResources.LANGUAGE_PREFIX}Delete.ConfirmDelete", this.CurrentSelectDocument.Description), LanguageDict.GetTextPath(PrefixResources.LANGUAGE_PREFIX, "List.Title"), MessageBoxButton.YesNo);
                        mb.ButtonAction += this.Mbmv_ButtonActionDelete;
                        mb.TextForDescription = LanguageDict.GetTextPath(PrefixResources.LANGUAGE_PREFIX, "Delete.ReasonForDelete");
                        mb.NeedFillDescription = true;
                        vm = mb;
                    }

                    // Both dialogs report to Mbmv_ButtonActionDelete and are shown as the inner
                    // window.
                    Controller.Response(DockWindow.RequestForListOfDocument.ShowInnerWindow, vm);
                }
            }
        }

        /// <summary>
        /// Otwiera nowy dokument w trybie podglądu.
        /// </summary>
        public override void OpenDocumentInPreviewMode()
        {
            // The cast throws when the selection is not a StudyElementModelView. The document kind
            // comes from its DocumentTypeSymbol.
            OpenDocumentFromSelectedItem(DocumentOpenMode.Preview, new PatientDocumentMetadata(BridaZa.Stuff.General.Documents.DocumentType.GetDocumentType(((StudyElementModelView)this.CurrentSelectDocument).DocumentTypeSymbol), this.CurrentSelectDocument.Id));
        }

        /// <summary>
        /// Otwiera nowy dokument w trybie edycji.
        /// </summary>
        public override void OpenDocumentInEditMode()
        {
            // Same metadata as the preview variant. Only the open mode differs.
            OpenDocumentFromSelectedItem(DocumentOpenMode.Edit, new PatientDocumentMetadata(BridaZa.Stuff.General.Documents.DocumentType.GetDocumentType(((StudyElementModelView)this.CurrentSelectDocument).DocumentTypeSymbol), this.CurrentSelectDocument.Id));
        }

        /// <summary>
        /// Wyświetlanie okienka z zawiadomieniem.
        /// </summary>
        /// <param name="text">
        /// Tekst wyświetlany.
        /// </param>
        /// <param name="title">
        /// Tytuł wyświetlany.
        /// </param>
        private void ShowMessageBoxWithOK(string text, string title)
        {
            // The OK button closes the box through MbmvAcceptOK.
            var mbmVM = new MessageBoxVM(text, title, MessageBoxButton.OK);
            mbmVM.ButtonAction += MbmvAcceptOK;
            Controller.Response(DockWindow.RequestForListOfDocument.ShowInnerWindow, mbmVM);
        }

        void IListViewStudyModel<PrimaryElementStudyModelView>.ProtectUnprotect(PrimaryElementStudyModelView elem)
        {
            // The explicit interface member forwards to the class's ProtectUnprotect, so callers
            // through IListViewStudyModel reach the same code.
            ProtectUnprotect(elem);
        }

        private void Mbmv_ButtonAction(object sender, System.Windows.MessageBoxResult e)
        {
            // Sends ShowInnerWindow with null content, the call pattern used here to clear the
            // inner window.
            Controller.Response(DockWindow.RequestForListOfDocument.ShowInnerWindow, null);
        }

        /// <summary>
        /// Akcja po kliknięciu w okienko z akceptacją.
        /// </summary>
        /// <param name="sender">
        /// Obiekt na którym użyto akcji.
        /// </param>
        /// <param name="e">
        /// Parametry do akcji.
        /// </param>
        private void MbmvAcceptOK(object sender, DalbeBex.Content.DockWindows.MessageBoxResultReturn e)
        {
            // Closes the box the same way Mbmv_ButtonAction does.
            Controller.Response(DockWindow.RequestForListOfDocument.ShowInnerWindow, null);
        }
        #endregion

        #region Buttons

        /// <summary>
        /// Pobiera datę o danym parametrze.
        /// </summary>
        /// <param name="name">
        /// Nazwa parametru.
        /// </param>
        /// <returns>
        /// Zapisana data lub null, gdy jej brak.
        /// </returns>
        private DateTime? GetDate(string name)
        {
            // Dates are stored as tick counts, and a negative value means no date. This pairs with
            // SetDate, which stores -1 for null.
            long result = base.Identity.Settings.GetValue<long>(name);
            if (result < 0)
            {
                return null;
            }

            // Ticks are rebuilt with DateTime(long), so the result has DateTimeKind.Unspecified
            // whatever kind was saved.
            return new DateTime(result);
        }

        /// <summary>
        /// Ustawia wartość aktywującą parametr.
        /// </summary>
        /// <param name="name">
        /// Nazwa parametru.
        /// </param>
        /// <param name="dateTime">
        /// Wartość.
        /// </param>
        private void SetDate(string name, DateTime? dateTime)
        {
            // For example, null is stored as -1 and read back by GetDate as null, while a date is
            // stored as its Ticks.
            long value = -1;
            if (dateTime != null)
            {
                value = dateTime.Value.Ticks;
            }

            base.Identity.Settings.SetValue(name, value, false);

            // Paging is reset to 1 before notifying and reloading, so the refreshed list starts
            // again.
            showNextResult = 1;

            RaisePropertyChanged(name);
            RefreshData();
        }

        /// <summary>
        /// Ustawia wartość aktywującą parametr.
        /// </summary>
        /// <typeparam name="T">
        /// Typ parametru.
        /// </typeparam>
        /// <param name="name">
        /// Nazwa parametru.
        /// </param>
        /// <param name="value">
        /// Parametr.
        /// </param>
        private void SetValue<T>(string name, T value)
        {
            // Follows the same sequence as SetDate: store without the extra flag, reset paging,
            // notify, reload.
            base.Identity.Settings.SetValue(name, value, false);

            showNextResult = 1;

            RaisePropertyChanged(name);
            RefreshData();
        }

        /// <summary>
        /// Odświeżanie danych na liście.
        /// </summary>
        public override void RefreshData()
        {
            // The members button is rebuilt on each refresh from the controller's current IdData,
            // before the base refresh.
            MembersButton = new MemberRelationButton(this, new ObjectFinderPatient { Id = Controller.IdData }, SupportTypeOfFinder);
            base.RefreshData();

            if (Controller is DWPatientController patient)
            {
                // Result blocks the calling thread until the repository call completes. A failed
                // task surfaces as an AggregateException.
                var result = patient.RequestServiceFactory.Prepare().GetRepository<PatientRepository>().GetPatientById(patient.IdData).Result;
                if (result != null)
                {
                    if (result.IsSuccessStatusCode)
                    {
                        var patientInfo = result.GetAnswerObject<PatientData>();
                        if (patientInfo != null)
                        {
                            Header = new PatientListViewHeader(patientInfo.Firstname, patientInfo.Lastname, patientInfo.DateOfBird, patientInfo.PESEL);
                            // The header is set only when the call succeeded and returned patient
                            // data.
                            return;
                        }
                    }
                }

                // A null response, an error status or an empty answer all clear the header.
                // Controllers that are not DWPatientController leave it unchanged.
                Header = null;
            }
        }

        #endregion
    }
}
