/*
 * Reads and writes typed values in DataRow columns for bindable view models. On write, null
 * becomes DBNull and a change notification is raised under the calling member's name. On read,
 * DBNull comes back as default(T). The DataRowView and column-name overloads all resolve to the
 * DataRow/DataColumn setter, which does every check. Null, deleted or detached rows are ignored:
 * setters return false and getters return default(T).
 */
using DalbeBex.MVVM.Validator;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;

namespace DalbeBex.MVVM
{
    public class BindableDataRow : ValidationBindableBase, INotifyDataErrorInfo
    {
        protected virtual bool SetProperty<T>(DataRow row, DataColumn column, T value, [CallerMemberName] string memberName = null)
        {
            if (row == null || row.RowState == DataRowState.Deleted || row.RowState == DataRowState.Detached)
                return false;
            
            // T passes if it equals the column type or has it as a generic argument, e.g. int? for
            // an Int32 column. A null value skips the check because it is stored as DBNull.
            if (!typeof(T).GenericTypeArguments.Contains(column.DataType) && typeof(T) != column.DataType && value != null)
                throw new ArgumentException($"Oczekiwano wartości typu {column.DataType}, a otrzymano typu {typeof(T)}", nameof(value));
            
            // A null written over DBNull, or a value equal to the stored one, returns false with
            // no write and no notification.
            if (row[column] is DBNull)
            {
                if (value == null)
                    return false;
            }
            else if (EqualityComparer<T>.Default.Equals((T)row[column], value))
                return false;

            if (value == null)
                row[column] = DBNull.Value;
            else
                row[column] = value;


            // The name comes from CallerMemberName, so a property setter notifies under its own
            // name. A null or blank name writes without notifying.
            if (!string.IsNullOrWhiteSpace(memberName))
            {
                RaisePropertyChanged(memberName);
            }

            return true;
        }

        protected virtual bool SetProperty<T>(DataRow row, string columnName, T value, [CallerMemberName] string memberName = null)
        {
            if (row == null || row.RowState == DataRowState.Deleted || row.RowState == DataRowState.Detached)
                return false;
            
            // Exact, case-sensitive match on the column name. An unknown name returns false and
            // nothing is written.
            DataColumn column = row.Table?.Columns?.Cast<DataColumn>()?.FirstOrDefault(x => x.ColumnName == columnName);
            if (column != null)
                return SetProperty(row, column, value, memberName);
            else
                return false;
        }

        protected virtual bool SetProperty<T>(DataRowView row, string columnName, T value, [CallerMemberName] string memberName = null)
        {
            return SetProperty(row?.Row, columnName, value, memberName);
        }
        protected virtual bool SetProperty<T>(DataRowView row, DataColumn column, T value, [CallerMemberName] string memberName = null)
        {
            return SetProperty(row?.Row, column, value, memberName);
        }

        protected virtual T GetProperty<T>(DataRow row, string columnName)
        {
            // Unlike the setter, an unknown column name is not checked here, so the DataRow
            // indexer throws.
            if (row == null || row.RowState == DataRowState.Deleted || row.RowState == DataRowState.Detached ||
                row[columnName] is DBNull)
                return default(T);
            
            // Unboxing cast: T must match the stored type, so an Int32 column read as long throws
            // InvalidCastException.
            return (T)row[columnName];
        }

        protected virtual T GetProperty<T>(DataRowView row, string columnName)
        {
            return this.GetProperty<T>(row?.Row, columnName);
        }
    }
}
