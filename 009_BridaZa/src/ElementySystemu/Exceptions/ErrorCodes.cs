/*
 * Error codes with explicit numeric values, grouped by range: low numbers cover general, database,
 * web service, license, price list and order history errors, while the hundreds cover machine
 * configuration and therapy schema loading.
 */
namespace BridaZa.ElementySystemu.Exceptions
{
    public enum ErrorCodes
    {
        /// <summary>
        /// Zero, so an unassigned ErrorCodes value is None.
        /// </summary>
        None = 0,

        Unidentified = 1,
        /// <summary>
        /// No member has the value 2, so the codes are not contiguous.
        /// </summary>
        KKDllCallError = 3,

        DatabaseComConnectionOpenError = 10,
        DatabaseComConnectionClosed = 11,
        DatabaseComGetUTCDateTime = 12,
        DatabaseComSelectScalarT = 13,
        DatabaseComSelect = 14,
        DatabaseComUpdateInsertDelete = 15,
        WebserveceReceivedWrongData = 16,
        WebserviceSaveFile = 17,
        WebserviceLoadFileRead = 18,
        WebserviceLoadFileInvalidFileFormat = 19,
        WebserviceLoadFileDataError = 20,
        LicenseFileJsonDataError = 21,
        LicenseFileOlderThanCurrent = 22,
        LicenseFileTooOld = 23,
        LicenseFileTooYoungServ = 24,
        LicenseFileTooYoungKomp = 25,
        LicenseFileOrderFileInstead = 26,
        PriceListLoading = 27,
        PriceListWrongData = 28,
        OrdersHistoryAddToDB = 29,
        OrdersHistoryUpdeteDB = 30,
        WebserviceReturnWrongOrderStatus = 31,
        LicenseStatusCantSaveWithoutLock = 32,
        LicenseStatusSaveError = 33,
        DatabaseIdentifierBroken = 34,
        DatabaseIdentifierSaveNewError = 35,
        LicComSendOrderReceivedWrongData = 36,
        LicComCheckLicenseReceivedWrongData = 37,
        DatabaseIdentifierBrokenButton = 38,

        /// <summary>
        /// This value is negative, set apart from the positive codes that follow.
        /// </summary>
        ConfigurationBroken = -100,
        BadValueInMachineConfing = 101,
        TherapySchemaLoadError = 200,
    }
}
