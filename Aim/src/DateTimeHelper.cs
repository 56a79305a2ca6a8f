namespace Aim
{
    using System;

    public static class DateTimeHelper
    {
        public const string DbDateTimeStringFormat = "yyyy-MM-dd HH:mm:ss";
        public const string DbDateStringFormat = "yyyy-MM-dd";

        /// <summary>
        /// Returns a DateTime to be used in DataBase queries
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static string ToDbDateTimeString(this DateTime? dt)
        {
            if (!dt.HasValue)
                return null;
            else
                return dt.Value.ToDbDateTimeString();
        }
        /// <summary>
        /// Returns a DateTime to be used in DataBase queries
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static string ToDbDateTimeString(this DateTime dt)
        {
            return dt.ToString(DateTimeHelper.DbDateTimeStringFormat);
        }

        /// <summary>
        /// Returns a Date to be used in DataBase queries
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static string ToDbDateString(this DateTime? dt)
        {
            if (!dt.HasValue)
                return null;
            else
                return dt.Value.ToDbDateString();
        }
        /// <summary>
        /// Returns a Date to be used in DataBase queries
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static string ToDbDateString(this DateTime dt)
        {
            return dt.ToString(DateTimeHelper.DbDateStringFormat);
        }
    }
}
