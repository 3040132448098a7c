/*
 * Tests the base behaviour of player commands through a bare subclass that overrides nothing. One
 * test checks CanExecute and Execute. The other checks that StopPlayback silences the inherited
 * poll timer.
 */
using System;
using System.Threading;
using RadiApp.Commands;
using RadiApp.ViewModel;
using Xunit;

namespace RadiApp.Tests;

/// <summary>
/// The command contract that every player command inherits.
/// </summary>
public class PlayerCommandBaseTests
{
    [Fact]
    public void CommandWithoutExecuteThrowsAndCanExecute()
    {
        var command = new PlainCommand(new MainWindowViewModel());
        Assert.True(command.CanExecute(null));
        // PlainCommand has no Execute of its own, so the call reaches the base one and must throw.
        Assert.Throws<NotSupportedCommandException>(() => command.Execute(null));
    }

    [Fact]
    public void StopPlaybackStopsThePollTimer()
    {
        var command = new PlainCommand(new MainWindowViewModel());
        command.PollThenStop();
        var stoppedAt = Volatile.Read(ref command.Polls);
        // At 1500 ms, any tick still firing after StopPlayback would raise Polls above the count
        // taken once it returned.
        Thread.Sleep(1500);
        Assert.Equal(stoppedAt, Volatile.Read(ref command.Polls));
    }

    private class PlainCommand : PlayerCommandBase
    {
        public int Polls;

        public PlainCommand(MainWindowViewModel viewModel)
            : base(viewModel)
        {
        }

        public void PollThenStop()
        {
            // Each tick the timer hands on increments Polls atomically, since ticks run on timer
            // threads.
            PollThrottle.Restart += uri => Interlocked.Increment(ref this.Polls);
            PollThrottle.SetRestartTimer(new Uri("http://localhost/poll"));
            PollThrottle.StartRestartTimer();
            this.StopPlayback();
        }
    }
}
