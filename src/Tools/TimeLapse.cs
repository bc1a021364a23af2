/*
 * Times a single call with a Stopwatch and returns the elapsed time; the generic form also returns
 * the function's result.
 */
using System;
using System.Diagnostics;

namespace GALREVAN.Framework.Common.Tools;
public class TimeLapse
{
    public static TimeSpan MeasureTime(Action action)
    {
        if (action == null)
        {
            throw new ArgumentNullException(nameof(action));
        }
        var stopwatch = Stopwatch.StartNew();
        // An exception from the action propagates, and no time is returned.
        action();
        stopwatch.Stop();
        return stopwatch.Elapsed;
    }

    public static (TimeSpan, T) MeasureTime<T>(Func<T> func)
    {
        if (func == null)
        {
            throw new ArgumentNullException(nameof(func));
        }
        var stopwatch = Stopwatch.StartNew();
        var res = func();
        stopwatch.Stop();
        return (stopwatch.Elapsed, res);
    }
}
