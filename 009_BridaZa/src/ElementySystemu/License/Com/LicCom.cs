/*
 * Sends license orders and license checks to the web service, or trades them through files, and
 * turns the replies into order states, license data or a message for the user. SendOrder and
 * CheckLicense share one flow: stamp the request with the time from UpdateLastServerDateTimeUTC,
 * pick the connection mode from the current identity's "SystemOnlySecureHttpConnect" setting, post
 * a JObject and read the reply's "status" object. Both return null on success and a message text
 * otherwise.
 */
using BridaZa.Database.Functions;
using DalbeBex.Diagnostic;
using DalbeBex.Resources;
using BridaZa.Authentication;
using BridaZa.ElementySystemu.License.Order;
using BridaZa.ElementySystemu.License.Status;
using static BridaZa.ElementySystemu.License.Status.OrdersHistory;
using BridaZa.Stuff;
using BridaZa.Stuff.Exceptions;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Threading;

namespace BridaZa.ElementySystemu.License.Com
{
    /// <summary>
    /// Tworzy zlecenia do wysłania na serwer. Odbiera licencję/licencje od serwera.
    /// </summary>
    internal static class LicCom
    {

        /// <summary>
        /// Returns null when the order is accepted or needs no sending, otherwise a message; errors
        /// inside the try are logged and returned as text, but one from taking the send time is
        /// thrown.
        /// </summary>
        internal static string SendOrder(Status.LicenseStatus? LS, DatabaseCom dbcom, OneOrderJson OOJ)
        {
            // Only orders still in the Created state are sent, so calling this again for a sent
            // order just returns null.
            if (OOJ.State != Status.OrderServerState.Created)
            {
                return null; //Zlecenie zostało już dawniej wysłane.
            }
            LicComSendOrderData data = new LicComSendOrderData();
            data.OrderData = OOJ.OrderData;
            data.SendTime = Status.LicenseDatabaseCom.UpdateLastServerDateTimeUTC(dbcom);
            try
            {
                var iden = (KomIdentity)Thread.CurrentPrincipal.Identity;
                bool wysWersja = iden.Settings.GetValue<bool>("SystemOnlySecureHttpConnect");
                // The current identity must be a KomIdentity; if the cast fails, the catch logs it
                // and returns its message.
                var joLicEnvelope = new BridaZa.WebserviceManager.Workers.BridazaWebservice(LS.KKConfig, LogFile.Instance, DalbeBex.Resources.Lang.TextDict.LanguageDict.Instance, true).SendJO(LS.KKConfig.WebPageBridaZaWsOrder, JObject.FromObject(data), wysWersja);
                if (joLicEnvelope["status"] != null)
                {
                    var jStatus = joLicEnvelope["status"];
                    // A flag missing from the reply reads as null and counts as not true, so
                    // success needs NO_ERRORS and either OK_ORDER_SAVE or INFO_ORDER_EXIST to be
                    // explicitly true.
                    if (
                        (bool?)jStatus["NO_ERRORS"] == true &&
                            ((bool?)jStatus["OK_ORDER_SAVE"] == true ||
                            (bool?)jStatus["INFO_ORDER_EXIST"] == true))
                    {
                        OOJ.SetStateAndFlag(OrderServerState.Received);
                        return null;
                    }
                    // These flags mark the order ErrorProcessing but do not return, so the server
                    // message below, or the generic error, still reaches the user.
                    if (
                        (bool?)jStatus["ERR_LICID_ALLREADY_USED"] == true ||
                        (bool?)jStatus["ERR_LICID_NOT_EXIST"] == true ||
                        (bool?)jStatus["ERR_LICID_ALLREADY_USED_BY_YOU"] == true ||
                        (bool?)jStatus["ERR_LIC_GEN_TRAINING_ANOTHER"] == true ||
                        (bool?)jStatus["ERR_LIC_REJECTED"] == true)
                    {
                        OOJ.SetStateAndFlag(OrderServerState.ErrorProcessing);
                    }
                    if ((bool?)jStatus["ERR_ORDER_TERMS_APPROVAL"] == true)
                    {
                        OOJ.SetStateAndFlag(OrderServerState.ErrorProcessing);
                    }
                    // Example: ERR_LIC_REJECTED true with message {"a":"Rejected"} sets
                    // ErrorProcessing and returns "Odpowiedź serwera:" followed by a line
                    // "Rejected".
                    if (jStatus["message"] != null)
                    {
                        return "Odpowiedź serwera:\n" + InterpretMessage(jStatus["message"]!);
                    }
                }
                // Reached when "status" is missing, or when it has neither a success combination
                // nor a message; the catch below logs this exception and returns its message.
                throw new KException(ErrorCodes.LicGenerateFromOrderError);
            }
            catch (Exception ex)
            {
                LogFile.Report(TraceEventType.Error, ex);
                return ex.Message;
            }
        }

        /// <summary>
        /// Writes the order to a file instead of sending it; the order's state is left as it is and
        /// exceptions reach the caller.
        /// </summary>
        internal static void SaveOrder(Status.LicenseStatus? LS, string filePath, LicenseOrderData orderData)
        {
            LicComSendOrderData data = new LicComSendOrderData();
            data.OrderData = orderData;
            data.SendTime = Status.LicenseDatabaseCom.UpdateLastServerDateTimeUTC(LS.KKConfig.ConnectionStringFactory);
            var wsom = new BridaZa.WebserviceManager.Workers.BridazaWebservice(LS.KKConfig, LogFile.Instance, DalbeBex.Resources.Lang.TextDict.LanguageDict.Instance, false);
            wsom.SaveToFile(filePath, JObject.FromObject(data), 'O');
        }

        /// <summary>
        /// Errors while loading the file are passed on unchanged, while content that does not map
        /// onto LicComLicensesDataJson is rethrown as LicOpenLicensesFileError.
        /// </summary>
        internal static void LoadLicenses(Status.LicenseStatus? LS, string filePath, out LicComLicensesDataJson outLicDataJson)
        {
            var wsom = new BridaZa.WebserviceManager.Workers.BridazaWebservice(LS.KKConfig, LogFile.Instance, DalbeBex.Resources.Lang.TextDict.LanguageDict.Instance, false);
            JObject joLicEnvelope;
            wsom.LoadFromFile(filePath, out joLicEnvelope);
            try
            {
                outLicDataJson = joLicEnvelope.ToObject<LicComLicensesDataJson>();
            }
            catch (Exception exception)
            {
                throw new KException(ErrorCodes.LicOpenLicensesFileError, exception);
            }
        }

        internal static string CheckLicense(Status.LicenseStatus? LS, out LicComLicensesDataJson outLicDataJson)
        {
            // Set to null first, so every error path leaves it null.
            outLicDataJson = null;
            var wsom = new BridaZa.WebserviceManager.Workers.BridazaWebservice(LS.KKConfig, LogFile.Instance, DalbeBex.Resources.Lang.TextDict.LanguageDict.Instance, true);

            List<string> GUIDs = new List<string>();
            // Adds the GUID of each order for which NeedServerSych is true, so the server also
            // reports those orders' states.
            foreach(var OOJ in LS.OrdersHistoryM.Orders)
            {
                if (OOJ.NeedServerSych())
                {
                    GUIDs.Add(OOJ.OrderData.orderGUID);
                }
            }

            LicComSendCheckLicense sendCL = new LicComSendCheckLicense();
            sendCL.DBIdentifier = LS.DBIdentifier;
            sendCL.SendTime = Status.LicenseDatabaseCom.UpdateLastServerDateTimeUTC(LS.KKConfig.ConnectionStringFactory);
            if (GUIDs.Count > 0)
            {
                sendCL.OrdersGUIDs = GUIDs;
            }
            try
            {
                var iden = (KomIdentity)Thread.CurrentPrincipal.Identity;
                bool wysWersja = iden.Settings.GetValue<bool>("SystemOnlySecureHttpConnect");
                JObject joLicEnvelope = wsom.SendJO(LS.KKConfig.WebPageBridaZaWsLicord, JObject.FromObject(sendCL), wysWersja);
                if (joLicEnvelope["status"] != null)
                {
                    var jStatus = joLicEnvelope["status"];
                    // Only NO_ERRORS decides success, and the whole envelope, not just its status,
                    // is mapped onto the license data.
                    if ((bool?)jStatus["NO_ERRORS"] == true)
                    {
                        outLicDataJson = joLicEnvelope.ToObject<LicComLicensesDataJson>();
                        return null;
                    }
                    if (jStatus["message"] != null)
                    {
                        return "Odpowiedź serwera:\n" + InterpretMessage(jStatus["message"]!);
                    }
                }
                throw new KException(ErrorCodes.LicGetLicensesVerificationError);
            }
            catch (Exception ex)
            {
                LogFile.Report(TraceEventType.Error, ex);
                return ex.Message;
            }
        }

        /// <summary>
        /// Joins the non-empty string values of a message object with line breaks, e.g.
        /// {"a":"X","b":"","c":"Y"} gives "X", a line break, "Y"; a message that is not an object
        /// gives an empty string.
        /// </summary>
        private static string InterpretMessage(JToken message)
        {
            StringBuilder sb = new StringBuilder();
            if (message.Type == JTokenType.Object)
            {
                foreach (var item in message)
                {
                    var value = (string)((JProperty)item).Value;
                    if (!string.IsNullOrEmpty(value))
                    {
                        if (sb.Length > 0)
                        {
                            sb.AppendLine();
                        }
                        sb.Append(value);
                    }
                }
            }
            return sb.ToString();
        }

    }
}
