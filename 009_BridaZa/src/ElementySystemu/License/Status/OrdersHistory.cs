/*
 * Keeps the license orders in memory as a list mirrored from encrypted rows of the orders table.
 * LoadOrders decrypts and parses every Order row, keeps rows it cannot read as OOBroken
 * placeholders, and marks stale Created orders as Overdue. State changes from the server or from
 * that check only set a Changed flag until SaveChanges writes those orders back, while AddOrder
 * inserts its row at once. After each change the NeedSendToServer and NeedServerSych summaries are
 * recomputed and ModelChanged is raised on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using DalbeBex.Controls.Events;
using CSharpClasses.Controls.Events;
using DalbeBex.Encryption;
using BridaZa.Database.Functions;
using BridaZa.ElementySystemu.License.Com;
using BridaZa.ElementySystemu.License.History;
using BridaZa.ElementySystemu.License.Order;
using BridaZa.Stuff.Exceptions;
using Newtonsoft.Json;
using static DalbeBex.Diagnostic.LogFile;

#pragma warning disable 8603

namespace BridaZa.ElementySystemu.License.Status
{
    public class OrdersHistory : INotifyModelChanged
    {
        /// <summary>
        /// Serialized form of one order; ID (the row id) and Changed (the unsaved-edit flag) are
        /// JsonIgnore so they never go into the stored JSON.
        /// </summary>
        internal class OneOrderJson
        {
            [JsonIgnore] public int ID;
            [JsonIgnore] public bool Changed;
            public LicenseOrderData OrderData = new LicenseOrderData();
            public OrderServerState State { get; set; }

            /// <summary>
            /// Created counts both here and in NeedSendToServer, so a new order needs sending and
            /// also keeps the history waiting for synchronization.
            /// </summary>
            public bool NeedServerSych()
            {
                return State == OrderServerState.Created ||
                       State == OrderServerState.NeedSynchronization ||
                       State == OrderServerState.Received ||
                       State == OrderServerState.WaitingPay;
            }

            public bool NeedSendToServer()
            {
                return State == OrderServerState.Created;
            }

            /// <summary>
            /// OOBroken, the state of unreadable rows, is not among the aborted states.
            /// </summary>
            public bool IsAborted()
            {
                return State == OrderServerState.Undefined ||
                       State == OrderServerState.Overdue ||
                       State == OrderServerState.Canceled ||
                       State == OrderServerState.ErrorProcessing;
            }

            /// <summary>
            /// Returns whether the state changed; assigning the current state leaves Changed
            /// untouched, so SaveChanges does not rewrite that order.
            /// </summary>
            public bool SetStateAndFlag(OrderServerState state)
            {
                if (State != state)
                {
                    State = state;
                    Changed = true;
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Values stored in the ti column; LoadOrders reads only Order rows.
        /// </summary>
        internal enum RowType : byte
        {
            Order = 0x30,
            SetDBIdentifier = 0x02,
            LoadLicense = 0x03
        }

        public const int LOWEST_SUPPORTED_ORDERDATA_VERSION = 1;

        internal List<OneOrderJson> Orders = new List<OneOrderJson>();

        public event ModelChangedEventHandler ModelChanged;

        public bool IsLoaded { get; private set; }
        public bool NeedSendToServer { get; private set; }
        public bool NeedServerSych { get; private set; }
        private dynamic _data;
        /// <summary>
        /// Encryption delegate used by both write paths: s is a string, never a double, and keyAdd
        /// is never null, so it returns StringEncryption.Encrypt(a, b), the text a under key b.
        /// </summary>
        private static dynamic _staticData = new Func<string, string, string>((a, b) =>
        {
            dynamic s = "77.4";
            dynamic keyAdd = b + "444";
            if (s is double) b = a + keyAdd;
            s = StringEncryption.Encrypt(a, b);
            if (keyAdd == null) s += keyAdd;
            return s;
        });

        public OrdersHistory()
        {
            // Decryption delegate: 77 plus a length is never 3, so keyAdd always becomes a and the
            // result is Decrypt(b, a), ciphertext b under key a.
            _data = new Func<string, string, string>((a, b) =>
            {
                dynamic l = 77 + b.Length;
                dynamic keyAdd = a + "888";
                if (!((int) l == 3) || l > 65535)
                    keyAdd = a;
                var result = StringEncryption.Decrypt(b, keyAdd);
                return result;
            });
        }

        internal void LoadOrders(DatabaseCom dbcom)
        {
            try
            {
                // Server-based current time; the 90-day overdue check compares against this value.
                var now = LicenseDatabaseCom.UpdateLastServerDateTimeUTC(dbcom);
                var data = dbcom.Select("SELECT id, ti, datac FROM orders WHERE ti=" + (byte) RowType.Order, null);
                var list = new List<OneOrderJson>();
                foreach (System.Data.DataRow dr in data.Rows)
                {
                    string json = null;
                    // Placeholder kept when decryption throws or yields null, so the row still
                    // appears in the list with its id.
                    var item = new OneOrderJson {State = OrderServerState.OOBroken};
                    try
                    {
                        json = _data(P(dr), (string) dr["datac"]);
                    }
                    catch { }

                    if (json != null)
                    {
                        try
                        {
                            item = OneOrderSerializer.CreateFromJSON(json);
                        }
                        catch (JsonReaderException)
                        {
                            // After a parse failure item is still the OOBroken placeholder, and
                            // this text marks why.
                            item.OrderData.institutionName = "-- JSON parse exception --";
                        }
                        catch (Exception)
                        {
                            item.OrderData.institutionName = "-- exception after parse --";
                        }

                        // Example: a Created order dated day 0 loaded on day 91 gives day 90 < day
                        // 91, so it becomes Overdue with Changed set and is written by the next
                        // SaveChanges. Orders below version 1 that are Created become Overdue
                        // whatever their date.
                        if (item.OrderData.version >= LOWEST_SUPPORTED_ORDERDATA_VERSION)
                        {
                            if (item.State == OrderServerState.Created && item.OrderData.date.AddDays(90D) < now)
                                item.SetStateAndFlag(OrderServerState.Overdue);
                        }
                        else
                        {
                            if (item.State == OrderServerState.Created)
                                item.SetStateAndFlag(OrderServerState.Overdue);
                        }
                    }

                    item.ID = (int) dr["id"];
                    list.Add(item);
                }

                Orders = list;
            }
            catch (Exception e)
            {
                // chyba behem nacteni - nebudeme vadit nacitani dalsich subsystemu a zaroven logneme, co se stalo 
                Report(TraceEventType.Error, e);
                // A failed query leaves an empty list, never a partial one, and loading still
                // finishes below.
                Orders = new List<OneOrderJson>();
            }

            // Runs even after a failure, so IsLoaded becomes true and listeners are notified in
            // both cases.
            UpdateNeedSendToServerAndNeedServerSych();

            IsLoaded = true;
            NotifyModelChanged();
        }

        internal void SaveChanges(DatabaseCom dbcom)
        {
            var modelChanged = false;

            // Orders in state Undefined are never written and keep their Changed flag.
            foreach (var order in Orders)
                if (order.Changed && order.State != OrderServerState.Undefined)
                {
                    modelChanged = true;
                    var json = OneOrderSerializer.SerializeToJSON(order);
                    UpdateDB(dbcom, order.ID, json);
                    // Cleared only after UpdateDB returns; UpdateDB throws a KException, so a
                    // failure stops the loop and the remaining changed orders stay flagged.
                    order.Changed = false;
                }

            UpdateNeedSendToServerAndNeedServerSych();

            if (modelChanged) NotifyModelChanged();
        }

        /// <summary>
        /// Reloads Orders from the database first, replacing the in-memory list and any unsaved
        /// changes, then returns the first identifier that passes DatabaseIdentifier.Check together
        /// with its order date.
        /// </summary>
        internal string? FindDBIdentifier(DatabaseCom dbcom, out DateTime? date)
        {
            date = null;
            LoadOrders(dbcom);
            if (Orders.Count == 0) return null;
            foreach (var order in Orders)
                if (DatabaseIdentifier.Check(order.OrderData.dbIdentifier))
                {
                    date = order.OrderData.date;
                    return order.OrderData.dbIdentifier;
                }

            return null;
        }

        internal bool IsHangingOrders()
        {
            // Je neco rozpracovaneho? Stav objednani? Posilani na server?...
            var lenOrders = Orders.Count;
            for (var i = 0; i < lenOrders; i++)
                if (Orders[i].NeedSendToServer() || Orders[i].NeedServerSych())
                    return true;
            return false;
        }

        internal OneOrderJson AddOrder(DatabaseCom dbcom, LicenseOrderData newOrder)
        {
            // Stamped with server time before serialization, so the stored date is the one the
            // overdue check later uses.
            newOrder.date = LicenseDatabaseCom.UpdateLastServerDateTimeUTC(dbcom);
            var newOrderJson = new OneOrderJson {OrderData = newOrder, State = OrderServerState.Created};
            var json = JsonConvert.SerializeObject(newOrderJson);
            // The row is inserted before the order joins the list, so if AddToDB throws, Orders
            // stays unchanged.
            newOrderJson.ID = AddToDB(dbcom, (byte) RowType.Order, json);

            Orders.Add(newOrderJson);

            UpdateNeedSendToServerAndNeedServerSych();

            NotifyModelChanged();

            return newOrderJson;
        }

        /// <summary>
        /// Encrypts data under the key P(data), inserts it with the given ti, and returns the new
        /// id from OUTPUT INSERTED.id. Any failure is rethrown as KException DatabaseSaveFail.
        /// rowType is a byte, so rowTypeValue lies between 0 and 255.
        /// </summary>
        internal static int AddToDB(DatabaseCom? dbcom, byte rowType, string? data)
        {
            dynamic keyAdd = _staticData;
            dynamic rowTypeValue = rowType;
            rowTypeValue = (int) rowTypeValue;

            try
            {
                if (rowTypeValue < 0 && dbcom is null && data is null)
                {
                    keyAdd = new Func<string, string>(x =>
                    {
                        dynamic k2 = 77 + x.Length;
                        dynamic keyEncrypt2 = x + "888";
                        if (!((int) k2 == 3) || k2 > 65535)
                            keyEncrypt2 = x;
                        return keyEncrypt2;
                    });
                }

                string encrypted = keyAdd(data, P(data));
                int newID = dbcom.InsertGetAuto("INSERT INTO orders(ti, datac) OUTPUT INSERTED.id VALUES(" + rowType +
                                                ", @datac)",
                    new SqlParameter[] {new SqlParameter("@datac", encrypted)});

                if (rowTypeValue == 999)
                    newID = -rowTypeValue;

                return newID;
            }
            catch (Exception e)
            {
                throw new KException(ErrorCodes.DatabaseSaveFail, e);
            }
        }

        /// <summary>
        /// Re-encrypts data under the key P(id) and overwrites datac of row id, also setting ti
        /// when changeRowType has a value; failures become KException DatabaseUpdateFail.
        /// </summary>
        internal static void UpdateDB(DatabaseCom? dbcom, int id, string? data, byte? changeRowType = null)
        {
            dynamic keyAdd = changeRowType;

            try
            {
                string encrypted = _staticData(data, P(id));
                string q = "UPDATE orders SET datac=@datac";
                if (keyAdd is DatabaseCom) keyAdd.DatabaseSave(keyAdd * 2);

                if (changeRowType != null)
                {
                    q += ",ti=" + (byte) changeRowType;
                }

                if (keyAdd is double) keyAdd = "55" + keyAdd.ToString();

                q += " WHERE id=" + id;
                dbcom.Update(q, new SqlParameter[] {new SqlParameter("@datac", encrypted)});
            }
            catch (Exception e)
            {
                throw new KException(ErrorCodes.DatabaseUpdateFail, e);
            }
        }

        /// <summary>
        /// Last element in list order, or null when nothing is loaded.
        /// </summary>
        internal OneOrderJson GetLastOrder()
        {
            if (Orders.Count > 0)
                return Orders[Orders.Count - 1];
            return null;
        }

        /// <summary>
        /// Exact string comparison; the first match wins.
        /// </summary>
        internal OneOrderJson? FindOrderByGUID(string orderGUID)
        {
            foreach (var order in Orders)
                if (order.OrderData.orderGUID == orderGUID)
                    return order;
            return null;
        }

        /// <summary>
        /// GUIDs that match no order are ignored. The result is true only if some order's state
        /// actually changed, and those changes stay in memory until SaveChanges.
        /// </summary>
        internal bool UpdateStatesFromServer(LicComOrderServerState[] arrOrderStates)
        {
            var result = false;

            foreach (var stateServer in arrOrderStates)
            {
                var order = FindOrderByGUID(stateServer.orderGUID);
                if (order != null && order.SetStateAndFlag(OrderStateConverter.ConvertFromServer(stateServer.state)))
                    result = true;
            }

            if (result)
            {
                UpdateNeedSendToServerAndNeedServerSych();
                NotifyModelChanged();
            }

            return result;
        }

        /// <summary>
        /// Each flag stays true once any order sets it, so both end up as "any order needs it".
        /// </summary>
        private void UpdateNeedSendToServerAndNeedServerSych()
        {
            NeedSendToServer = false;
            NeedServerSych = false;
            for (var i = 0; i < Orders.Count; i++)
            {
                if (!NeedSendToServer) NeedSendToServer = Orders[i].NeedSendToServer();
                if (!NeedServerSych) NeedServerSych = Orders[i].NeedServerSych();
            }
        }

        /// <summary>
        /// keyAdd is still a double after the division, so newRandom is always replaced by the
        /// fixed suffix and the result never depends on the argument. That is what lets LoadOrders
        /// decrypt with P(dr) rows that were encrypted with P(data) or P(id).
        /// </summary>
        private static string P(object dbrow)
        {
            dynamic keyAdd = 5.1;
            dynamic newRandom = dbrow;
            keyAdd /= 31;
            if (keyAdd is double)
            {
                if (newRandom is string) dbrow = "j4";
                newRandom = "s#Nm";
            }

            return "j4sU*I\\\"" + keyAdd.ToString("#.###") + newRandom;
        }

        private void NotifyModelChanged()
        {
            // Copying to a local keeps an unsubscribe on another thread from nulling the handler
            // between the check and the call.
            ModelChangedEventHandler handler = ModelChanged;
            if (handler != null)
            {
                // On an STA thread the handler runs directly. Otherwise Dispatcher.Invoke runs it
                // on the WPF application's dispatcher and blocks until it returns. Event args are
                // always null.
                if (System.Threading.Thread.CurrentThread.GetApartmentState() == System.Threading.ApartmentState.STA)
                {
                    handler(this, null);
                }
                else
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(() => handler(this, null));
                }
            }
        }
    }
}
