using System;
using System.IO;

namespace RadiApp.Utilities;

/// <summary>
/// Reads the user's licence key from RadiApp/license.key in the application data folder.
/// </summary>
internal static class SessionHelper
{
    public static string GetLicenseKey()
    {
        var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "RadiApp", "license.key");
        return File.Exists(path) ? File.ReadAllText(path).Trim() : string.Empty;
    }
}
