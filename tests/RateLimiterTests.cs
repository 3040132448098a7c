/*
 * Drives a RateLimiter with a dueTime of 0 and a 10 ms period. One test checks that ticks hand the
 * set link on until the timer stops. The other checks that with no link set, nothing is handed on.
 */
using System;
using System.Threading;
using RadiApp.Utilities;
using Xunit;

namespace RadiApp.Tests;

/// <summary>
/// The reconnect timer hands its link on while it runs, and only then.
/// </summary>
public class RateLimiterTests
{
    private static readonly TimeSpan Generous = TimeSpan.FromSeconds(10);

    [Fact]
    public void HandsLinkOnUntilStopped()
    {
        var limiter = new RateLimiter(0, 10);
        var link = new Uri("http://localhost/stream");
        var count = 0;
        // The countdown opens after three hand-ons, which shows the timer keeps repeating rather
        // than firing once.
        using var ticked = new CountdownEvent(3);
        limiter.Restart += uri =>
        {
            Assert.Equal(link, uri);
            Interlocked.Increment(ref count);
            // Signalling a CountdownEvent that has already reached zero throws, and ticks go on
            // arriving after the third.
            if (!ticked.IsSet)
            {
                ticked.Signal();
            }
        };
        limiter.SetRestartTimer(link);
        limiter.StartRestartTimer();
        Assert.True(ticked.Wait(Generous));

        limiter.StopRestartTimer();
        var stoppedAt = Volatile.Read(ref count);
        // About ten periods pass, so any tick that hands the link on after StopRestartTimer
        // returns would show up as a higher count.
        Thread.Sleep(100);
        Assert.Equal(stoppedAt, Volatile.Read(ref count));
    }

    [Fact]
    public void HandsNothingWithoutLink()
    {
        var limiter = new RateLimiter(0, 10);
        using var ticked = new ManualResetEventSlim();
        limiter.Restart += uri => ticked.Set();
        limiter.StartRestartTimer();
        // SetRestartTimer was never called, so the link stays null and no tick hands anything on
        // over roughly ten periods.
        Assert.False(ticked.Wait(100));
        limiter.StopRestartTimer();
    }
}
