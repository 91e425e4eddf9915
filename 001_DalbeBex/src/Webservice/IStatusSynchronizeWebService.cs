/*
 * Declares two FetchNodes overloads; the second takes a day count, a list of extra objects and an
 * onlySecure flag. It also has readers for the active node's ids and status values, an
 * int-returning comparison of two nullable statuses, and calls that set or confirm a status.
 */
using System.Collections.Generic;

namespace DalbeBex.Webservice
{

    public interface IStatusSynchronizeWebService : IWebService
    {
        void FetchNodes();
        void FetchNodes(int days, List<string> additionalObjectToGet, bool onlySecure);
        string NumerOryginalny();
        string ImportId();
        int InsertDokId();
        string StatusVM();
        string LastSynchronizedStatusVM();
        string ModifiedOn();
        int CheckStatusVMImportance(int? status1, int? status2);
        bool SetStatus(string status, string dok_id, bool onlySecure);
        bool ConfirmStatusChanged(string import_id, string status, bool onlySecure);
    }
}
