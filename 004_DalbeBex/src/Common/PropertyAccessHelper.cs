/*
 * Reads and writes object properties by name through reflection, or through lambdas such as () =>
 * obj.Prop, and reads typed DataRow cells. The Try and OrDefault variants report a missing
 * property through their result, while the others throw ArgumentException. Both SetProperty
 * overloads compare the current value with the new one using EqualityComparer<T>.Default and write
 * only when they differ, returning whether a write took place.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq.Expressions;
using System.Reflection;

namespace DalbeBex.Common
{
    public static class PropertyAccessHelper
    {
        /// <summary>
        /// Looks the property up on the runtime type of target, public members only. A null target
        /// or an unknown name gives false and default(T), but a value that cannot be cast to T
        /// still throws InvalidCastException.
        /// </summary>
        public static bool TryGetPropertyValue<T>(object target, string propertyName, out T result)
        {
            PropertyInfo targetProperty = target?.GetType().GetProperty(propertyName);

            if (targetProperty == null)
            {
                result = default(T);
                return false;
            }

            result = (T)targetProperty.GetValue(target);
            return true;
        }

        public static T GetPropertyValueOrDefault<T>(this object target, string propertyName)
        {
            T result;

            if (TryGetPropertyValue(target, propertyName, out result))
            {
                return result;
            }

            return default(T);
        }

        public static T GetPropertyValue<T>(object target, string propertyName)
        {
            PropertyInfo targetProperty = target.GetType().GetProperty(propertyName);

            if (targetProperty == null)
            {
                throw new ArgumentException("Property not found", nameof(propertyName));
            }

            return (T)targetProperty.GetValue(target);
        }

        public static void SetPropertyValue<T>(object target, string propertyName, T newValue)
        {
            PropertyInfo targetProperty = target.GetType().GetProperty(propertyName);
            if (targetProperty == null)
            {
                throw new ArgumentException("Property not found", nameof(propertyName));
            }

            targetProperty.SetValue(target, newValue);
        }

        /// <summary>
        /// A false result means the value already equalled newValue and nothing was written, which
        /// lets callers skip change notifications.
        /// </summary>
        public static bool SetProperty<T>(object target, string propertyName, T newValue)
        {
            PropertyInfo targetProperty = target.GetType().GetProperty(propertyName);
            if (targetProperty == null)
            {
                throw new ArgumentException("Property not found", nameof(propertyName));
            }

            var currentValue = (T)targetProperty.GetValue(target);
            if (EqualityComparer<T>.Default.Equals(currentValue, newValue))
            {
                return false;
            }

            targetProperty.SetValue(target, newValue);
            return true;
        }

        /// <summary>
        /// The expression tree is compiled again on every call; the result is whatever the lambda
        /// returns, whether or not it reads a property.
        /// </summary>
        public static T GetPropertyValue<T>(Expression<Func<T>> lambda)
        {
            return lambda.Compile().Invoke();
        }

        /// <summary>
        /// Only a body that is a direct member access to a property, such as () =&gt; person.Name,
        /// is accepted; fields and method calls throw.
        /// </summary>
        public static string GetPropertyName<T>(Expression<Func<T>> propertyExpression)
        {
            if (propertyExpression.Body is MemberExpression memberExpression)
            {
                if (memberExpression.Member is PropertyInfo targetProperty)
                {
                    return targetProperty.Name;
                }
            }

            throw new ArgumentException("Expression doesn't return a property", nameof(propertyExpression));
        }

        public static void SetPropertyValue<T>(Expression<Func<T>> propertyExpression, T newValue)
        {
            MemberExpression memberExpression = propertyExpression.Body as MemberExpression;
            if (memberExpression == null)
            {
                throw new ArgumentException("Invalid argument", nameof(propertyExpression));
            }

            PropertyInfo targetProperty = memberExpression.Member as PropertyInfo;
            if (targetProperty == null)
            {
                throw new ArgumentException("Expression doesn't return a property", nameof(propertyExpression));
            }

            // Evaluates the part left of the last dot (for () => a.b.Prop, the value of a.b) to
            // get the object whose property is assigned.
            object container = Expression.Lambda(memberExpression.Expression).Compile().DynamicInvoke();
            targetProperty.SetValue(container, newValue);
        }

        public static bool SetProperty<T>(Expression<Func<T>> propertyExpression, T newValue)
        {
            // The expression is evaluated once to read and again inside SetPropertyValue to find
            // the container, so its left part runs twice.
            var currentValue = GetPropertyValue(propertyExpression);
            if (EqualityComparer<T>.Default.Equals(currentValue, newValue))
            {
                return false;
            }

            SetPropertyValue(propertyExpression, newValue);
            return true;
        }

        /// <summary>
        /// Detached and Deleted rows return default(T) without touching the column. Otherwise the
        /// cell is cast directly to T, so a DBNull cell throws InvalidCastException unless T is
        /// object or DBNull.
        /// </summary>
        public static T GetFieldOrDefault<T>(DataRow row, string columnName)
        {
            if (row.RowState == DataRowState.Detached || row.RowState == DataRowState.Deleted)
                return default(T);

            return (T)row[columnName];
        }
    }
}
