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
        Assert.Throws<NotSupportedCommandException>(() => command.Execute(null));
    }

    private class PlainCommand : PlayerCommandBase
    {
        public PlainCommand(MainWindowViewModel viewModel)
            : base(viewModel)
        {
        }
    }
}
