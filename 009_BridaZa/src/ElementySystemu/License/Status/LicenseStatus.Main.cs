using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using DalbeBex.Common.Extensions;
using DalbeBex.Controls.Events;
using CSharpClasses.Controls.Events;
using BridaZa.Database.Functions;
using BridaZa.ElementySystemu.License.Com;
using BridaZa.ElementySystemu.License.Order;
using BridaZa.Properties.Config;
using BridaZa.Stuff.Exceptions;
using BridaZa.Stuff.General.Licenses;
using BridaZa.Stuff.Services;
using Newtonsoft.Json;

namespace BridaZa.ElementySystemu.License.Status
{
    /// <summary>
    /// The main part of the licence status: its fields, loading from the database and the active licences.
    /// </summary>
    internal partial class LicenseStatus
    {
        public const string NOTIFY_PROCESSNOTICE = "ProcessNotice";
        public const string NOTIFY_LICENSESCHANGED = "LicensesChanged";

        public event ModelChangedEventHandler ModelChanged;

        internal IBridaZaConfig KKConfig;
        private KlasaPomocnicze.Session? _session;
        private StatusSecureDataJson _statusData = new StatusSecureDataJson();
        private readonly OrdersHistory _ordersHistory = new OrdersHistory();
        private bool _dataLoaded;
        private Task? _updateTask;
        private readonly object updateTask_lock = new object();
        internal int _clearLicOpt;
        private LicenseStatusCurrentJob _currintJob = LicenseStatusCurrentJob.Idle;

        internal OrdersHistory.OneOrderJson? CurrentSavedOrder;

        public LicenseStatus(IBridaZaConfig kkConfig, KlasaPomocnicze.Session? session = null)
        {
            KKConfig = kkConfig;
            _session = session;
            _statusData.ActiveModules = new Dictionary<string, ModuleLicense>();
        }

        internal OrdersHistory OrdersHistoryM => _ordersHistory;

        public LicenseStatusCurrentJob CurrentJob => _currintJob;

        public bool DataLoaded => _dataLoaded;

        public string DBIdentifier => _statusData.DBIdentifier;

        public string DBIdentifierForPeople => _statusData.DBIdentifier;

        internal IEnumerable<ModuleLicense> ModulesLicenses => _statusData.ModulesLicenses;

        public ModuleLicense FindLicense(int iD)
        {
            return _statusData.ModulesLicenses.Find(m => m.ID == iD);
        }

        public IModuleLicense FindActiveLicense(LicenseModuleCode moduleCode)
        {
            if (!_dataLoaded || moduleCode == null)
                return null;
            return _statusData.ActiveModules.TryGetValue(moduleCode.Code, out var ml) ? ml : null;
        }

        public IModuleLicense GetAnyActiveLicense()
        {
            if (!_dataLoaded)
                return null;
            return _statusData.ActiveModules.Values.FirstOrDefault();
        }

        /// <summary>
        /// Whether the licence is one of the active ones (see UpdateLicenseState).
        /// </summary>
        internal bool IsActive(ModuleLicense ml)
        {
            return ml.ModuleSymbol != null && _statusData.ActiveModules.TryGetValue(ml.ModuleSymbol, out var active) && active == ml;
        }

        private object p2(Func<string, uint, string> t)
        {
            return BuildKeyValue(t);
        }

        /// <summary>
        /// Reads the status written by SaveToDatabase; with no status stored it starts empty.
        /// </summary>
        internal void LoadFromDatabase(DatabaseCom dbcom)
        {
            var s = LicenseDatabaseCom.GetLicenseSecData(dbcom);
            StatusSecureDataJson statusData;
            if (string.IsNullOrEmpty(s))
            {
                statusData = new StatusSecureDataJson();
            }
            else
            {
                try
                {
                    // The letter SaveToDatabase put at index 10 is taken out before Base64 decoding.
                    s = s.Length > 10 ? s.Remove(10, 1) : s.Remove(s.Length - 1);
                    var jsonbytes = Convert.FromBase64String(s).Decrypt((string)p2(FAK.LSCH)).DecompressDeflate();
                    statusData = JsonConvert.DeserializeObject<StatusSecureDataJson>(Encoding.UTF8.GetString(jsonbytes));
                }
                catch (Exception ex)
                {
                    throw new KException(ErrorCodes.LicnsSystem_DBIdentyfierBroken, ex);
                }
            }
            statusData.ActiveModules = new Dictionary<string, ModuleLicense>();
            _statusData = statusData;
            _dataLoaded = true;
            UpdateLicenseState(dbcom);
        }

        /// <summary>
        /// Rebuilds the active licences: not blocked, granted for this database, valid at the forward time
        /// (which never goes back with the database or system clock). Per module the one valid longest counts.
        /// </summary>
        internal void UpdateLicenseState(DatabaseCom dbcom)
        {
            UpdateLicenseState(LicenseDatabaseCom.UpdateLastServerDateTimeUTC(dbcom));
        }

        internal void UpdateLicenseState(DateTime serverUtc)
        {
            var now = _statusData.UpdateLastForwardDateTime(serverUtc);
            var active = new Dictionary<string, ModuleLicense>();
            foreach (var ml in _statusData.ModulesLicenses)
            {
                if (!ml.IsActive(now) || ml.ModuleSymbol == null)
                    continue;
                if (ml.DBIdentifier != null && ml.DBIdentifier != _statusData.DBIdentifier)
                    continue;
                if (!active.TryGetValue(ml.ModuleSymbol, out var other) || other.ValidTo < ml.ValidTo)
                    active[ml.ModuleSymbol] = ml;
            }
            _statusData.ActiveModules = active;
        }
            /// <summary>
        /// Whether the database identifier stored in the status fails its own check.
        /// </summary>
        internal bool IsDBIdentifierBroken => _dataLoaded && !string.IsNullOrEmpty(DBIdentifier) && !DatabaseIdentifier.Check(DBIdentifier);

        /// <summary>
        /// Saves the order to a file the user chooses (for an offline order). Errors are shown; false when cancelled or failed.
        /// </summary>
        internal bool SaveOrderToFileGUI(LicenseOrderData orderData, out string fileName)
        {
            fileName = null;
            var dialog = new Microsoft.Win32.SaveFileDialog { FileName = "Zamowienie_" + orderData.dateLocal.ToString("yyyyMMdd_HHmm"), Filter = "Wszystkie pliki|*.*" };
            if (dialog.ShowDialog() != true)
                return false;
            try
            {
                LicCom.SaveOrder(this, dialog.FileName, orderData);
                fileName = dialog.FileName;
                return true;
            }
            catch (Exception ex)
            {
                KExceptionBox.ShowWithInner(ex);
                return false;
            }
        }

        /// <summary>
        /// Reads licences from a file the user chooses and takes them in as a server answer would be (ProcessLicensesData).
        /// A file that can't be read throws.
        /// </summary>
        internal bool LoadLicensesFromFileGUI(System.Windows.Window owner, out string fileName)
        {
            fileName = null;
            var dialog = new Microsoft.Win32.OpenFileDialog { Filter = "Wszystkie pliki|*.*" };
            if (dialog.ShowDialog(owner) != true)
                return false;
            fileName = dialog.FileName;
            LicCom.LoadLicenses(this, fileName, out LicComLicensesDataJson licData);
            using (var locker = new LicenseWriteLocker(_session))
            using (var dbcom = DatabaseCom.Open(KKConfig.ConnectionStringFactory))
            {
                if (!LockAndLoad(locker, dbcom, null))
                    return false;
                return ProcessLicensesData(true, locker, dbcom, licData, null);
            }
        }

        /// <summary>
        /// Deletes the licences, the order history and the database identifier from the database; the next refresh
        /// makes a new identifier.
        /// </summary>
        internal void CLEAR_LicensesData(IBridaZaConfig config)
        {
            using (var dbcom = DatabaseCom.Open(config.ConnectionStringFactory))
            {
                dbcom.Delete("DELETE FROM orders", null);
                dbcom.Delete("DELETE FROM options WHERE id='CACHE'", null);
            }
            _statusData = new StatusSecureDataJson { ActiveModules = new Dictionary<string, ModuleLicense>() };
            _dataLoaded = false;
        }
    }
}
