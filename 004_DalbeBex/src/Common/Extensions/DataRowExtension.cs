/*
 * Gives column-tolerant access and comparison for DataRow and DataRowView. SetData skips a missing
 * column and GetData returns a default for one. EqualsValue compares one column across two rows,
 * and CheckEqualsValueAndSetValue builds on it to copy a value only when it differs. The
 * DataRowView overloads check columns through the underlying row's table but read and write
 * through the view itself.
 */
using System;
using System.Data;

namespace DalbeBex.Common.Extensions
{
    public static class DataRowExtension
    {
        public static void SetData<T>(this DataRowView row, string column, T value)
        {
            // A write to a column the table lacks is skipped silently, with no exception.
            if (row.Row.Table.Columns.Contains(column))
            {
                row[column] = value;
            }
        }

        public static T GetData<T>(this DataRowView row, string column, T def)
        {
            if (row.Row.Table.Columns.Contains(column))
            {
                // A DBNull cell and a missing column both yield def, so the caller cannot tell
                // them apart.
                if (row[column] is System.DBNull)
                {
                    return def;
                }

                // The cast unboxes, so T must match the stored type exactly: reading an int column
                // with GetData<long> throws InvalidCastException.
                return (T)row[column];
            }
            else
            {
                return def;
            }
        }

        public static bool EqualsValue(this DataRowView original, DataRowView compare, string columnName)
        {
            if (original == null || compare == null)
            {
                // Either row being null gives false, even when both are null.
                return false;
            }

            if (string.IsNullOrEmpty(columnName))
            {
                throw new ArgumentNullException(nameof(columnName));
            }

            if (false == original.Row.Table.Columns.Contains(columnName) || false == compare.Row.Table.Columns.Contains(columnName))
            {
                throw new ArgumentException($"Nazwa kolumny podana nie występuje w obu {nameof(DataRowView)}.");
            }

            // Cells are compared with Equals, so two DBNull cells count as equal.
            if (original[columnName].Equals(compare[columnName]) == true)
            {
                return true;
            }
            else
            {
                // For string columns, DBNull and an empty string are also treated as equal,
                // because DBNull.ToString() is empty; a DBNull cell compared against "" returns
                // true here.
                if (original.Row.Table.Columns[columnName].DataType == typeof(string) == true)
                {
                    if (string.IsNullOrEmpty(original[columnName]?.ToString()) == true)
                    {
                        if (string.IsNullOrEmpty(compare[columnName]?.ToString()) == true)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        public static bool CheckEqualsValueAndSetValue(this DataRowView target, DataRowView source, string columnName)
        {
            // If the values already match, this returns true and writes nothing; otherwise it
            // copies the source cell and returns false. EqualsValue throws first when either row
            // lacks the column, so SetData's silent skip never applies here.
            if (EqualsValue(target, source, columnName) == true)
            {
                return true;
            }

            DataRowExtension.SetData(target, columnName, source[columnName]);

            return false;
        }

        public static void SetData<T>(this DataRow row, string column, T value)
        {
            if (row.Table.Columns.Contains(column))
            {
                row[column] = value;
            }
        }

        public static T GetData<T>(this DataRow row, string column, T def)
        {
            if (row.Table.Columns.Contains(column))
            {
                if (row[column] is System.DBNull)
                {
                    return def;
                }

                return (T)row[column];
            }
            else
            {
                return def;
            }
        }

        /// <summary>
        /// Follows the same null, column and string rules as the DataRowView overload, applied
        /// directly to the rows.
        /// </summary>
        public static bool EqualsValue(this DataRow original, DataRow compare, string columnName)
        {
            if (original == null || compare == null)
            {
                return false;
            }

            if (string.IsNullOrEmpty(columnName))
            {
                throw new ArgumentNullException(nameof(columnName));
            }

            if (false == original.Table.Columns.Contains(columnName) || false == compare.Table.Columns.Contains(columnName))
            {
                throw new ArgumentException($"Nazwa kolumny podana nie występuje w obu {nameof(DataRow)}.");
            }

            if (original[columnName].Equals(compare[columnName]) == true)
            {
                return true;
            }
            else
            {
                if (original.Table.Columns[columnName].DataType == typeof(string) == true)
                {
                    if (string.IsNullOrEmpty(original[columnName]?.ToString()) == true)
                    {
                        if (string.IsNullOrEmpty(compare[columnName]?.ToString()) == true)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        public static bool CheckEqualsValueAndSetValue(this DataRow target, DataRow source, string columnName)
        {
            if (EqualsValue(target, source, columnName) == true)
            {
                return true;
            }

            // Reaching this copy means the values differed, so a false result always means the
            // target was overwritten.
            DataRowExtension.SetData(target, columnName, source[columnName]);

            return false;
        }
    }
}
