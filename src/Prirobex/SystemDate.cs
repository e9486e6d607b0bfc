using System;
using UnityEngine;

namespace Prirobex
{
    /// <summary>
    /// 時間拡張クラス
    /// </summary>
    public static class TimeSpanUtility
    {
        /// <summary>
        /// ticksに変換
        /// </summary>
        /// <param name="seconds"></param>
        /// <returns></returns>
        public static long ToTicksFromSeconds(int seconds)
        {
            // seconds is widened to long before the multiply, so large inputs do not overflow int.
            return seconds * TimeSpan.TicksPerSecond;
        }

        /// <summary>
        /// ticksに変換
        /// </summary>
        /// <param name="minutes"></param>
        /// <returns></returns>
        public static long ToTicksFromMinutes(int minutes)
        {
            return minutes * TimeSpan.TicksPerMinute;
        }

        /// <summary>
        /// ticksに変換
        /// </summary>
        /// <param name="hours"></param>
        /// <returns></returns>
        public static long ToTicksFromHours(int hours)
        {
            return hours * TimeSpan.TicksPerHour;
        }

        /// <summary>
        /// ticksに変換
        /// </summary>
        /// <param name="days"></param>
        /// <returns></returns>
        public static long ToTicksFromDays(int days)
        {
            return days * TimeSpan.TicksPerDay;
        }

        /// <summary>
        /// 秒に変換
        /// </summary>
        /// <param name="ticks"></param>
        /// <returns></returns>
        public static int ToSeconds(long ticks)
        {
            // Integer division truncates toward zero, e.g. 25,000,000 ticks gives 2 seconds.
            // Results beyond int range wrap on the cast.
            return (int)(ticks / TimeSpan.TicksPerSecond);
        }


        /// <summary>
        /// 分に変換
        /// </summary>
        /// <param name="ticks"></param>
        /// <returns></returns>
        public static int ToMinutes(long ticks)
        {
            return (int)(ticks / TimeSpan.TicksPerMinute);
     
        }

        /// <summary>
        /// 時間に変換
        /// </summary>
        /// <param name="ticks"></param>
        /// <returns></returns>
        public static int ToHours(long ticks)
        {
            return (int)(ticks / TimeSpan.TicksPerHour);
        }

        /// <summary>
        /// 日に変換
        /// </summary>
        /// <param name="ticks"></param>
        /// <returns></returns>
        public static int ToDays(long ticks)
        {
            // Partial days are dropped, so 1.9 days of ticks gives 1.
            return (int)(ticks / TimeSpan.TicksPerDay);
        }

        /// <summary>
        /// 指定日時までの経過時間（秒）
        /// </summary>
        /// <param name="limitDt"></param>
        /// <returns></returns>
        public static double GetLimitTotalSeconds(DateTime limitDt)
        {
            // The subtraction does not look at Kind, so limitDt must be a UTC time or the result
            // is off by the local offset.
            double limitTime = (limitDt - DateTime.UtcNow).TotalSeconds;

            // Deadlines that have passed are clamped to 0 rather than going negative.
            if (0.0d > limitTime)
            {
                limitTime = 0.0d;
            }

            return limitTime;
        }

        /// <summary>
        /// 指定日時までの経過時間（分）
        /// </summary>
        /// <param name="limitDt"></param>
        /// <returns></returns>
        public static double GetLimitTotalMinutes(DateTime limitDt)
        {
            double limitTime = (limitDt - DateTime.UtcNow).TotalMinutes;

            if (0.0d > limitTime)
            {
                limitTime = 0.0d;
            }

            return limitTime;
        }

        /// <summary>
        /// 指定日時までの経過時間（時）
        /// </summary>
        /// <param name="limitDt"></param>
        /// <returns></returns>
        public static double GetLimitTotalHours(DateTime limitDt)
        {
            double limitTime = (limitDt - DateTime.UtcNow).TotalHours;

            if (0.0d > limitTime)
            {
                limitTime = 0.0d;
            }

            return limitTime;
        }

        /// <summary>
        /// 指定日時までの経過時間（日）
        /// </summary>
        /// <param name="limitDt"></param>
        /// <returns></returns>
        public static double GetLimitTotalDays(DateTime limitDt)
        {
            double limitTime = (limitDt - DateTime.UtcNow).TotalDays;

            if (0.0d > limitTime)
            {
                limitTime = 0.0d;
            }

            return limitTime;
        }
    }

    /// <summary>
    /// 時間クラス
    /// </summary>
    public static class TimeUtility
    {

        /// <summary>
        /// サーバーに送信する時間を文字列に変換する
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public static string ToString(DateTime dateTime)
        {
            // UTCで送信する
            dateTime = dateTime.ToUniversalTime();

            // 年/月/日 時:分:秒
            string date = string.Format("{0}/{1:D2}/{2:D2} {3:D2}:{4:D2}:{5:D2}", 
                dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second);

            // Fields are taken after converting to UTC, so a Local input of 09:00 at UTC+9 is sent
            // as 00:00. An Unspecified Kind is treated as local by ToUniversalTime.
            return date;
        }

        /// <summary>
        /// サーバーから受信した文字列をUTCのDateTimeに変換する
        /// </summary>
        /// <param name="dateTimeString"></param>
        /// <returns></returns>
        public static DateTime ToDateTime(string dateTimeString)
        {
            // 例
            // dateTimeString = "YYYY/MM/DD HH:MM:SS"

            // Kind=Unspecifiedの時間へ
            DateTime utcTime = System.Convert.ToDateTime(dateTimeString, System.Globalization.CultureInfo.InvariantCulture);

            // UTCの時間へ
            utcTime = new DateTime(utcTime.Ticks, DateTimeKind.Utc);

            // The parsed fields are kept as they are and only relabelled as UTC, with no offset
            // applied. Parsing uses the invariant culture, and a null or unparseable string throws.
            return utcTime;
        }
    }
}
