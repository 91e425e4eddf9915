/*
 * Read-only details of the selected activity: the date, name and activity type are fixed at
 * construction, and MoreInfos collects the labelled extra entries that
 * ActivityListViewModel.FillInfo adds afterwards.
 */
using System;
using DalbeBex.Collections;
using Prism.Mvvm;

namespace BridaZa.Authentication.Activities.Bookmarks
{
    public class ActivityDetails : BindableBase
    {
        DateTime _dateCreated;
        public DateTime DateCreated => _dateCreated;

        string _fullName;
        public string FullName => _fullName;

        int _activityType;
        public int ActivityType => _activityType;

        /// <summary>
        /// Created empty and never replaced, so bindings to MoreInfos keep seeing the same
        /// dictionary.
        /// </summary>
        private KObservableDictionary<string, string> _moreInfos = new KObservableDictionary<string, string>();

        public KObservableDictionary<string, string> MoreInfos => _moreInfos;

        public ActivityDetails(DateTime dateCreated, string fullname, int activityType)
        {
            _dateCreated = dateCreated;
            _fullName = fullname;
            _activityType = activityType;
        }
    }
}
