using DalbeBex.MVVM;
using DalbeBex.Resources.Lang.TextDict;
using BridaZa.Authentication.Data;
using BridaZa.Authentication.Properties;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Providers.Users;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Linq;

namespace BridaZa.Authentication.Users.ChangeFunctionality
{
	/// <summary>
	/// The grid has one row per functionality and one column per role. Each cell holds a
	/// DataRowView into tableFunctValue, so edits made in the grid land directly in the rows that
	/// are saved.
	/// </summary>
	public class FunctionalityModelView : BindableBase
	{
		private IDatabaseProvider databaseProvider;

		private const string colFunctionality = "Functionality";
		private const string colId = "Id";						
		private const string colGroup = "Group";
		private const string colRef_IdRole = "Ref_IdRole";
		private const string colValue = "Value";
		private const string colName = "Name";
		private const string colIsEditable = "IsEditable";

		private DataSets.UserPrincipalRoleDataTable tableRole;
		private DataSets.UserPrincipalValueDataTable tableFunctValue;

		public DataView Functionalities => functionalities?.DefaultView;
		private DataTable functionalities;

		public System.Windows.Input.ICommand SaveCommand { get; }
		public System.Windows.Input.ICommand DefaultCommand { get; }

		/// <summary>Lista wierszy o stuiuacjach di których nie zapisano żadnej funkcjonalności do bazy</summary>
		private List<DataRow> rowsEmpty;

		public FunctionalityModelView(IDatabaseProvider databaseProvider)
        {
			this.databaseProvider = databaseProvider;

			SaveCommand = new RelayCommand(SaveExecute);
			DefaultCommand = new RelayCommand(DefaultExecute);
		}

        /// <summary>Wczytaj dane z bazy danych o dostępnych funkcjonalnościach dla ról</summary>
		public void LoadData()
		{
			var serviceDataSet = new ServiceDataSet(this.databaseProvider);
			this.tableRole = serviceDataSet.GetAllRoleTable();
			this.tableFunctValue = serviceDataSet.GetAllFunctionalityValues();
			this.tableFunctValue.RowChanged += TableFunctValue_RowChanged;

			var funcDataTable = new DataTable();

			funcDataTable.Columns.Add(colFunctionality, typeof(string)).ReadOnly = true;
			funcDataTable.Columns.Add(colId, typeof(int)).ReadOnly = true;
			funcDataTable.Columns.Add(colGroup, typeof(string)).ReadOnly = true;

			foreach (DataRow rowRole in tableRole.Rows)
			{
				// Role names become column names. Two roles with the same name would make
				// Columns.Add throw a DuplicateNameException.
				funcDataTable.Columns.Add(rowRole[colName].ToString(), typeof(DataRowView));
			}

			var datatable = Enum.GetValues(typeof(Stuff.Providers.Users.Functionalities))
				.Cast<Stuff.Providers.Users.Functionalities>()
				.Where(x => x != 0).Distinct().ToArray();
			rowsEmpty = new List<DataRow>();
			// The zero value of the enum gets no row.
			foreach (Functionalities func in datatable.Where(x => x != 0))
			{
				DataRow newRowFunct = funcDataTable.NewRow();
				newRowFunct[colFunctionality] = GetFunctionalityFullName(func);
				newRowFunct[colId] = (int)func;

				funcDataTable.Rows.Add(newRowFunct);
				foreach (DataSets.UserPrincipalRoleRow rowRole in tableRole.Rows)
				{
					// SingleOrDefault throws if a role has more than one stored value for the same
					// functionality.
					var rowFunctValue = tableFunctValue.DefaultView
						.Cast<DataRowView>().SingleOrDefault(x => object.Equals(x[colRef_IdRole], rowRole[colId])
							&& ((int)x[colFunctionality]) == (int)func);

					if (rowFunctValue == null)
					{
						var newRowFunctValue = (DataSets.UserPrincipalValueRow)tableFunctValue.NewRow();
						newRowFunctValue[colRef_IdRole] = rowRole[colId];
						newRowFunctValue[colFunctionality] = (int)func;
						newRowFunctValue.UserPrincipalRoleRow = rowRole;
						tableFunctValue.Rows.Add(newRowFunctValue);
						// AcceptChanges marks the placeholder row Unchanged, so it counts as a
						// change only once it is edited.
						newRowFunctValue.AcceptChanges();

						// This lookup assumes the default view is neither sorted nor filtered.
						// Only then does a position in the view match the position in Rows.
						newRowFunct[rowRole[colName].ToString()] = tableFunctValue.DefaultView[tableFunctValue.Rows.IndexOf(newRowFunctValue)];
						rowsEmpty.Add(newRowFunctValue);
					}
					else
					{
						newRowFunct[rowRole[colName].ToString()] = rowFunctValue;
					}
				}
			}

			foreach (DataRow rowRole in tableRole.Rows)
			{
				DataColumn col = funcDataTable.Columns[rowRole[colName].ToString()];
				if (col != null)
					col.ReadOnly = !(bool)rowRole[colIsEditable];
			}

			functionalities = funcDataTable;
			RaisePropertyChanged(nameof(Functionalities));
		}

		/* tableFunctValue dla funkcjonalności 411 zawsze ma mieć wartość true */
		private void TableFunctValue_RowChanged(object sender, DataRowChangeEventArgs e)
		{
			// Functionality 411 is forced back to true. The assignment raises RowChanged again,
			// but the value is then true, so the handler does not repeat.
			if(e.Action == DataRowAction.Change && object.Equals(e.Row[colFunctionality], 411) && object.Equals(e.Row[colValue], false))
            {
				e.Row[colValue] = true;
            }
        }

		/// <summary>Funkcja określa czy do wypełnienia w siatce nazwy kolumny </summary>
		/// <param name="name">nazwa kolumny</param>
		/// <returns>True: jeżeli nie jest do wypełnienia False: jeżeli jest do wypełnienia</returns>
		public bool DontShowColumn(string name) => name == colId || name == colGroup;

		/// <summary>Zapisanie danych do bazy danych</summary>
		private void SaveExecute()
		{
			var changes = tableFunctValue.GetChanges();

			// Nothing is written when no row has changed.
			if (changes != null && changes.Rows.Count > 0)
			{
				// The loop walks backwards because rows may be removed along the way.
				for (int row = tableFunctValue.Rows.Count-1; row >=0 ; row--)
                {
					var rowTable = (DataSets.UserPrincipalValueRow)tableFunctValue.Rows[row];
					if (rowsEmpty.Contains(rowTable))
					{ //Wiersze dodane 'sztucznie' dla wyświetlenia wszystkich wartości w siatce, nie dla zapisu w bazie danych
						// A placeholder without a value stays unchanged, so its cell still edits
						// it for a later save. One that was given a value is marked Added, so it
						// is inserted instead of updated; from then on it is a stored row.
						if (rowTable.IsValueNull())
						{
							rowTable.RejectChanges();
						}
						else
						{
							rowTable.AcceptChanges();
							rowTable.SetAdded();
							rowsEmpty.Remove(rowTable);
						}
					}
					else
					{
						// A stored row with neither a value nor a default is deleted from the
						// database on save.
						if (rowTable.IsValueNull() && rowTable.IsDefaultNull())
						{
							rowTable.Delete();
						}
					}
				}

				var serviceDataSet = new ServiceDataSet(this.databaseProvider);
				serviceDataSet.SaveFunctionalityValues(tableFunctValue);
			}
		}

		/// <summary>Przywrócenie ustawień z tabeli default</summary>
		private void DefaultExecute()
		{
			throw new Exception("Funkcja nie jest zaimplementowana.");
		}

		#region  String functionalities resources method
		public static string GetFunctionalityFullName(Functionalities functionality)
		{
			string functionalityText = LanguageDict.GetText(Resources.Language.ResourcesPrefix.LANGUAGE_PREFIX_FUNCTIONALITIES + functionality.ToString());
			// When no translation exists, the enum name is shown instead.
			return functionalityText != "No Label." ? functionalityText : functionality.ToString();
		}
		#endregion Roles display methods
	}

}
