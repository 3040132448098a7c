namespace RadiApp.Utilities;

/// <summary>
/// The program's one AppServices.
/// </summary>
internal class AppServices
{
    private static readonly AppServices Instance = new ();

    public static AppServices GetInstance()
    {
        return Instance;
    }
}
