/*
 * Holds the activity list's filter choices (activity kind, user, ShowUser) and the lookup lists
 * offered for them. The constructor builds the kind list from the given activity groups, headed by
 * an "any" entry under -1. Users starts empty, and ActivityListViewModel.Initialize fills it. The
 * -1 defaults of KindOfActivity and User match those "any" keys, which PrepareSqlCommand treats as
 * no condition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalbeBex.Collections;
using BridaZa.Stuff.Defaults;
using BridaZa.Stuff.Features.Lists.ViewModels;
using BridaZa.Stuff.Providers.Users;
using BridaZa.Stuff.Services.Activity;
using System.Collections.ObjectModel;
using System.Text.Json.Serialization;

namespace BridaZa.Authentication.Activities.Bookmarks
{
    public class ActivityBookmarkFilterModelView : ListViewFilterViewModel
    {
        private Dictionary<int, string> kindOfActivities { get; init; }

        /// <summary>
        /// Left out of System.Text.Json serialization, like both lookups below.
        /// </summary>
        [JsonIgnore]
        public IEnumerable<FilterLimitSearch> LimitSearchCollection => FilterLimitSearch.GetFilterLimitSearchCollection;

        [JsonIgnore]
        public ReadOnlyDictionary<int, string> KindOfActivities { get; init; }

        [JsonIgnore]
        public KObservableDictionary<int, string> Users { get; init; }

        public int KindOfActivity
        {
            get { return GetProperty(-1); }
            set { SetProperty(value); }
        }

        public int User
        {
            get { return GetProperty(-1); }
            set { SetProperty(value); }
        }

        public bool ShowUser
        {
            get { return GetProperty<bool>(); }
            set { SetProperty(value); }
        }

        /// <summary>
        /// activityGroups may be null, as for the Employee view; then only the "any" entry is
        /// listed.
        /// </summary>
        public ActivityBookmarkFilterModelView(IEnumerable<ActivityGroup>? activityGroups, IUserSetting setting, DalbeBex.Language.ILanguageDict language, string settingName)
            : base("HistoryBookmark_" + settingName, setting)
        {
            this.kindOfActivities = new Dictionary<int, string>()
            {
                { -1, language.GetText("txtAny") }
            };

            // Distinct drops the repeated values that aliased enum names would return.
            foreach (var item in Enum.GetValues<EnumActivity>().Distinct())
            {
                foreach (var elm in activityGroups ?? Array.Empty<ActivityGroup>())
                {
                    // An activity belongs to a group when its value lies between the group's value
                    // and 100 above it, inclusive: a group valued 300 takes activities 300 through
                    // 400.
                    if ((int)elm <= (int)item && (int)item <= (int)elm + 100)
                    {
                        // Overlapping group ranges would add the same key twice, as at a shared
                        // value like 400, so the entry is added only once.
                        kindOfActivities.TryAdd((int)item, language.GetText($"txtActivity{item}"));
                    }
                }
            }
            // Wraps the same dictionary, so the view gets its entries without being able to change
            // them.
            KindOfActivities = new ReadOnlyDictionary<int, string>(this.kindOfActivities);

            this.Users = new KObservableDictionary<int, string>();
        }
    }
}
