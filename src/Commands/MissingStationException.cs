using System;

namespace RadiApp.Commands;

/// <summary>
/// Thrown when a stream is started with no station.
/// </summary>
internal class MissingStationException : Exception
{
}
