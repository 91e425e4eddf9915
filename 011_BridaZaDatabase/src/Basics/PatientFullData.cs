/*
 * Holds one patient's record, its extension row and five contact roles in a typed DataSet, loaded
 * and saved through three table adapters on the provider's connection. Row properties create
 * placeholder rows on first read, so a form can bind even for a new patient. HasChanges compares
 * the DataSet's XML with a snapshot retaken after load, save, reject, or a placeholder added to
 * unedited data, so placeholders alone never count as edits. PropertyChanged tells bindings to
 * re-read the row properties.
 */
using DalbeBex.Database;
using BridaZa.Database;
using BridaZa.Database.PatientsTableAdapters;
using BridaZa.Stuff.Providers.Database;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.IO;

namespace BridaZa.Database.Basics
{
    public class PatientFullData : INotifyPropertyChanged
    {
        private IConnectionProvider icp;
        private Patients ds = new Patients();
        private string serializeAccepsDs = null;

        public event EventHandler<string> DataIsLoadedSaved;

        /// <summary>
        /// Reading this on an empty DataSet adds a new patient row, so the getter has a side
        /// effect.
        /// </summary>
        public DataRowView PacjenciRow
        {
            get { return GetPatientRow(); }
        }

        public DataRowView PatientsExtensionRow
        {
            get { return GetPatientExtensionRow(); }
        }

        public DataRowView EstablishmentContactRow
        {
            get { return GetContactRow("ref_establishment"); }
        }

        public DataRowView MotherContactRow
        {
            get { return GetContactRow("ref_contact_mother"); }
        }

        public DataRowView FatherContactRow
        {
            get { return GetContactRow("ref_contact_father"); }
        }

        public DataRowView TutorContactRow
        {
            get { return GetContactRow("ref_contact_tutor"); }
        }


        public DataRowView OtherAddressContactRow
        {
            get { return GetContactRow("ref_other_address"); }
        }


        public bool HasChanges
        {
            get
            {
                // Ordinal comparison of the full XML text: an added row or changed value differs,
                // but editing a field and restoring it reports no change.
                return !String.Equals(serializeAccepsDs, GetSerializeDs(ds), StringComparison.Ordinal);
            }
        }

        public PatientFullData(IConnectionProvider connectionProvider)
        {
            icp = connectionProvider;
            serializeAccepsDs = GetSerializeDs(ds);
        }
        public void RejectChanges()
        {
            // Reverts to the last AcceptChanges state; contact placeholders accepted at creation
            // therefore stay, and the snapshot is retaken so HasChanges becomes false.
            ds.RejectChanges();
            serializeAccepsDs = GetSerializeDs(ds);
            OnPropertyChanged(nameof(HasChanges));
        }

        private DataRowView CreateNewPatient()
        {
            // Remember whether data was already edited, so adding this placeholder resets the
            // snapshot only when it was clean and real edits stay visible.
            bool szukajZmian = HasChanges;

            Patients.pacjenciRow row = ds.pacjenci.NewpacjenciRow();
            row.created_date = icp.GetUTCDateTime();
            ds.pacjenci.AddpacjenciRow(row);

            if (szukajZmian == false)
            {
                serializeAccepsDs = GetSerializeDs(ds);
            }

            return row.GetDataRowView();
        }

        private DataRowView GetPatientRow()
        {
            Patients.pacjenciRow row = ds.pacjenci.FirstOrDefault();
            if (row != null)
                return row.GetDataRowView();

            return CreateNewPatient();
        }

        private DataRowView CreateNewPatientExtensionData()
        {
            bool szukajZmian = HasChanges;

            Patients.patients_extensionRow row = ds.patients_extension.Newpatients_extensionRow();
            row.ref_patient = (int)PacjenciRow["id"];
            ds.patients_extension.Addpatients_extensionRow(row);

            if (szukajZmian == false)
            {
                serializeAccepsDs = GetSerializeDs(ds);
            }

            return row.GetDataRowView();
        }

        private DataRowView GetPatientExtensionRow()
        {
            Patients.patients_extensionRow row = ds.patients_extension.FirstOrDefault();
            if (row != null)
                return row.GetDataRowView();

            return CreateNewPatientExtensionData();
        }

        private DataRowView GetContactRow(string ref_name)
        {
            // object.Equals compares the boxed values, so a DBNull reference matches no contact
            // and leads to a new one.
            Patients.contactsRow row = ds.contacts.FirstOrDefault(x => object.Equals(x.id, PatientsExtensionRow[ref_name]));
            if (row != null)
                return row.GetDataRowView();

            return CreateNewContact(ref_name);
        }

        private DataRowView CreateNewContact(string name)
        {
            bool szukajZmian = HasChanges;

            var row = ds.contacts.NewcontactsRow();
            ds.contacts.AddcontactsRow(row);
            // Accepting makes the placeholder Unchanged, which Save uses to drop contacts never
            // edited.
            row.AcceptChanges();
            // Writes the new id into the reference column, e.g. ref_contact_mother, so the next
            // read finds this contact.
            PatientsExtensionRow[name] = row.id;

            if (szukajZmian == false)
            {
                serializeAccepsDs = GetSerializeDs(ds);
            }

            return row.GetDataRowView();
        }

        private void LoadAsync(int idPatient)
        {
            // A fresh DataSet discards rows and pending edits from any earlier load.
            ds = new Patients();

            pacjenciTableAdapter tapacjenci = new pacjenciTableAdapter();
            tapacjenci.Connection = icp.Connection;
            tapacjenci.FillById(ds.pacjenci, idPatient);
            // No stored patient with this id yields a new patient row in its place.
            if (ds.pacjenci.Rows.Count == 0) CreateNewPatient();

            contactsTableAdapter tacontacts = new contactsTableAdapter();
            tacontacts.Connection = icp.Connection;
            tacontacts.FillByPatientId(ds.contacts, idPatient);

            patients_extensionTableAdapter tapatients_extension = new patients_extensionTableAdapter();
            tapatients_extension.Connection = icp.Connection;
            tapatients_extension.FillByPatientId(ds.patients_extension, (int)PacjenciRow["id"]);

            if (ds.patients_extension.Rows.Count == 0)
            {
                CreateNewPatientExtensionData();
            }

            // Snapshot taken after placeholders are added, so a fresh load reports no changes.
            serializeAccepsDs = GetSerializeDs(ds);
            OnPropertyChanged(nameof(HasChanges));
            NotifyObjectChanged();

            DataIsLoadedSaved?.Invoke(this, "LOADED");
        }

        public void Load(int idPatient)
        {
            LoadAsync(idPatient);
        }

        public bool Save()
        {
            // Walks backwards because rows are removed while iterating; contacts still Unchanged
            // with a negative id are placeholders nobody edited and are not saved.
            for (int i = ds.contacts.Count - 1; i >= 0; i--)
            {
                Patients.contactsRow row = ds.contacts[i];
                if (row.RowState == DataRowState.Unchanged && row.id < 0)
                {
                    row.Delete();
                    ds.contacts.Rows.Remove(row);
                }
            }

            Patients.patients_extensionRow patient_extension_data = PatientsExtensionRow?.Row as Patients.patients_extensionRow;
            if (patient_extension_data != null && patient_extension_data.id < 0 && PatientsExtensionRow.Row.RowState == DataRowState.Unchanged)
            {
                if (ds.contacts.Any(x => x.RowState != DataRowState.Deleted && x.RowState != DataRowState.Deleted))
                {
                    if (patient_extension_data != null && patient_extension_data.RowState == DataRowState.Unchanged && patient_extension_data.id < 0)
                    {
                        patient_extension_data.Delete();
                        ds.patients_extension.Rows.Remove(patient_extension_data);
                    }
                }
            }

            // Rows with a negative id are treated as not yet stored: resetting them to Added makes
            // the adapter insert them, including edited placeholders that were accepted at
            // creation and would otherwise go out as updates.
            foreach (DataTable table in ds.Tables)
            {
                foreach (DataRow row in table.Rows)
                {
                    if (row.RowState != DataRowState.Deleted && row.RowState != DataRowState.Detached && row.Table.Columns.Contains("id"))
                    {
                        if (int.TryParse(row["id"]?.ToString(), out int val) && val < 0)
                        {
                            row.AcceptChanges();
                            row.SetAdded();
                        }
                    }
                }
            }

            var activePatients = ds.pacjenci.Where(x => x.RowState != DataRowState.Deleted && x.RowState != DataRowState.Detached);
            // Setting updated_date marks every active patient row Modified, so it is written even
            // if nothing else changed.
            foreach (Patients.pacjenciRow patient in activePatients)
            {
                patient.updated_date = icp.GetUTCDateTime();
            }

            // Patients are written first and the extension last, since the extension row carries
            // references to the patient and the contacts.
            pacjenciTableAdapter tapacjenci = new pacjenciTableAdapter();
            tapacjenci.Connection = icp.Connection;
            tapacjenci.Update(ds.pacjenci);

            contactsTableAdapter tacontacts = new contactsTableAdapter();
            tacontacts.Connection = icp.Connection;
            tacontacts.Update(ds.contacts);

            patients_extensionTableAdapter tapatients_extension = new patients_extensionTableAdapter();
            tapatients_extension.Connection = icp.Connection;
            tapatients_extension.Update(ds.patients_extension);

            DataIsLoadedSaved?.Invoke(this, "SAVED");

            // Snapshot retaken after writing, so HasChanges compares against the saved state.
            serializeAccepsDs = GetSerializeDs(ds);
            NotifyObjectChanged();

            return true;
        }

        private void NotifyObjectChanged()
        {
            // Each notification makes bound views re-read the getters, which can create
            // placeholder rows.
            OnPropertyChanged(nameof(PacjenciRow));
            OnPropertyChanged(nameof(PatientsExtensionRow));
            OnPropertyChanged(nameof(MotherContactRow));
            OnPropertyChanged(nameof(FatherContactRow));
            OnPropertyChanged(nameof(TutorContactRow));
            OnPropertyChanged(nameof(EstablishmentContactRow));
            OnPropertyChanged(nameof(OtherAddressContactRow));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Wysyła sygnału powiadomienia o aktualizacji.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private string GetSerializeDs(DataSet dataSet)
        {
            using (Stream stream = new MemoryStream())
            {

                // With no write mode given, WriteXml emits current row values without schema, so
                // the text reflects data rather than row states.
                dataSet.WriteXml(stream);
                stream.Flush();
                using (StreamReader sr = new StreamReader(stream))
                {
                    // Rewinds after writing; reading from the end position would yield nothing.
                    sr.BaseStream.Position = 0;
                    return sr.ReadToEnd();
                }
            }
        }
    }
}
