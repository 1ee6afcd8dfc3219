/*
 * Builds Arabic-labelled Hijri date strings for the next fourteen days using .NET's HijriCalendar.
 * getTwoWeeksDates walks the days and calls getHijriDateString, which uses getdayName for the
 * weekday. The list is also kept in the dates field, which is replaced on each call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Welradex
{
    public class HijriDate
    {
        List<HDate> dates = new List<HDate>();
        public HijriDate()
        {
        }
        /// <summary>
        /// Switches on the English enum name, which DayOfWeek.ToString gives regardless of culture;
        /// a value outside the seven defined days returns an empty string.
        /// </summary>
        public string getdayName(DayOfWeek daynumber)
        {
            switch (daynumber.ToString().ToLower())
            {
                case "sunday" : return "الأحد";
                case "monday": return "الإثنين";
                case "tuesday": return "الثلاثاء";
                case "wednesday": return "الأربعاء";
                case "thursday": return "الخميس";
                case "friday": return "الجمعة";
                case "saturday": return "السبت";
                default:
                    return "";
            }
        }
        /// <summary>
        /// Starts tomorrow, since i runs 1 to 14, and sets each entry to 04:02 on its day. Example:
        /// called at 15:30, entry 1 is the next day at 04:02, and ids run 1 to 14 to match the day
        /// offset.
        /// </summary>
        public List<HDate> getTwoWeeksDates()
        {
            dates = new List<HDate>();
            DateTime now = DateTime.Now;
            TimeSpan time = new TimeSpan(4, 2, 0);
            for (int i = 1; i < 15; i++)
            {
                HDate DateObj = new HDate();
                DateTime temp = now.AddDays(i);
                temp = temp.Date + time;
                DateObj.date = temp;
                DateObj.hijriDate = getHijriDateString(temp);
                DateObj.id = i;
                dates.Add(DateObj);
            }
            return dates;
        }
        /// <summary>
        /// Numbers are not padded: month 9, day 3 of year Y gives the day name, two spaces, "Y - 9
        /// - 3" and two trailing spaces.
        /// </summary>
        public string getHijriDateString(DateTime date)
        {
            HijriCalendar calendar = new HijriCalendar();
            int year = calendar.GetYear(date);
            int month = calendar.GetMonth(date);
            int day = calendar.GetDayOfMonth(date);
            DayOfWeek dayOfWeek = calendar.GetDayOfWeek(date);
            string dayName = getdayName(dayOfWeek);
            string hijriDate = dayName + "  " + year + " - " + month + " - " + day + "  ";
            return hijriDate;
        }
    }
    public class HDate
    {
        public DateTime date;
        public string hijriDate;
        public int id;

    }
}
