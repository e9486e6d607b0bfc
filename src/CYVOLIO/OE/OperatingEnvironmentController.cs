/*
 * Exposes a few native operating-environment calls as static C# methods: wireless priority mode,
 * recording and screenshot toggles, and reading the calendar time. Each public method forwards
 * straight to an entry point resolved from "__Internal" and keeps no managed state, so any order
 * of calls is passed through unchanged.
 */
using System.Runtime.InteropServices;

namespace CYVOLIO.OE;

/// <summary>
/// Sequential layout keeps the fields in declaration order, a 16-bit year followed by five 8-bit
/// fields, so the native side can fill the struct by reference; changing a field's type or order
/// breaks that layout.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct CalendarTime
{
    public short year;
    public sbyte month;
    public sbyte day;
    public sbyte hour;
    public sbyte minute;
    public sbyte second;

    public override string ToString()
    {
        return $"year/month/day hour:minute:second = {year}/{month}/{day} {hour}:{minute}:{second}";
    }
}

public class OperatingEnvironmentController
{
    public static class External
    {
        private const string OperatingEnvironmentPrefix = "OperatingEnvironment_";
        private const string dllName = "__Internal";

        [DllImport(External.dllName, EntryPoint = "OperatingEnvironment_SetWirelessPriorityMode")]
        internal static extern void SetWirelessPriorityMode(int mode);

        [DllImport(External.dllName, EntryPoint = "OperatingEnvironment_EnableRecording")]
        internal static extern void EnableRecording();

        [DllImport(External.dllName, EntryPoint = "OperatingEnvironment_DisableRecording")]
        internal static extern void DisableRecording();

        [DllImport(External.dllName, EntryPoint = "OperatingEnvironment_EnableScreenShot")]
        internal static extern void EnableScreenShot();

        [DllImport(External.dllName, EntryPoint = "OperatingEnvironment_DisableScreenShot")]
        internal static extern void DisableScreenShot();

        [DllImport(External.dllName, EntryPoint = "OperatingEnvironment_GetCalendarTime")]
        internal static extern bool GetCalendarTime(ref CalendarTime pOutMSec);
    }

    public static void SetWirelessPriorityMode(WirelessPriorityMode mode)
    {
        // Sends the enum's underlying int across the interop boundary, 0 for Default and 1 for
        // OptimizedForWlan.
        OperatingEnvironmentController.External.SetWirelessPriorityMode((int)mode);
    }

    public static void SetRecording(bool enabled)
    {
        // Each call reaches exactly one of the two paired entry points, so false calls
        // DisableRecording rather than passing a flag.
        if (enabled)
        {
            OperatingEnvironmentController.External.EnableRecording();
            return;
        }

        OperatingEnvironmentController.External.DisableRecording();
    }

    public static void SetScreenShot(bool enabled)
    {
        if (enabled)
        {
            OperatingEnvironmentController.External.EnableScreenShot();
            return;
        }

        OperatingEnvironmentController.External.DisableScreenShot();
    }

    /// <summary>
    /// Returns the native success flag, and the caller's struct is filled in place through the ref
    /// argument.
    /// </summary>
    public static bool TryGetCalendarTime(ref CalendarTime calendarTime)
    {
        return OperatingEnvironmentController.External.GetCalendarTime(ref calendarTime);
    }
}

public enum WirelessPriorityMode
{
    Default,
    OptimizedForWlan
}
