using System;

namespace RadiApp.Commands;

/// <summary>
/// Thrown by a command that does not override Execute.
/// </summary>
internal class NotSupportedCommandException : Exception
{
}
