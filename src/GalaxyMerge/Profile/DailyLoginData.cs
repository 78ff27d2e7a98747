/*
 * Holds the daily login counters, which start at day 0 with a streak of 0.
 */
using System;

namespace GalaxyMerge.Profile
{
    public class DailyLoginData : ProfileNode<DailyLoginData.DailyLoginContainer, DailyLoginData>
    {
        public override DailyLoginContainer GetDefaultData()
        {
            // Subtracting the current hour count moves the time to hour 0 of today but keeps the
            // minutes and seconds, e.g. 14:35:20 becomes 00:35:20.
            return new DailyLoginContainer
            {
                CurrentDay = 0,
                CurrentStreak = 0,
                LastLoginDate = DateTime.Now.AddHours(-DateTime.Now.Hour).ToString()
            };
        }

        [Serializable]
        public class DailyLoginContainer
        {
            public int CurrentDay;
            public int CurrentStreak;
            public string LastLoginDate;
        }
    }
}
