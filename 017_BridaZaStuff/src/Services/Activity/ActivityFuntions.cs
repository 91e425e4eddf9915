using System;
using System.Linq;

namespace BridaZa.Stuff.Services.Activity {
    public static class ActivityFuntions {
        /// <summary>
        /// Zwraca grupę w jakiej znajduje się dana akcja.
        /// </summary>
        public static ActivityGroup GetGroupFrom(EnumActivity action) {
            // Each group covers its value up to 99 above it, e.g. group 300 holds actions 300 to
            // 399. With no match, FirstOrDefault returns the enum default (0).
            return Enum.GetValues(typeof(ActivityGroup)).Cast<ActivityGroup>().FirstOrDefault(x => (int)x <= (int)action && (int)x + 100 > (int)action);
        }
    }
}
