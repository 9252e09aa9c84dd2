/*
 * Gives the current time as the wall-clock time captured once when the class initializes plus the
 * milliseconds Environment.TickCount has advanced since then.
 */
using System;

namespace SOLRIFEN.WMDM.Common.Troubleshoot
{
    public static class DateTimePrecisely
    {
        private static readonly DateTime _start = DateTime.Now;
        private static readonly int _startTick = Environment.TickCount;

        public static DateTime Now
        {
            get
            {
                return _start.AddMilliseconds(unchecked(Environment.TickCount - _startTick));
            }
        }
    }
}
