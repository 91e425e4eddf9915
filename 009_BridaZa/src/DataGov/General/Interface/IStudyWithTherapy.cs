/*
 * Study contract for therapy programs: callers can check HasTherapyProgram, fetch a
 * TherapyCardsList, and pass a document type to CheckStudyIsFinish.
 */
using BridaZa.DataGov.TherapyProgram.Models;
using System.Windows;

namespace BridaZa.DataGov.General.Interface
{
    interface IStudyWithTherapy
    {
        bool HasTherapyProgram();

        TherapyCardsList GetResultsForTherapyProgram();

        string CheckStudyIsFinish(string docType);
    }
}
