/*
 * Numeric error codes. KException turns them into messages such as "E014: …" and looks up text
 * under the key "err" plus the member name. Because of that, renaming a member changes its message
 * key, and renumbering it changes the code that users see. Values are set explicitly, so
 * reordering the members has no effect.
 */
namespace BridaZa.Stuff.Exceptions
{
    public enum ErrorCodes
    {
        /// <summary>
        /// None is 0, the default value of an uninitialized ErrorCodes variable.
        /// </summary>
        None = 0,
        Unidentified = 1,
        KKDllCallError = 3,
        DatabaseComConnectionOpenError = 10,
        DatabaseComConnectionClosed = 11,
        DatabaseComGetUTCDateTime = 12,
        DatabaseComSelectScalarT = 13,
        DatabaseComSelect = 14,
        DatabaseComUpdateInsertDelete = 15,
        /// <summary>
        /// Its value, 9, is lower than the codes around it, so declaration order does not follow
        /// numeric order.
        /// </summary>
        DatabaseComCommand = 9,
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
        WebserveceReceivedUnknownLicenseType = 39,
        /// <summary>
        /// A negative value. The D3 format prints the minus sign in front, giving "E-100".
        /// </summary>
        ConfigurationBroken = -100,
        BadValueInMachineConfing = 101,
        TherapySchemaLoadError = 200,

        // Errors the licence and price-list screens raise; numbered after the ones above.
        AnotherLicenseKeyExists = 40,
        /// <summary>
        /// The numbering continues from 40 here, filling the gap between 39 and 101.
        /// </summary>
        DatabaseSaveFail = 41,
        DatabaseUpdateFail = 42,
        GENERAL_FAK_ERROR = 43,
        INCORRECT_SERVER_DATA = 44,
        LS_E_011 = 45,
        LS_E_012 = 46,
        LS_E_014 = 47,
        LicGenerateFromOrderError = 48,
        LicGetLicensesVerificationError = 49,
        LicOpenLicensesFileError = 50,
        LicWrongGetDatabaseLocationFromLicCom = 51,
        LicnsSystem_DBIdentyfierBroken = 52,
        RestoredNewstFileDate = 53,
        err_PriceList_NotExist = 54,
        err_PriceList_ProcessRAW = 55,
        LICENSE_IDENTIFIER_NOTGENERATED = 56
    }
}
