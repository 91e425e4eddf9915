// Stand-in for Prism.Mvvm (Prism library, not served here): BindableBase and ErrorsContainer,
// only the members BridaZa and DalbeBex call.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Prism.Mvvm
{
    public abstract class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value)) return false;
            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        protected virtual bool SetProperty<T>(ref T storage, T value, Action onChanged, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value)) return false;
            storage = value;
            onChanged?.Invoke();
            RaisePropertyChanged(propertyName);
            return true;
        }

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
            => OnPropertyChanged(new PropertyChangedEventArgs(propertyName));

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
            => OnPropertyChanged(new PropertyChangedEventArgs(propertyName));

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs args)
            => PropertyChanged?.Invoke(this, args);

        protected virtual void OnPropertyChanged<T>(Expression<Func<T>> propertyExpression)
            => OnPropertyChanged(PropertySupport.ExtractPropertyName(propertyExpression));
    }

    internal static class PropertySupport
    {
        public static string ExtractPropertyName<T>(Expression<Func<T>> propertyExpression)
        {
            // Prism throws ArgumentNullException for a null expression and ArgumentException for a
            // static property. This stub throws ArgumentException for null and accepts a static
            // property.
            if (propertyExpression?.Body is MemberExpression member && member.Member is PropertyInfo)
                return member.Member.Name;
            throw new ArgumentException("The expression is not a property access.", nameof(propertyExpression));
        }
    }

    /// <summary>Keeps the validation errors of each property and reports a change of them.</summary>
    public class ErrorsContainer<T>
    {
        private readonly Action<string> raiseErrorsChanged;
        private readonly Dictionary<string, List<T>> validationResults = new Dictionary<string, List<T>>();

        public ErrorsContainer(Action<string> raiseErrorsChanged)
        {
            this.raiseErrorsChanged = raiseErrorsChanged ?? throw new ArgumentNullException(nameof(raiseErrorsChanged));
        }

        public bool HasErrors => validationResults.Count != 0;

        public Dictionary<string, List<T>> GetErrors()
        {
            return new Dictionary<string, List<T>>(validationResults);
        }

        public IEnumerable<T> GetErrors(string propertyName)
        {
            string key = propertyName ?? string.Empty;
            return validationResults.TryGetValue(key, out List<T> errors) ? errors : Enumerable.Empty<T>();
        }

        public void ClearErrors(string propertyName) => SetErrors(propertyName, new List<T>());

        public void SetErrors(string propertyName, IEnumerable<T> newValidationResults)
        {
            string key = propertyName ?? string.Empty;
            bool had = validationResults.ContainsKey(key);
            bool has = newValidationResults != null && newValidationResults.Any();
            if (has)
            {
                validationResults[key] = new List<T>(newValidationResults);
                raiseErrorsChanged(key);
            }
            else if (had)
            {
                validationResults.Remove(key);
                raiseErrorsChanged(key);
            }
        }
    }
}
