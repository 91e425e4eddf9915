/*
 * Edit wrapper for any dictionary row with id, name and status columns, reached by column name,
 * and with a check that a real name has been typed.
 */
using DalbeBex.Common.Extensions;
using System;
using System.Data;

namespace KDictionaries.ViewModels.EntityVM
{
    public class UniversalEditableVM<T> : EditableEntityVM<T> where T : DataRow
    {
        public UniversalEditableVM(T entity, IEditableEntityCollection parent) : base(entity, parent)
        {
        }

        public int Id { get { return GetProperty<int>("id"); } }
        public string Name { get { return GetProperty<string>("name"); } set { SetProperty("name", value); } }
        public int Status { get { return GetProperty<int>("status"); } set { SetProperty("status", value); } }

        public override string? GetErrorMessage()
        {
            string? message = null;
            // Fails on a blank name or the placeholder in any case; null means the row passes.
            if (string.IsNullOrWhiteSpace(Name) || string.Equals(Name, "<wpisz nazwę>", StringComparison.CurrentCultureIgnoreCase))
            {
                message = message.AddLine("Wpisz nazwę.");
            }
            return message;
        }
    }
}
