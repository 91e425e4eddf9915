using System;
using System.Collections.Generic;
using DalbeBex.Database;
using BridaZa.Stuff.General.Licenses;

namespace BridaZa.ElementySystemu.License.Order
{
    /// <summary>
    /// One licence order (or identifiers order) as it is kept in the order history and sent to the server,
    /// with the institution, owner and invoice details of LicenseOrderDetails.
    /// </summary>
    public class LicenseOrderData : LicenseOrderDetails
    {
        public int version = 1;
        public string orderGUID = Guid.NewGuid().ToString();
        public string dbIdentifier;
        public DateTime date;
        public DateTime dateLocal;
        public bool offline;
        public bool isIdentifiersOrder;
        public DatabaseLocation LicenseType;
        public bool agreementTerms;
        public bool agreementPolicyPrivacy;
        public bool agreementMarketing;
        public DateTime? agreementDateTerms;
        public DateTime? agreementDatePolicyPrivacy;
        public DateTime? agreementDateMarketing;
        public List<SendOrderItem> orderItems = new List<SendOrderItem>();
        public List<SendIdentifierItem> identifierItems = new List<SendIdentifierItem>();

        public class SendOrderItem
        {
            public int id;
            public string moduleSymbol;
            public string displayName;
            public string licenseType;
            public int periodDay;
            public int price;
            public string invoiceNumber;

            public string GetPeriodText()
            {
                return periodDay + " dni";
            }
        }

        public class SendIdentifierItem
        {
            public string licenseIdentifier;
            public string moduleSymbol;
        }

        /// <summary>
        /// The invoice number of the order's item for the module, or null when the order has no item for it.
        /// </summary>
        public string FindInvoiceNumberByModule(LicenseModuleCode moduleCode)
        {
            var item = orderItems.Find(i => i.moduleSymbol == LicenseModuleCode.GetCode(moduleCode));
            return item?.invoiceNumber;
        }

        /// <summary>
        /// An order carries either modules or licence identifiers: the list the order does not use is dropped before sending.
        /// </summary>
        public void PrepareDataForSend_ClearUnnecessaryData()
        {
            if (isIdentifiersOrder)
                orderItems.Clear();
            else
                identifierItems.Clear();
        }
    }
}
