using System;



namespace RenneVan
{
  public class CalendarHelper
  {
    /// <summary>
    /// Counts the Sunday-first weeks the month spans; the day part of date is ignored. Example: a
    /// 31-day month starting Saturday (6) gives ceil(37/7) = 6.
    /// </summary>
    public static int GetWeekOfMonth(DateTime date)
    {
      // number of days in that month
      int daysInMonth = DateTime.DaysInMonth(date.Year, date.Month);
      // first day of the month
      DateTime firstDayOfMonth = new DateTime(date.Year, date.Month, 1);
      // day of week of the first Day of Month
      // add the first day offset to the number of days and divide by 7
      return (int)Math.Ceiling((((int)(firstDayOfMonth.DayOfWeek)) + daysInMonth) / 7.0);
    }
  }
}
