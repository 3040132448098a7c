/*
 * Holds the main window's display state as visibility strings, an error message and a topmost
 * flag, for a view to bind to. Every property setter goes through Set, which stores the value and
 * raises PropertyChanged under the property's own name.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace RadiApp.ViewModel;

/// <summary>
/// The main window's state, which the player commands set and the view follows.
/// </summary>
public class MainWindowViewModel : INotifyPropertyChanged
{
    /// <summary>
    /// Each visibility starts as an empty string until something sets it.
    /// </summary>
    private string initializePanelVisibility = string.Empty;

    private string mainPanelVisibility = string.Empty;

    private string errorPanelVisibility = string.Empty;

    private string playButtonVisibility = string.Empty;

    private string pauseButtonVisibility = string.Empty;

    private string errorMessage = string.Empty;

    /// <summary>
    /// Starts false, so the window is not topmost until it is set true.
    /// </summary>
    private bool topmost;

    public event PropertyChangedEventHandler? PropertyChanged;

    public string InitializePanelVisibility
    {
        get { return this.initializePanelVisibility; }
        set { this.Set(ref this.initializePanelVisibility, value); }
    }

    public string MainPanelVisibility
    {
        get { return this.mainPanelVisibility; }
        set { this.Set(ref this.mainPanelVisibility, value); }
    }

    public string ErrorPanelVisibility
    {
        get { return this.errorPanelVisibility; }
        set { this.Set(ref this.errorPanelVisibility, value); }
    }

    public string PlayButtonVisibility
    {
        get { return this.playButtonVisibility; }
        set { this.Set(ref this.playButtonVisibility, value); }
    }

    public string PauseButtonVisibility
    {
        get { return this.pauseButtonVisibility; }
        set { this.Set(ref this.pauseButtonVisibility, value); }
    }

    public string ErrorMessage
    {
        get { return this.errorMessage; }
        set { this.Set(ref this.errorMessage, value); }
    }

    public bool Topmost
    {
        get { return this.topmost; }
        set { this.Set(ref this.topmost, value); }
    }

    /// <summary>
    /// Every set is raised, the same value too, so Topmost true-then-false reaches the view.
    /// </summary>
    private void Set<T>(ref T field, T value, [CallerMemberName] string? name = null)
    {
        // The field is written before the event is raised, so a handler that reads the property
        // sees the new value.
        field = value;
        // CallerMemberName fills in the calling property, so setting Topmost raises "Topmost" and
        // setting ErrorMessage raises "ErrorMessage".
        this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
