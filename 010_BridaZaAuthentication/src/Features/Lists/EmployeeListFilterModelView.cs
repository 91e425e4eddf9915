/*
 * View model for the employee list's filter. It adds Status, Profession and Department, which are
 * stored through the base class's GetProperty/SetProperty, and two lookup collections that
 * Newtonsoft.Json leaves out of serialization. It registers with the base class under the
 * "Employees" key together with the user settings.
 */
using BridaZa.Stuff.Features.Lists.ViewModels;
using BridaZa.Stuff.Providers.Users;

using System.Collections.Generic;
using System.Collections.ObjectModel;


using BridaZa.Stuff.Defaults;
using Newtonsoft.Json;

namespace BridaZa.Authentication.Features.Lists
{
    public class EmployeeListFilterModelView : ListViewFilterViewModel
    {
        [JsonIgnore]
        public IEnumerable<FilterLimitSearch> LimitSearchCollection => FilterLimitSearch.GetFilterLimitSearchCollection;
        [JsonIgnore]
        public ReadOnlyDictionary<int, string> Professions { get; init; }

        public int Status
        {
            get => GetProperty<int>();
            set => SetProperty<int>(value);
        }

        public int Profession
        {
            get => GetProperty<int>();
            set => SetProperty<int>(value);
        }


        public int Department
        {
            get => GetProperty<int>();
            set => SetProperty<int>(value);
        }

        public EmployeeListFilterModelView(IUserSetting setting) : base("Employees", setting)
        {
            
            // Profession lookups start as an empty read-only wrapper, so binding to them is valid
            // before any entries exist; the init accessor lets an object initializer replace them.
            Professions = new(new Dictionary<int, string>());
        }
    }


}
