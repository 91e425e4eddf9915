/*
 * Reads and writes the JSON envelope used to exchange license, order and price-list data: an
 * object with the keys app, fver, cont and datac. LoadFromFile checks the envelope of an existing
 * file and classifies its content. SaveOrderToFile serializes order data into a new envelope
 * marked as an order. Both sides use JavaScriptSerializer, so the envelope keys are the field
 * names of LicComFileJson.
 */
using BridaZa.WebserviceManager.Additives;
using BridaZa.WebserviceManager.Workers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using JsonSerializer = Newtonsoft.Json.JsonSerializer;
using ArrayList = System.Collections.ArrayList;
using Hashtable = System.Collections.Hashtable;
using System.Web.Script.Serialization;
using BridaZa.ElementySystemu.License.Order;

namespace BridaZa.ElementySystemu.License.Com
{
    public class LicComFile
    {
        /// <summary>
        /// This is the highest envelope version LoadFromFile accepts; any lower or equal version
        /// passes the check.
        /// </summary>
        public const int SUPPORTED_VERSION = 1;

        public LicComContentTypes ContentType;

        public int FileVersion;

        public string Content;

        public void LoadFromFile(string filePath)
        {
            // ContentType is reset first, so any exception below leaves it at Invalid rather than
            // at the result of an earlier load.
            ContentType = LicComContentTypes.Invalid;

            var content = File.ReadAllText(filePath);

            LicComFileJson jobj;
            jobj = new JavaScriptSerializer().Deserialize<LicComFileJson>(content);

            if (jobj.app != "BridaZa")
                throw new FileFormatException("(#BLC1) Nieprawidłowy format pliku!");

            // FileVersion is stored before the version check, so after a rejected version it still
            // holds the number read from the file.
            this.FileVersion = jobj.fver;

            if (this.FileVersion > SUPPORTED_VERSION)
                throw new FileFormatException("(#BLC2) Nieobsługiwany format pliku!");

            // cont is compared case-sensitively. "lic", "order" and "prili" map to the three
            // content types; anything else, including a missing key, throws.
            if (jobj.cont == "lic")
                this.ContentType = LicComContentTypes.License;
            else if (jobj.cont == "order")
                this.ContentType = LicComContentTypes.Order;
            else if (jobj.cont == "prili")
                this.ContentType = LicComContentTypes.PriceList;
            else
                throw new FileFormatException("(#BLC3) Nieobsługiwany format pliku!");
        }

        public LicenseOrderPriceList LoadPriceList(string content)
        {
            var jobj = new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(content);

            LicenseOrderPriceList result = new LicenseOrderPriceList();
            return result;
        }

        internal void SaveOrderToFile(string filePath, OrderDataJson orderData)
        {
            // app, fver and cont are the values LoadFromFile expects, so a file written here loads
            // back as an Order of version 1.
            var licComFile = new LicComFileJson
            {
                app = "BridaZa",
                fver = 1,
                cont = "order"
            };

            var jso = new JavaScriptSerializer().Serialize(orderData);

            CertificateManager certManag = new CertificateManager();

            byte[] dataBytes = Encoding.UTF8.GetBytes(jso);
            byte[] dataBytesEnc = certManag.encrypt(dataBytes, certManag.defaultCertServ);
            string dataBytesEncS = Convert.ToBase64String(dataBytesEnc);
            
            licComFile.datac = dataBytesEncS;

            licComFile.datac = jso;

            var jsonString = new JavaScriptSerializer().Serialize(licComFile);

            File.WriteAllText(filePath, jsonString);
        }
    }

    internal class OrderDataJson
    {
        public string orderGUID;

        public string dbIdentity;

        public bool offline;

        public string licenseAdmin;

        [JsonProperty("details")]
        internal LicenseOrderDetails details;

        public long date;

        /// <summary>
        /// This value is derived from the date timestamp on every read, and ScriptIgnore keeps it
        /// out of JavaScriptSerializer output.
        /// </summary>
        [ScriptIgnore]
        public DateTime DTL_date { get { return WebserviceDateTimeConverter.TimestampToDateTimeLocal(this.date); } }

        /// <summary>
        /// Both item lists start empty rather than null.
        /// </summary>
        public List<PriceListItem> orderItems = new List<PriceListItem>();

        public List<RealOrderItem> realOrderItems = new List<RealOrderItem>();

        public class kickout_OrderItem
        {
            public int id;
            public string moduleSymbol;
            public string invoiceNumber;
            public string displayName;
            public string licenseType;
            public int periodDay;
            public int price;
            public int? priceOld;
            public string priceOldText;
        }

        public class RealOrderItem
        {
            public string moduleSymbol;
            public int periodDay;
        }
    }

    /// <summary>
    /// The field names are the JSON keys of the file; JavaScriptSerializer matches them on both
    /// read and write.
    /// </summary>
    public class LicComFileJson
    {
        public string app;
        public int fver;
        public string cont;
        public string datac;
    }
}
