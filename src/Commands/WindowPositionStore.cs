using System;
using System.IO;
using System.Xml.Linq;

namespace RadiApp.Commands;

/// <summary>
/// Keeps the main window's position between runs in RadiApp/WindowPosition.xml in the user's
/// application data folder.
/// </summary>
internal class WindowPositionStore
{
    private static WindowPositionStore? current;

    private double left;

    private double top;

    /// <summary>
    /// Makes the store for this run; the window's own position is kept when nothing is stored.
    /// </summary>
    public static WindowPositionStore A(MainWindow window)
    {
        current = new WindowPositionStore();
        current.left = window.Left;
        current.top = window.Top;
        return current;
    }

    /// <summary>
    /// The store made at start-up, or a new one where none was made.
    /// </summary>
    public static WindowPositionStore fm()
    {
        return current ??= new WindowPositionStore();
    }

    /// <summary>
    /// Reads the stored position; with no file the position stays as it is.
    /// </summary>
    public void fn()
    {
        var path = GetPath();
        if (!File.Exists(path))
        {
            return;
        }

        var root = XElement.Load(path);
        this.left = (double?)root.Attribute("Left") ?? this.left;
        this.top = (double?)root.Attribute("Top") ?? this.top;
    }

    public double A()
    {
        return this.left;
    }

    public double a()
    {
        return this.top;
    }

    public void A(int value)
    {
        this.left = value;
    }

    public void a(int value)
    {
        this.top = value;
    }

    /// <summary>
    /// Writes the position, creating its folder.
    /// </summary>
    public void fp()
    {
        var path = GetPath();
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        new XElement("WindowPosition", new XAttribute("Left", this.left), new XAttribute("Top", this.top)).Save(path);
    }

    private static string GetPath()
    {
        return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "RadiApp", "WindowPosition.xml");
    }
}
