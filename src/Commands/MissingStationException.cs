using System;

namespace RadiApp.Commands;

/// <summary>
/// MissingStationException
/// </summary>
internal class MissingStationException : Exception
{
}
