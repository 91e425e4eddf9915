using System.Collections.Generic;
using System.Data;
using BridaZa.Documents.General.Interface;

namespace BridaZa.Documents.General
{
    /// <summary>
    /// The study's parameters (a choice made for the whole study, such as its path or phone
    /// system), read from the study row when the study is loaded and written back before it is
    /// saved; by default as JSON.
    /// </summary>
    public partial class BadanieViewModel
    {
        public IDocumentParameter Parameters { get; protected set; }

        /// <summary>
        /// The study's parameters of the kind its type keeps (made when the study has none yet).
        /// </summary>
        public T GetParameter<T>() where T : class, IDocumentParameter, new()
        {
            if (Parameters == null)
                CreateParameterIfIsNull();
            if (Parameters == null)
                Parameters = new T();
            return Parameters as T;
        }

        /// <summary>
        /// Makes the parameters of the study's kind when it has none; a type with parameters
        /// overrides it.
        /// </summary>
        protected virtual void CreateParameterIfIsNull()
        {
        }

        /// <summary>
        /// Reads the parameters from the study row; a type with parameters overrides it.
        /// </summary>
        protected virtual void ReadParameters(DataRowView row)
        {
        }

        /// <summary>
        /// Writes the parameters into the study row, as JSON.
        /// </summary>
        protected virtual void SaveParameters()
        {
            if (BadanieRowView != null && Parameters != null)
                BadanieRowView["parameters"] = Newtonsoft.Json.JsonConvert.SerializeObject(Parameters);
        }

        /// <summary>
        /// The patient's data the study row takes over when its patient is chosen (each column with
        /// the flag the study gives it).
        /// </summary>
        protected virtual IEnumerable<KeyValuePair<string, bool>> ListOfUpdateDataField()
        {
            yield return new KeyValuePair<string, bool>("imie", true);
            yield return new KeyValuePair<string, bool>("nazwisko", true);
            yield return new KeyValuePair<string, bool>("pesel", true);
            yield return new KeyValuePair<string, bool>("data_urodzenia", true);
        }

        internal IEnumerable<KeyValuePair<string, bool>> UpdateDataFields => ListOfUpdateDataField();

        /// <summary>
        /// Takes the patient's data (UpdateDataFields) into the study row and the child's age, as
        /// the patient card does; false when the study has no row or its patient is not found, true
        /// for a study with no patient.
        /// </summary>
        protected internal bool TakePatientData()
        {
            if (CurrentBadanieRow == null)
                return false;
            if (!PatientID.HasValue)
                return true;
            var patients = new badanieDataSet.pacjenciDataTable();
            new badanieDataSetTableAdapters.pacjenciTableAdapter { Connection = ConnectionProvider.GetConnection() }.FillById(patients, PatientID.Value);
            if (patients.Count == 0)
                return false;
            foreach (var field in UpdateDataFields)
                if (patients.Columns.Contains(field.Key) && CurrentBadanieRow.Table.Columns.Contains(field.Key))
                    CurrentBadanieRow[field.Key] = patients[0][field.Key];
            WiekMetrykalnyAccept();
            return true;
        }
    }
}
