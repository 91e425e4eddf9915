/*
 * Builds the filtering part of the SQL for the list of documents and fills the matching parameters
 * of a SqlCommand as it goes. Where starts from the fixed query text and fills or empties its
 * #FROM# slot. It then appends one bracketed AND condition per active filter through AddToQuery,
 * adding each parameter that a condition names to the same command. The #QUERY# slot is left in
 * the returned text, and that text is only valid with the parameters added to that command in the
 * same call.
 */
using System;
using System.Data.SqlClient;
using BridaZa.Stuff.Defaults;
using BridaZa.Stuff.Features.Lists.Interfaces;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Services.Activity;

namespace BridaZa.Documents.ViewModels.ListOfDocuments
{
    /// <summary>
    /// The filters of the list of documents (the user's settings the list shows).
    /// </summary>
    public interface IListOfDocumentFilter
    {
        int SchoolYear { get; }
        /// <summary>
        /// Compared with EnumTimeIntervalStudyList members cast to int; a value matching none of
        /// the handled cases adds no date condition.
        /// </summary>
        int StudyListDateInterval { get; }
        string TextFilter { get; }
        bool StudySearchShowDeleted { get; }
        string StudySearchDocumentStatus { get; }
        /// <summary>
        /// The code "KOKW" is not a type value: it selects studies that own a KP-W card.
        /// </summary>
        string StudySearchDocumentType { get; }
        DateTime? StudySearchDateFrom { get; }
        DateTime? StudySearchDateTo { get; }
        /// <summary>
        /// True finds each word anywhere in a column; false turns the text conditions into exact
        /// equality.
        /// </summary>
        bool StudySearchUseLike { get; }
    }

    /// <summary>
    /// The query of the list of documents (ListOfDocumentViewModel) built from its filters: the
    /// window it is shown in (a patient's, a staff member's) and the user's filters become the
    /// conditions and parameters of the command.
    /// </summary>
    internal static class ListOfDocumentQuery
    {
        /// <summary>
        /// #FROM# takes an extra join or is emptied, and #QUERY# stays for the select part. The
        /// left join counts each study's KP-W cards as countWywiad, with t2 NULL for a study that
        /// has none. WHERE already holds one condition, so every later one can start with AND.
        /// </summary>
        internal const string sqlQuery =
            " #QUERY#  FROM   badania INNER JOIN " +
            "pacjenci ON badania.id_pacjenta = pacjenci.id #FROM# " +
            "  LEFT JOIN (SELECT COUNT(karta_main.id) as countWywiad, karta_main.id_badania FROM karta_main where karta_main.typ_karty = 'KP-W' GROUP BY karta_main.id_badania) t2 ON t2.id_badania = badania.id " +
            "WHERE  (badania.hidden = 0) ";

        /// <summary>
        /// Brackets the condition so an OR inside it does not bind with the surrounding ANDs: "a OR
        /// b" becomes " AND (a OR b)".
        /// </summary>
        private static void AddToQuery(ref string query, string param)
        {
            query += " AND (" + param + ")" + "\n";
        }

        /// <summary>
        /// Adds the filters' parameters to sqlCommand and returns the query from "#QUERY#" on, with
        /// its conditions.
        /// </summary>
        internal static string Where(SqlCommand sqlCommand, object controler, IListOfDocumentFilter filter, IConnectionProvider connectionProvider)
        {
            string query = sqlQuery;
            // This check is separate from the staff one, so a controller implementing both
            // interfaces gets both restrictions.
            if (controler is IListDocumentPatientInfo docPatientInfo)
            {
                AddToQuery(ref query, "pacjenci.id = @idPatient");
                sqlCommand.Parameters.AddWithValue("idPatient", docPatientInfo.IdData);
            }

            if (controler is IListDocumentStaffInfo docStaffInfo)
            {
                // Joins the user's activity rows, so only documents that the user created,
                // updated, viewed, printed, reviewed or accepted remain.
                query = query.Replace("#FROM#",
                    "INNER JOIN Activity a ON a.idUser = @idUser AND a.IdDocument = badania.id " +
                    $"AND (ActivityType={(int)EnumActivity.CreateDocumentByUser} OR ActivityType={(int)EnumActivity.UpdateDocumentByUser} " + 
                    $"     OR ActivityType={(int)EnumActivity.ViewDocument} OR ActivityType={(int)EnumActivity.PrintDocument}" + 
                    $"     OR ActivityType={(int)EnumActivity.ReviewDocument} OR ActivityType={(int)EnumActivity.AcceptDocument})");
                sqlCommand.Parameters.AddWithValue("idUser", docStaffInfo.IdStaff);
            }
            else
            {
                query = query.Replace("#FROM#", "");
            }
            
            // With StudySearchShowDeleted false, only patients with hidden = 0 pass; with true,
            // rows whose hidden equals true match as well.
            AddToQuery(ref query, "pacjenci.hidden = 0 OR pacjenci.hidden = @hidden");
            sqlCommand.Parameters.AddWithValue("hidden", (filter.StudySearchShowDeleted ? true : false));

            if (!string.IsNullOrEmpty(filter.StudySearchDocumentStatus))
            {
                AddToQuery(ref query, "badania.status = @status");
                sqlCommand.Parameters.AddWithValue("status", filter.StudySearchDocumentStatus);
            }

            if (!string.IsNullOrEmpty(filter.StudySearchDocumentType))
            {
                // KOKW matches by the presence of a KP-W card in karta_main rather than by
                // typ_badania, so no type parameter is added.
                if (filter.StudySearchDocumentType.Equals("KOKW"))
                {
                    AddToQuery(ref query, "badania.id in (SELECT id_Badania FROM karta_main WHERE typ_karty = 'KP-W')");
                }
                else
                {
                    AddToQuery(ref query, "badania.typ_badania = @documentType");
                    sqlCommand.Parameters.AddWithValue("documentType", filter.StudySearchDocumentType);
                }
            }

            switch (filter.StudyListDateInterval)
            {
                case (int)EnumTimeIntervalStudyList.None:
                    break;
                case (int)EnumTimeIntervalStudyList.CurYear:
                    if(filter.SchoolYear > 0)
                    {
                        AddToQuery(ref query, "badania.data_badania >= @dateSchoolMin");
                        AddToQuery(ref query, "badania.data_badania <= @dateSchoolMax");
                        // A school year runs from 1 September to 31 August. For example,
                        // filter.SchoolYear 2020 gives 2020-09-01 to 2021-08-31. Values of 0 or less mean
                        // "any", and no date bound is added.
                        sqlCommand.Parameters.AddWithValue("@dateSchoolMin", new DateTime(filter.SchoolYear, 9, 1).ToString("yyyy-MM-dd"));
                        sqlCommand.Parameters.AddWithValue("@dateSchoolMax", new DateTime(filter.SchoolYear + 1, 8, 31).ToString("yyyy-MM-dd"));
                    }          
                    break;

                case (int)EnumTimeIntervalStudyList.Week:
                    // Week and Day reuse the @dateSchoolMin name, and only one case runs. The
                    // bound is the provider's UTC time minus seven days (one for Day), and the
                    // format drops the time of day.
                    AddToQuery(ref query, "badania.data_badania >= @dateSchoolMin");
                    sqlCommand.Parameters.AddWithValue("@dateSchoolMin", connectionProvider.GetUTCDateTime().AddDays(-7).ToString("yyyy-MM-dd"));
                    break;
                case (int)EnumTimeIntervalStudyList.Day: // Day

                    AddToQuery(ref query, "badania.data_badania >= @dateSchoolMin");
                    sqlCommand.Parameters.AddWithValue("@dateSchoolMin", connectionProvider.GetUTCDateTime().AddDays(-1).ToString("yyyy-MM-dd"));
                    break;

                case (int)EnumTimeIntervalStudyList.RangeDate:     // Okres czasu
                    // Each side is added only when it has a value; with both null the range case
                    // adds nothing.
                    var dateFrom = filter.StudySearchDateFrom;
                    if (dateFrom.HasValue)
                    {
                        var dateLow = dateFrom.GetValueOrDefault();
                        AddToQuery(ref query, $"badania.data_badania >= @dateBadMin");
                        sqlCommand.Parameters.AddWithValue($"@dateBadMin", dateLow.ToString("yyyy-MM-dd"));
                    }
                    var dateTo = filter.StudySearchDateTo;
                    if (dateTo.HasValue)
                    {
                        var dateLow = dateTo.GetValueOrDefault();
                        AddToQuery(ref query, $"badania.data_badania <= @dateBadMax");
                        sqlCommand.Parameters.AddWithValue($"@dateBadMax", dateLow.ToString("yyyy-MM-dd"));
                    }
                    break;
            }

            if (!string.IsNullOrWhiteSpace(filter.TextFilter))
            {
                // Words are split on spaces with empty entries removed, so "ab  12" gives filter0
                // and filter1. Each word gets its own bracketed group, so every word must match
                // one of the columns.
                string[] searches = filter.TextFilter.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < searches.Length; i++)
                {
                    AddToQuery(ref query, $"badania.imie LIKE @filter{i} " +
                        $"OR badania.imie LIKE @filter{i} " +
                        $"OR badania.nazwisko LIKE @filter{i} " +
                        $"OR badania.pesel LIKE @filter{i} " +
                        $"OR badania.ordinal_study_number LIKE @filter{i}");
                    // Wrapping in % lets "ab" match any value that contains ab.
                    if (filter.StudySearchUseLike)
                        sqlCommand.Parameters.AddWithValue($"filter{i}", "%" + searches[i] + "%");
                    else
                        sqlCommand.Parameters.AddWithValue($"filter{i}", searches[i]);
                }

                // Runs once after all words are added: every LIKE in the text becomes =, so each
                // word must equal a column value exactly.
                if (!filter.StudySearchUseLike)
                    query = query.Replace("LIKE", "=");
            }
            return query;
        }
    }
}
