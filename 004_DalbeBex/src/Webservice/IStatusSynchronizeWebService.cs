/*
 * Extends IWebService for status synchronisation. GetNodes has a parameterless form and a form
 * taking a day count, a list of extra object names and onlySecure. Getters return ids, the current
 * and last synchronised StatusVM and ModifiedOn as strings. CheckStatusVMImportance compares two
 * nullable statuses and returns an int.
 */
using System.Collections.Generic;
using System.Xml;

namespace DalbeBex.Webservice
{
    /// <summary>
    /// Specific operations, available only from web.
    /// </summary>
    public interface IStatusSynchronizeWebService : IWebService
    {
        XmlDocument GetNodes();
        XmlDocument GetNodes(int days, List<string> additionalObjectToGet, bool onlySecure);
        string NumerOryginalny();
        string ImportId();
        int InsertDokId();
        /// <summary>
        /// Current StatusVM (ex. StatusFisVM)
        /// </summary>
        string StatusVM();
        string LastSynchronizedStatusVM();
        string ModifiedOn();
        int CheckStatusVMImportance(int? status1, int? status2);
        bool SetStatus(string status, string dok_id, bool onlySecure);
        bool ConfirmStatusChanged(string import_id, string status, bool onlySecure);
    }
}
