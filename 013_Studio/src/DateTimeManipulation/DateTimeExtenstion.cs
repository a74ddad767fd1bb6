/*
 * Formats a DateTime as text and, when the settings allow, replaces dates within two days before
 * or after today with labels such as "today" or "yesterday", followed by the time. The settings
 * come as an argument or from a process-wide default set through SetDefaultFriendlyDateTimeInfo.
 * Day distances are measured from the last moment of the current local day.
 */
using System;

using Studio.Text;

namespace Studio.DateTimeManipulation
{
    public static class DateTimeExtenstion
    {
        /// <summary>
        /// Each label has a text and a Use flag. A false flag turns off only that label, and such
        /// dates fall back to the plain text.
        /// </summary>
        public class FriendlyDateTimeInfo{
            #region Constructor
            /// <summary>
            /// The tomorrow and day-after-tomorrow texts are set to empty here while their flags
            /// stay on. So dates in those two days come out as just the time, or as an empty string
            /// when UseDateTime is false.
            /// </summary>
            public FriendlyDateTimeInfo(string todayText, string yesterdayText, string dayBeforeYesterdayText){
                this.DayAfterTomorrowText = string.Empty;
                this.UseDayAfterTomorrowText = true;

                this.TomorrowText = string.Empty;
                this.UseTomorrowText = true;

                this.TodayText = todayText;
                this.UseTodayText = true;

                this.YesterdayText = yesterdayText;
                this.UseYesterdayText = true;

                this.DayBeforeYesterdayText = dayBeforeYesterdayText;
                this.UseDayBeforeYesterdayText = true;

                // FriendlyDateTime false turns all labels off. UseDateTime decides whether the
                // time is added after a label, and whether the plain text (when no format is
                // given) includes the time.
                this.FriendlyDateTime = true;
                this.UseDateTime = true;
            }

            public FriendlyDateTimeInfo(string dayAfterTomorrowText, string tomorrowText, string todayText, string yesterdayText, string dayBeforeYesterdayText)
            {
                this.DayAfterTomorrowText = dayAfterTomorrowText;
                this.UseDayAfterTomorrowText = true;

                this.TomorrowText = tomorrowText;
                this.UseTomorrowText = true;

                this.TodayText = todayText;
                this.UseTodayText = true;

                this.YesterdayText = yesterdayText;
                this.UseYesterdayText = true;

                this.DayBeforeYesterdayText = dayBeforeYesterdayText;
                this.UseDayBeforeYesterdayText = true;

                this.FriendlyDateTime = true;
                this.UseDateTime = true;
            }

            #endregion

            #region Properties
            public string DayAfterTomorrowText { get; set; }
            public bool UseDayAfterTomorrowText { get; set; }

            public string TomorrowText { get; set; }
            public bool UseTomorrowText { get; set; }
            
            public string TodayText { get; set; }
            public bool UseTodayText { get; set; }

            public string YesterdayText { get; set; }
            public bool UseYesterdayText { get; set; }
            
            public string DayBeforeYesterdayText { get; set; }
            public bool UseDayBeforeYesterdayText { get; set; }
            
            public bool FriendlyDateTime { get; set; }
            public bool UseDateTime { get; set; }
            #endregion
        }

        #region Private Variables
        /// <summary>
        /// Stays null until SetDefaultFriendlyDateTimeInfo is called. Until then the overloads
        /// without settings return plain text only.
        /// </summary>
        private static FriendlyDateTimeInfo __DefaultFriendlyDateTimeInfo;
        #endregion

        public static FriendlyDateTimeInfo GetDefaultFriendlyDateTimeInfo() {
            return __DefaultFriendlyDateTimeInfo;
        }

        public static void SetDefaultFriendlyDateTimeInfo(FriendlyDateTimeInfo settings) {
            __DefaultFriendlyDateTimeInfo = settings;
        }

        public static string GetFriendlyDateTime(this DateTime dateTime)
        {
            return GetFriendlyDateTime(dateTime, GetDefaultFriendlyDateTimeInfo());
        }

        public static string GetFriendlyDateTime(this DateTime dateTime, FriendlyDateTimeInfo setting)
        {
            return GetFriendlyDateTime(dateTime, setting, string.Empty);
        }

        public static string GetFriendlyDateTime(this DateTime dateTime, string defaultDateTimeFormat)
        {
            return GetFriendlyDateTime(dateTime, GetDefaultFriendlyDateTimeInfo(), defaultDateTimeFormat);
        }

        public static string GetFriendlyDateTime(this DateTime dateTime, FriendlyDateTimeInfo setting, string defaultDateTimeFormat)
        {
            if (StringManipulation.IsSet(dateTime) == false)
                return string.Empty;

            string text;
            // A given format string always wins. Without one, settings that are present choose a
            // short date (UseDateTime false) or the full date and time, and with no settings the
            // full ToString() is used.
            if (StringManipulation.IsSet(setting) && string.IsNullOrEmpty(defaultDateTimeFormat)) {
                text = setting.UseDateTime == false ? dateTime.ToShortDateString() : dateTime.ToString();
            }else if (string.IsNullOrEmpty(defaultDateTimeFormat)){
                text = dateTime.ToString();
            }else{
                text = dateTime.ToString(defaultDateTimeFormat);
            }

            if (StringManipulation.IsSet(setting) == false)
                return text;

            if (setting.FriendlyDateTime == false)
                return text;

            DateTime runningTime = DateTime.Now;
            // The reference point is 23:59:59.999 today, so a moment anywhere today gives a days
            // value from 0 to 1.
            DateTime runningDay = new DateTime(runningTime.Year, runningTime.Month, runningTime.Day, 23, 59, 59, 999, runningTime.Kind);

            TimeSpan day = runningDay.Subtract(dateTime);
            // Examples with any time today on day D: D 10:00 gives about 0.58 (today); D-1 10:00
            // about 1.58 (yesterday); D+1 10:00 about -0.42 (tomorrow); D+2 10:00 about -1.42 (day
            // after tomorrow). Exactly 1, 2 and 3 fall into today, yesterday and day before
            // yesterday.
            double days = day.TotalDays;

            string returned = string.Empty;
            // The label and the short time are joined with no space, so a label text needs its own
            // trailing separator. Dates outside every range, or in a range whose flag is off,
            // return text.
            if (days < -1 && days >= -2 && setting.UseDayAfterTomorrowText)
                returned = setting.DayAfterTomorrowText + (setting.UseDateTime ? dateTime.ToShortTimeString() : string.Empty);
            else if (days < 0 && days >= -1 && setting.UseTomorrowText)
                returned = setting.TomorrowText + (setting.UseDateTime ? dateTime.ToShortTimeString() : string.Empty);
            else if (days >= 0 && days <= 1 && setting.UseTodayText)
                returned = setting.TodayText + (setting.UseDateTime ? dateTime.ToShortTimeString() : string.Empty);
            else if (days > 1 && days <= 2 && setting.UseYesterdayText)
                returned = setting.YesterdayText + (setting.UseDateTime ? dateTime.ToShortTimeString() : string.Empty);
            else if (days > 2 && days <= 3 && setting.UseDayBeforeYesterdayText)
                returned = setting.DayBeforeYesterdayText + (setting.UseDateTime ? dateTime.ToShortTimeString() : string.Empty);
            else
                returned = text;

            return returned;
        }
    }
}
