/*
 * Splits a date span into whole years, months and leftover days, plus the truncated total day
 * count.
 */
using System;

namespace evmeNia
{
    /// <summary>
    /// Difference between two dates in whole years, months and days (Common.getAge).
    /// </summary>
    public class DateDeltaHelper
    {
        public int Years;
        public int Months;
        public int Days;
        public int TotalDays;

        public DateDeltaHelper(DateTime dtFrom, DateTime dtTo)
        {
            TotalDays = (int)(dtTo - dtFrom).TotalDays;
            int nMonths = (dtTo.Year - dtFrom.Year) * 12 + dtTo.Month - dtFrom.Month;
            // A partial last month is not counted. From day 20 to day 5 three months on gives 2
            // months, and Days is counted from day 20 two months on.
            if (dtTo.Day < dtFrom.Day)
                nMonths--;
            Years = nMonths / 12;
            Months = nMonths % 12;
            Days = (int)(dtTo - dtFrom.AddMonths(nMonths)).TotalDays;
        }
    }
}
