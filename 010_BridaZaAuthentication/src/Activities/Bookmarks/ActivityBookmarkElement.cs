using BridaZa.Stuff.Features.Lists.Interfaces;
using System;
using System.Windows.Input;

namespace BridaZa.Authentication.Activities.Bookmarks
{
    /// <summary>
    /// One row of the activity list: the activity's id, the record it touched (IdElement), its
    /// ordinal on the list, code, date and the user's name.
    /// </summary>
    public class ActivityBookmarkElement : IListElement
    {
        public int Id { get; }
        public int? IdElement { get; }
        public long Lp { get; }
        public int ActivityType { get; }
        public DateTime Date { get; }
        public string Description { get; }
        public string Number => Lp.ToString();
        public string Type => ActivityType.ToString();
        public ICommand DefaultAction { get; set; }

        public ActivityBookmarkElement(int id, int? idElement, long lp, int activityType, DateTime date, string description)
        {
            Id = id;
            IdElement = idElement;
            Lp = lp;
            ActivityType = activityType;
            Date = date;
            Description = description;
        }
    }
}
