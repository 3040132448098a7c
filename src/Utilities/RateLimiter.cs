using System;
using System.Threading;

namespace RadiApp.Utilities;

/// <summary>
/// A restart timer: once started it fires after dueTime ms and then every period ms, handing the
/// link it was set to on to Restart, until it is stopped.
/// </summary>
internal class RateLimiter
{
    private readonly object gate = new ();

    private readonly Timer timer;

    private readonly int dueTime;

    private readonly int period;

    private Uri? uri;

    private bool running;

    public RateLimiter(int dueTime, int period)
    {
        this.dueTime = dueTime;
        this.period = period;
        this.timer = new Timer(this.OnTick, null, Timeout.Infinite, Timeout.Infinite);
    }

    public event Action<Uri>? Restart;

    public void SetRestartTimer(Uri value)
    {
        this.uri = value;
    }

    public void StartRestartTimer()
    {
        lock (this.gate)
        {
            this.running = true;
            this.timer.Change(this.dueTime, this.period);
        }
    }

    /// <summary>
    /// Holds the lock that a tick takes, so nothing is handed on once this returns.
    /// </summary>
    public void StopRestartTimer()
    {
        lock (this.gate)
        {
            this.running = false;
            this.timer.Change(Timeout.Infinite, Timeout.Infinite);
        }
    }

    private void OnTick(object? state)
    {
        lock (this.gate)
        {
            if (this.running && this.uri != null)
            {
                this.Restart?.Invoke(this.uri);
            }
        }
    }
}
