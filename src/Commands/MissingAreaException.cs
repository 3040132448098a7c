using System;

namespace RadiApp.Commands;

/// <summary>
/// MissingAreaException
/// </summary>
internal class MissingAreaException : Exception
{
}
