using System;

namespace RadiApp.Commands;

/// <summary>
/// NotSupportedCommandException
/// </summary>
internal class NotSupportedCommandException : Exception
{
}
