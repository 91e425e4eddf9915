/*
 * Update step that turns branch-based access into patient groups. It first copies patient–employee
 * pairs from patient_employee_profession into patient_employee. It then makes one patient_group
 * per branch that appears in either access table, and links employees and patients to those groups
 * through patient_group_to_employee and patient_group_to_patient. Each source is read in pages of
 * `interval` rows, and each page is saved with its own SaveDataToDB call. Three lists of id pairs
 * remember the links already written, so duplicates across pages are skipped.
 */
using DalbeBex.Controls.ProgressBar;
using BridaZa.Stuff.Providers.Database;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace BridaZa.Database.Update.ExtensiveUpdateFunctions
{
    internal class UpdateFrom95To96 : Primitive.UpdateFunction
    {
        /// <summary>
        /// Counter for the document_id of new groups. It starts at 1 and rises once per group
        /// created.
        /// </summary>
        private int _groupId = 1;
        int interval = 1000;
        /// <summary>
        /// Pairs of (patient or employee id, group or employee id) already queued for saving.
        /// Contains does a linear search over them.
        /// </summary>
        private List<KeyValuePair<int, int>> _listRefPatientGroupPatient = new List<KeyValuePair<int, int>>();
        private List<KeyValuePair<int, int>> _listRefPatientGroupEmployee = new List<KeyValuePair<int, int>>();
        private List<KeyValuePair<int, int>> _listRefPatientEmployee = new List<KeyValuePair<int, int>>();
        public UpdateFrom95To96(ProgressBarModelView progressBarModelView, IConnectionParameters cp) : base(progressBarModelView, cp) { }

        public override void Update()
        {
            // Profession rows are paged by id range, so the page count comes from the largest id
            // rather than the row count. For example, a max id of 2500 gives ceiling(2.5) = 3
            // pages, covering ids 1–1000, 1001–2000 and 2001–3000. An empty table gives 0 pages.
            int elemsCountEmpProf = (int)Math.Ceiling(GetMaxIdValue("patient_employee_profession") / (double)interval);
            // The branch-access tables are paged by OFFSET, so their page count comes from
            // COUNT(*). For example, 1001 rows give 2 pages.
            int elemsCountEmpBranch = (int)Math.Ceiling(Convert.ToDouble(LoadDataFromDB("SELECT COUNT(*) FROM employee_branch_access").Rows[0][0]) / interval);
            int elemsCountPatientBranch = (int)Math.Ceiling(Convert.ToDouble(LoadDataFromDB("SELECT COUNT(*) FROM patient_branch_access").Rows[0][0]) / interval);

            ProgressBarModelView.Minimum = 0;
            // The maximum is the sum of all pages, but each loop below sets Value from its own
            // index starting at 1.
            ProgressBarModelView.Maximum = elemsCountEmpProf + elemsCountEmpBranch + elemsCountPatientBranch;

            UpdateEmployeeProfession(interval, elemsCountEmpProf);
            // UNION already removes duplicates, so this yields each branch once. When there are no
            // branches, group creation and linking are skipped.
            DataTable uniqBranch = LoadDataFromDB("SELECT DISTINCT ref_dict_branch FROM ( SELECT ref_dict_branch FROM patient_branch_access UNION SELECT ref_dict_branch FROM employee_branch_access) as none");
            if (uniqBranch is not null && uniqBranch.Rows.Count > 0)
            {
                // The returned table holds both existing and new groups. The new ones carry ids
                // read back from SCOPE_IDENTITY, which the linking steps look up by branch.
                DataTable groups = CreateNewGroups(uniqBranch);

                UpdateEmployeeRelationToPatientGroup(groups, elemsCountEmpBranch);

                UpdatePatientRelationToPatientGroup(groups, elemsCountPatientBranch);
            }
        }

        private void UpdatePatientRelationToPatientGroup(DataTable groups, int count)
        {
            for (int i = 0; i < count; i++)
            {
                // TOP(0) yields an empty table with the target schema and the TableName that
                // SaveDataToDB needs.
                DataTable saveTable = LoadDataFromDB("SELECT TOP(0) * FROM patient_group_to_patient");
                ProgressBarModelView.Value = i + 1;
                // The fixed ORDER BY keeps OFFSET pages stable. Page i covers rows i*1000 through
                // i*1000+999.
                DataTable loaded = LoadDataFromDB($"SELECT * FROM patient_branch_access ORDER BY ref_patient, ref_dict_branch OFFSET {i * interval} ROWS FETCH NEXT {interval} ROWS ONLY");
                if (loaded.Rows.Count == 0) continue;

                foreach (DataRow rowRead in loaded.Rows)
                {
                    // Finds the group created for this access row's branch. Rows whose branch has
                    // no group are skipped.
                    DataRow new_row = groups.AsEnumerable().FirstOrDefault(x => Equals(x["ref_dict_branch"], rowRead["ref_dict_branch"]));
                    if (new_row is null) continue;

                    KeyValuePair<int, int> keyValuePair = new KeyValuePair<int, int>((int)rowRead["ref_patient"], (int)new_row["id"]);
                    // The same patient–group pair from an earlier row or page is written only
                    // once.
                    if (_listRefPatientGroupPatient.Contains(keyValuePair)) continue;
                    
                    _listRefPatientGroupPatient.Add(keyValuePair);

                    DataRow rowToSave = saveTable.NewRow();
                    rowToSave["ref_patient"] = rowRead["ref_patient"];
                    rowToSave["ref_group"] = new_row["id"];
                    saveTable.Rows.Add(rowToSave);
                }

                // Passing a null key skips the identity read-back on insert.
                SaveDataToDB(saveTable, null);
            }
        }

        /// <summary>
        /// Same paging and de-duplication as the patient version, applied to employee_branch_access
        /// and patient_group_to_employee.
        /// </summary>
        private void UpdateEmployeeRelationToPatientGroup(DataTable groups, int count)
        {
            for (int i = 0; i < count; i++)
            {
                DataTable saveTable = LoadDataFromDB("SELECT TOP(0) * FROM patient_group_to_employee");
                ProgressBarModelView.Value = i + 1;
                DataTable loaded = LoadDataFromDB($"SELECT * FROM employee_branch_access ORDER BY ref_employee, ref_dict_branch OFFSET {i * interval} ROWS FETCH NEXT {interval} ROWS ONLY");

                if (loaded.Rows.Count == 0) continue;

                foreach (DataRow rowRead in loaded.Rows)
                {
                    DataRow new_row = groups.AsEnumerable().FirstOrDefault(x => Equals(x["ref_dict_branch"], rowRead["ref_dict_branch"]));
                    if (new_row is null) continue;

                    KeyValuePair<int, int> keyValuePair = new KeyValuePair<int, int>((int)rowRead["ref_employee"], (int)new_row["id"]);
                    if (_listRefPatientGroupEmployee.Contains(keyValuePair)) continue;

                    _listRefPatientGroupEmployee.Add(keyValuePair);

                    DataRow rowToSave = saveTable.NewRow();
                    rowToSave["ref_employee"] = rowRead["ref_employee"];
                    rowToSave["ref_group"] = new_row["id"];
                    saveTable.Rows.Add(rowToSave);
                }

                SaveDataToDB(saveTable, null);
            }
        }

        private DataTable CreateNewGroups(DataTable uniqBranch)
        {
            GetMaxIdValue("patient_group");
            DataTable savedTable = LoadDataFromDB("SELECT * FROM patient_group");
            foreach(DataRow row in uniqBranch.Rows) 
            {
                // The single column of uniqBranch is the branch id, cast to int.
                int idBranch = (int)row[0];
                // The existing-group check compares the branch id with ref_dict_branch.
                if (!savedTable.AsEnumerable().Any(x => x.Field<int?>("ref_dict_branch") == idBranch))
                {
                    // A new group is added only for branches that have no patient_group yet, so
                    // rerunning the step does not duplicate groups.
                    DataRow newRow = savedTable.NewRow();
                    newRow["ref_dict_branch"] = idBranch;
                    newRow["status"] = 1;
                    newRow["priority"] = 0;
                    // Successive new groups get "1/Akt94", "2/Akt94" and so on.
                    newRow["document_id"] = $"{_groupId}/Akt94";
                    newRow["wrote"] = "Aktualizacja BridaZa";
                    newRow["attention_for_patient"] = "Powyższe dane zostały utworzone na podstawie poprzedniej konfiguracji programu BridaZa, podczas aktualizacji programu BridaZa.";
                    newRow["attention_for_access"] = newRow["attention_for_patient"];
                    savedTable.Rows.Add(newRow);
                    _groupId++;
                }
            }
            // Uses the default "id" key, so inserted groups receive their generated ids in
            // savedTable before it is returned.
            SaveDataToDB(savedTable);
            return savedTable;
        }

        /// <summary>
        /// The interval parameter shadows the field with the same name. Update passes the field's
        /// value.
        /// </summary>
        private void UpdateEmployeeProfession(int interval, int elemsCountEmpProf)
        {
            for (int i = 0; i < elemsCountEmpProf; i++)
            {
                DataTable saveTable = LoadDataFromDB("SELECT TOP(0) * FROM patient_employee");
                ProgressBarModelView.Value = i + 1;
                // Page i takes pep.id in the range (i*1000, (i+1)*1000], joined to
                // employee_profession to get the employee behind each profession.
                DataTable loaded = LoadDataFromDB($"SELECT pep.ref_patient, ep.ref_employee FROM patient_employee_profession pep, employee_profession ep where pep.ref_employee_profession = ep.id AND pep.id > {i * interval}" +
                                                    $" AND pep.id <= {(i + 1) * interval}");
                foreach (DataRow rowRead in loaded.Rows)
                {
                    KeyValuePair<int, int> keyValuePair = new KeyValuePair<int, int>((int)rowRead["ref_patient"], (int)rowRead["ref_employee"]);
                    // Skips a patient–employee pair that was already queued in this or an earlier
                    // page.
                    if (_listRefPatientEmployee.Contains(keyValuePair)) continue;

                    _listRefPatientEmployee.Add(keyValuePair);
                    DataRow rowToSave = saveTable.NewRow();
                    rowToSave["ref_patient"] = rowRead["ref_patient"];
                    rowToSave["ref_employee"] = rowRead["ref_employee"];
                    saveTable.Rows.Add(rowToSave);
                }

                // A page with no source rows is not saved. A page whose rows were all duplicates
                // still calls SaveDataToDB with an empty table.
                if (loaded.Rows.Count == 0) continue;

                SaveDataToDB(saveTable, null);
            }
        }
    }
}
