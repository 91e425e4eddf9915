using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Diagnostics;

namespace KDictionaries.Database.KDictionariesDataSetTableAdapters
{
    [DesignerCategory("code")]
    [ToolboxItem(true)]
    [DataObject(true)]
    [Designer("Microsoft.VSDesigner.DataSource.Design.TableAdapterDesigner, Microsoft.VSDesigner, Version=10.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [HelpKeyword("vs.data.TableAdapter")]
    public class DictAgeGroupTableAdapter : Component
    {
        private const string GeneratorName = "System.Data.Design.TypedDataSetGenerator";
        private const string GeneratorVersion = "16.0.0.0";

        private SqlDataAdapter _adapter;
        private SqlConnection _connection;
        private SqlTransaction _transaction;
        private SqlCommand[] _commandCollection;
        private bool _clearBeforeFill;

        [DebuggerNonUserCode]
        [GeneratedCode(GeneratorName, GeneratorVersion)]
        public DictAgeGroupTableAdapter()
        {
            ClearBeforeFill = true;
        }

        [DebuggerNonUserCode]
        [GeneratedCode(GeneratorName, GeneratorVersion)]
        protected internal SqlDataAdapter Adapter
        {
            get
            {
                if (_adapter == null)
                    InitAdapter();
                return _adapter;
            }
        }

        [DebuggerNonUserCode]
        [GeneratedCode(GeneratorName, GeneratorVersion)]
        internal SqlConnection Connection
        {
            get
            {
                if (_connection == null)
                    InitConnection();
                return _connection;
            }
            set
            {
                _connection = value;
                if (Adapter.InsertCommand != null)
                    Adapter.InsertCommand.Connection = value;
                if (Adapter.DeleteCommand != null)
                    Adapter.DeleteCommand.Connection = value;
                if (Adapter.UpdateCommand != null)
                    Adapter.UpdateCommand.Connection = value;
                for (var index = 0; index < CommandCollection.Length; index++)
                {
                    if (CommandCollection[index] != null)
                        CommandCollection[index].Connection = value;
                }
            }
        }

        [DebuggerNonUserCode]
        [GeneratedCode(GeneratorName, GeneratorVersion)]
        internal SqlTransaction Transaction
        {
            get { return _transaction; }
            set
            {
                _transaction = value;
                for (var index = 0; index < CommandCollection.Length; index++)
                    CommandCollection[index].Transaction = _transaction;
                if (Adapter != null && Adapter.DeleteCommand != null)
                    Adapter.DeleteCommand.Transaction = _transaction;
                if (Adapter != null && Adapter.InsertCommand != null)
                    Adapter.InsertCommand.Transaction = _transaction;
                if (Adapter != null && Adapter.UpdateCommand != null)
                    Adapter.UpdateCommand.Transaction = _transaction;
            }
        }

        [DebuggerNonUserCode]
        [GeneratedCode(GeneratorName, GeneratorVersion)]
        protected SqlCommand[] CommandCollection
        {
            get
            {
                if (_commandCollection == null)
                    InitCommandCollection();
                return _commandCollection;
            }
        }

        [DebuggerNonUserCode]
        [GeneratedCode(GeneratorName, GeneratorVersion)]
        public bool ClearBeforeFill
        {
            get { return _clearBeforeFill; }
            set { _clearBeforeFill = value; }
        }

        private static SqlParameter CreateParameter(string name, SqlDbType type, int size, string sourceColumn, DataRowVersion version)
        {
            return new SqlParameter(name, type, size, ParameterDirection.Input, 0, 0, sourceColumn, version, false, null, "", "", "");
        }

        [DebuggerNonUserCode]
        [GeneratedCode(GeneratorName, GeneratorVersion)]
        private void InitAdapter()
        {
            _adapter = new SqlDataAdapter();
            var mapping = new DataTableMapping
            {
                SourceTable = "Table",
                DataSetTable = "DictAgeGroup"
            };
            mapping.ColumnMappings.Add("id", "id");
            mapping.ColumnMappings.Add("name", "name");
            mapping.ColumnMappings.Add("age_from", "age_from");
            mapping.ColumnMappings.Add("age_to", "age_to");
            _adapter.TableMappings.Add(mapping);

            var deleteCommand = new SqlCommand
            {
                Connection = Connection,
                CommandText = "DELETE FROM [dict_age_group] WHERE (([id] = @Original_id) AND ([name] = @Original_name) AND ([age_from] = @Original_age_from) AND ([age_to] = @Original_age_to))",
                CommandType = CommandType.Text
            };
            deleteCommand.Parameters.Add(CreateParameter("@Original_id", SqlDbType.Int, 0, "id", DataRowVersion.Original));
            deleteCommand.Parameters.Add(CreateParameter("@Original_name", SqlDbType.NVarChar, 0, "name", DataRowVersion.Original));
            deleteCommand.Parameters.Add(CreateParameter("@Original_age_from", SqlDbType.Int, 0, "age_from", DataRowVersion.Original));
            deleteCommand.Parameters.Add(CreateParameter("@Original_age_to", SqlDbType.Int, 0, "age_to", DataRowVersion.Original));
            _adapter.DeleteCommand = deleteCommand;

            var insertCommand = new SqlCommand
            {
                Connection = Connection,
                CommandText = "INSERT INTO [dict_age_group] ([name], [age_from], [age_to]) VALUES (@name, @age_from, @age_to);\r\nSELECT id, name, age_from, age_to FROM dict_age_group WHERE (id = SCOPE_IDENTITY())",
                CommandType = CommandType.Text
            };
            insertCommand.Parameters.Add(CreateParameter("@name", SqlDbType.NVarChar, 0, "name", DataRowVersion.Current));
            insertCommand.Parameters.Add(CreateParameter("@age_from", SqlDbType.Int, 0, "age_from", DataRowVersion.Current));
            insertCommand.Parameters.Add(CreateParameter("@age_to", SqlDbType.Int, 0, "age_to", DataRowVersion.Current));
            _adapter.InsertCommand = insertCommand;

            var updateCommand = new SqlCommand
            {
                Connection = Connection,
                CommandText = "UPDATE [dict_age_group] SET [name] = @name, [age_from] = @age_from, [age_to] = @age_to WHERE (([id] = @Original_id) AND ([name] = @Original_name) AND ([age_from] = @Original_age_from) AND ([age_to] = @Original_age_to));\r\nSELECT id, name, age_from, age_to FROM dict_age_group WHERE (id = @id)",
                CommandType = CommandType.Text
            };
            updateCommand.Parameters.Add(CreateParameter("@name", SqlDbType.NVarChar, 0, "name", DataRowVersion.Current));
            updateCommand.Parameters.Add(CreateParameter("@age_from", SqlDbType.Int, 0, "age_from", DataRowVersion.Current));
            updateCommand.Parameters.Add(CreateParameter("@age_to", SqlDbType.Int, 0, "age_to", DataRowVersion.Current));
            updateCommand.Parameters.Add(CreateParameter("@Original_id", SqlDbType.Int, 0, "id", DataRowVersion.Original));
            updateCommand.Parameters.Add(CreateParameter("@Original_name", SqlDbType.NVarChar, 0, "name", DataRowVersion.Original));
            updateCommand.Parameters.Add(CreateParameter("@Original_age_from", SqlDbType.Int, 0, "age_from", DataRowVersion.Original));
            updateCommand.Parameters.Add(CreateParameter("@Original_age_to", SqlDbType.Int, 0, "age_to", DataRowVersion.Original));
            updateCommand.Parameters.Add(CreateParameter("@id", SqlDbType.Int, 4, "id", DataRowVersion.Current));
            _adapter.UpdateCommand = updateCommand;
        }

        [DebuggerNonUserCode]
        [GeneratedCode(GeneratorName, GeneratorVersion)]
        private void InitConnection()
        {
            _connection = new SqlConnection
            {
                ConnectionString = "Data Source=(localdb)\\v11.0;Initial Catalog=C:\\ProgramData\\Solveno\\BridaZa\\bridazaTRUNK.mdf;Integrated Security=True"
            };
        }

        [DebuggerNonUserCode]
        [GeneratedCode(GeneratorName, GeneratorVersion)]
        private void InitCommandCollection()
        {
            _commandCollection = new SqlCommand[2];
            _commandCollection[0] = new SqlCommand
            {
                Connection = Connection,
                CommandText = "SELECT        dict_age_group.*\r\nFROM            dict_age_group",
                CommandType = CommandType.Text
            };
            _commandCollection[1] = new SqlCommand
            {
                Connection = Connection,
                CommandText = "SELECT COUNT(*) FROM dict_age_group",
                CommandType = CommandType.Text
            };
        }

        [DebuggerNonUserCode]
        [GeneratedCode(GeneratorName, GeneratorVersion)]
        [HelpKeyword("vs.data.TableAdapter")]
        [DataObjectMethod(DataObjectMethodType.Fill, true)]
        public virtual int Fill(KDictionariesDataSet.DictAgeGroupDataTable dataTable)
        {
            Adapter.SelectCommand = CommandCollection[0];
            if (ClearBeforeFill)
                dataTable.Clear();
            return Adapter.Fill(dataTable);
        }

        [DebuggerNonUserCode]
        [GeneratedCode(GeneratorName, GeneratorVersion)]
        [HelpKeyword("vs.data.TableAdapter")]
        public virtual int Update(KDictionariesDataSet.DictAgeGroupDataTable dataTable)
        {
            return Adapter.Update(dataTable);
        }

        [DebuggerNonUserCode]
        [GeneratedCode(GeneratorName, GeneratorVersion)]
        [HelpKeyword("vs.data.TableAdapter")]
        public virtual int Update(KDictionariesDataSet dataSet)
        {
            return Adapter.Update(dataSet, "DictAgeGroup");
        }

        [DebuggerNonUserCode]
        [GeneratedCode(GeneratorName, GeneratorVersion)]
        [HelpKeyword("vs.data.TableAdapter")]
        public virtual int Update(DataRow dataRow)
        {
            return Adapter.Update(new[] { dataRow });
        }

        [DebuggerNonUserCode]
        [GeneratedCode(GeneratorName, GeneratorVersion)]
        [HelpKeyword("vs.data.TableAdapter")]
        public virtual int Update(DataRow[] dataRows)
        {
            return Adapter.Update(dataRows);
        }

        [DebuggerNonUserCode]
        [GeneratedCode(GeneratorName, GeneratorVersion)]
        [HelpKeyword("vs.data.TableAdapter")]
        public virtual int? GetCount()
        {
            var command = CommandCollection[1];
            var previousState = command.Connection.State;
            if ((command.Connection.State & ConnectionState.Open) != ConnectionState.Open)
                command.Connection.Open();

            object result;
            try
            {
                result = command.ExecuteScalar();
            }
            finally
            {
                if (previousState == ConnectionState.Closed)
                    command.Connection.Close();
            }

            if (result == null || result is DBNull)
                return null;
            return (int)result;
        }
    }
}
