/*
 * Checks the validation base. A rule registered for a property runs when that property is set,
 * errors are reported through INotifyDataErrorInfo, and a ValidatorHelper counts the errors of the
 * validators registered under it.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DalbeBex.MVVM.Validator;
using Xunit;

namespace BridaZa.Tests.DalbeBexUI;

public class ValidationTests
{
    private class Person : ValidationBindableBase
    {
        private string _name;
        public string Name { get => _name; set => SetProperty(ref _name, value); }

        /// <summary>
        /// The rule passes only for text that is not blank, so a single space fails it.
        /// </summary>
        public Person() => Validator.AddRule(() => Name, v => !string.IsNullOrWhiteSpace(v), "Podaj imię");
    }

    [Fact]
    public void SettingAPropertyRunsItsRulesAndReportsErrors()
    {
        var p = new Person();
        var changed = new List<string>();
        ((INotifyDataErrorInfo)p).ErrorsChanged += (_, e) => changed.Add(e.PropertyName);

        p.Name = " ";
        Assert.True(p.HasErrors);
        Assert.Equal(new[] { "Podaj imię" }, p.GetErrors(nameof(Person.Name)).Cast<string>());
        Assert.Contains(nameof(Person.Name), changed);

        p.Name = "Ala";
        Assert.False(p.HasErrors);
        Assert.Empty(p.GetErrors(nameof(Person.Name)).Cast<string>());
    }

    [Fact]
    public void RegisteredChildValidatorsCountInHasErrorsAndValidateAll()
    {
        var parent = new ValidatorHelper();
        var child = new Person();
        parent.RegisterValidator(child.Validator);
        // Registering the parent under itself, and the parent again under the child, forms cycles;
        // HasErrors and ValidateAll must still finish.
        parent.RegisterValidator(parent);
        child.Validator.RegisterValidator(parent);

        // The child's rule has not run yet because Name was never set, so no error is recorded.
        Assert.False(parent.HasErrors);
        parent.ValidateAll();
        Assert.True(parent.HasErrors);
        Assert.Equal(new[] { "Podaj imię" }, parent.GetAllErrors());

        parent.UnregisterValidator(child.Validator);
        // Once the child is unregistered, its error no longer counts.
        Assert.False(parent.HasErrors);
    }

    [Fact]
    public void RegisteringNoValidatorLeavesTheTreeWalkable()
    {
        var parent = new ValidatorHelper();
        // A null registration must not break the walk over registered validators.
        parent.RegisterValidator(null);
        Assert.False(parent.HasErrors);
    }
}
