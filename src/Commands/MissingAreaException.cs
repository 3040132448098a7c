using System;

namespace RadiApp.Commands;

/// <summary>
/// Thrown when a stream is started with no area.
/// </summary>
internal class MissingAreaException : Exception
{
}
