/*
 * Date and time helpers built around a fixed nine-hour JST offset: UTC and JST conversion by
 * adding or subtracting hours, a JST-shifted Unix epoch, pattern formatting through the Format
 * enum, and a native call for the device clock. Conversions are plain hour arithmetic, not
 * time-zone lookups.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Prirobex
{
    public class DateTimeUtility
    {
        /// <summary>
        /// DayOfWeek has seven names, so this is 7.
        /// </summary>
        public static readonly int DayOfWeekLength = Enum.GetNames(typeof(DayOfWeek)).Length;

        public static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static DateTime Now
        {
            get
            {
                return DateTime.Now;
            }
        }

        /// <summary>
        /// Returns true unconditionally.
        /// </summary>
        public static bool IsAvailableNetworkClock
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The device's current time, in seconds since UnixEpoch.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "GetCurrentTime")]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        public static extern long GetCurrentTime();

        private const string TimeZoneJST = "Tokyo Standard Time";

        public const int JSTOffsetHour = 9;

        public static DateTime UnixEpochJST
        {
            get
            {
                // Shifts the epoch by nine hours while Kind stays Utc, so the result is 09:00 on
                // the epoch day marked as UTC.
                return UnixEpoch.AddHours((double)JSTOffsetHour);
            }
        }

        /// <summary>
        /// Rejects only Kind Utc; Local and Unspecified inputs are shifted back nine hours with
        /// their Kind unchanged, so 18:30 becomes 09:30.
        /// </summary>
        public static bool TryGetUTC(DateTime jstDateTime, out DateTime utcDataTime)
        {
            utcDataTime = DateTime.MinValue;

            if (jstDateTime.Kind == DateTimeKind.Utc)
            {
                return false;
            }

            utcDataTime = jstDateTime.AddHours(-JSTOffsetHour);

            return true;
        }

        /// <summary>
        /// Rejects only Kind Local; Utc and Unspecified inputs gain nine hours, so 00:00 becomes
        /// 09:00, still carrying the input's Kind.
        /// </summary>
        public static bool TryGetJST(DateTime utcDateTime, out DateTime jstDateTime)
        {
            jstDateTime = DateTime.MinValue;

            if (utcDateTime.Kind == DateTimeKind.Local)
            {
                return false;
            }

            jstDateTime = utcDateTime.AddHours(JSTOffsetHour);

            return true;
        }

        public enum Format
        {
            yyMMdd,

            yyyyMMdd,

            yyMMdd_HHmm,

            yyMMdd_HHmmss,

            hh_colon_mm_colon_ss,

            mm_colon_ss
        };

        /// <summary>
        /// Each Format name is the custom format it stands for, with "_colon_" read as ":".
        /// </summary>
        public static string ToString(DateTime datetime, Format format)
        {
            // Underscores stay literal and hh is the 12-hour clock: 14:05:30 with
            // hh_colon_mm_colon_ss prints 02:05:30, and yyMMdd_HHmm ends in _1405.
            return datetime.ToString(format.ToString().Replace("_colon_", ":"), CultureInfo.InvariantCulture);
        }

        public static string ToString(long totalTicks, Format format)
        {
            // The ticks give a Kind Unspecified value; ticks outside DateTime's range throw
            // ArgumentOutOfRangeException.
            DateTime datetime = new DateTime(totalTicks);
            return ToString(datetime, format);
        }
    }
}
