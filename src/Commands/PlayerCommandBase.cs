/*
 * Shared base for the player's WPF commands: it holds static playback state common to every
 * command, builds the stream address and hands it to a restart timer that feeds the playback
 * session, and switches the bound view model between the initialize, main and error panels. A
 * stream starts with StartStream, which looks up the station's playlist address from a station XML
 * document, appends a fresh hashed session id, then stops, loads and starts the reconnect timer.
 * Stopping goes through ResetState, which halts the session, the reconnect timer and the poll
 * timer. Error paths reset that state first and then show their message on the UI thread.
 */
using RadiApp.Utilities;
using RadiApp.ViewModel;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Media;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Xml.Linq;
using Windows.Web.Http;
using Windows.Web.Http.Headers;

namespace RadiApp.Commands;

/// <summary>
/// Subclasses override Execute, because the base version throws; CanExecute always returns true.
/// </summary>
internal abstract class PlayerCommandBase : ICommand
{
    /// <summary>
    /// Static, so every command instance shares this timer; StartStream loads it with the stream
    /// address and StopStream halts it.
    /// </summary>
    protected static RateLimiter ReconnectThrottle = new (0, 5000);

    /// <summary>
    /// Poll timer, started by ResetLoadTimer and halted by StopLoadTimer and ResetState.
    /// </summary>
    protected static RateLimiter PollThrottle = new (0, 1000);

    protected static PlaybackController PlaybackSession = new ();

    protected static string StationName = string.Empty;

    protected static string AreaId = string.Empty;

    protected static DateTime? LastUpdated = null;

    protected static HttpStatusCode? LastPlaybackStatus = null;

    protected static string StationId = string.Empty;

    /// <summary>
    /// MainWindowViewModel
    /// </summary>
    private MainWindowViewModel? mainWindowViewModel;

    /// <summary>
    /// Runs once, before the first command is built, so the reconnect timer is wired to the session
    /// once however many commands exist.
    /// </summary>
    static PlayerCommandBase()
    {
        // Each link that the reconnect timer hands on is played by the shared playback session.
        ReconnectThrottle.Restart += PlaybackSession.Play;
    }

    /// <summary>
    /// Each instance subscribes its own network handler and never unsubscribes, so a network loss
    /// runs ShowNetworkError once per constructed command.
    /// </summary>
    protected PlayerCommandBase(MainWindowViewModel inMainWindowViewModel)
    {
        this.SetViewModel(inMainWindowViewModel);

        // ネットワーク状態が変化したイベントの登録
        NetworkChange.NetworkAvailabilityChanged += this.OnNetworkAvailabilityChanged;
    }

    /// <summary>
    /// Forwarding to CommandManager.RequerySuggested lets WPF re-query CanExecute on its own input
    /// and focus changes instead of the command raising the event itself.
    /// </summary>
    public event EventHandler? CanExecuteChanged
    {
        add
        {
            CommandManager.RequerySuggested += value;
        }

        remove
        {
            CommandManager.RequerySuggested -= value;
        }
    }

    /// <summary>
    /// MainWindowViewModelを返す
    /// </summary>
    /// <returns></returns>
    protected MainWindowViewModel GetViewModel()
    {
        return this.mainWindowViewModel;
    }

    protected void SetViewModel(MainWindowViewModel value)
    {
        this.mainWindowViewModel = value;
    }

    protected AppServices GetStateService()
    {
        return AppServices.GetInstance();
    }

    public bool CanExecute(object? parameter)
    {
        return true;
    }

    public virtual void Execute(object? parameter)
    {
        // Reached only when a subclass does not override Execute.
        throw new NotSupportedCommandException();
    }

    /// <summary>
    /// Each call builds a new client that asks for keep-alive connections and gzip, deflate or br
    /// responses; nothing here keeps or disposes it.
    /// </summary>
    protected Windows.Web.Http.HttpClient CreateHttpClient()
    {
        var client = new Windows.Web.Http.HttpClient();
        var headers = client.DefaultRequestHeaders;
        headers.Connection.Add(new HttpConnectionOptionHeaderValue("keep-alive"));
        headers.AcceptEncoding.ParseAdd("gzip, deflate, br");
        return client;
    }

    /// <summary>
    /// State is reset on the calling thread, then Invoke blocks until the error panel is shown on
    /// the UI thread, which the bound view model needs because the network event may arrive on
    /// another thread.
    /// </summary>
    protected void ShowNetworkError()
    {
        PlaybackSession.Stop();
        ResetState();

        Application.Current.Dispatcher.Invoke(new Action(this.ShowNetworkErrorMessage));
    }

    protected void ShowConnectionFailedError()
    {
        PlaybackSession.Stop();
        ResetState();

        Application.Current.Dispatcher.Invoke(new Action(this.ShowConnectionFailedMessage));
    }

    protected void ShowSystemError()
    {
        PlaybackSession.Stop();
        ResetState();

        Application.Current.Dispatcher.Invoke(new Action(this.ShowSystemErrorMessage));
    }

    protected void ShowInitializePanel()
    {
        // nameof(Visibility.Visible) and Visibility.Collapsed.ToString() both give the enum member
        // name as a string, and exactly one of the three panels is set visible.
        this.GetViewModel().InitializePanelVisibility = nameof(Visibility.Visible);
        this.GetViewModel().MainPanelVisibility = Visibility.Collapsed.ToString();
        this.GetViewModel().ErrorPanelVisibility = Visibility.Collapsed.ToString();
    }

    protected void ShowMainPanel()
    {
        this.GetViewModel().InitializePanelVisibility = Visibility.Collapsed.ToString();
        this.GetViewModel().MainPanelVisibility = nameof(Visibility.Visible);
        this.GetViewModel().ErrorPanelVisibility = Visibility.Collapsed.ToString();
    }

    protected void ShowErrorMessage(string message)
    {
        this.GetViewModel().ErrorMessage = message;
        this.GetViewModel().InitializePanelVisibility = Visibility.Collapsed.ToString();
        this.GetViewModel().MainPanelVisibility = Visibility.Collapsed.ToString();
        this.GetViewModel().ErrorPanelVisibility = nameof(Visibility.Visible);

        // 一旦Falseに設定しないと、Windowの最背面になった時に2回前に戻ってしまう
        this.GetViewModel().Topmost = true;
        this.GetViewModel().Topmost = false;
        SystemSounds.Exclamation.Play();
    }

    protected void ShowPlayButton()
    {
        this.GetViewModel().PlayButtonVisibility = nameof(Visibility.Visible);
        this.GetViewModel().PauseButtonVisibility = Visibility.Collapsed.ToString();
    }

    protected void ShowPauseButton()
    {
        this.GetViewModel().PlayButtonVisibility = Visibility.Collapsed.ToString();
        this.GetViewModel().PauseButtonVisibility = nameof(Visibility.Visible);
    }

    protected void StopPlayback()
    {
        ResetState();
    }

    /// <summary>
    /// Static, so error paths can stop everything without an instance; the order is the session
    /// first, then the reconnect timer and process priority, then the poll timer.
    /// </summary>
    protected static void ResetState()
    {
        PlaybackSession.Stop();
        StopStream();
        StopLoadTimer();
    }

    protected static void ResetLoadTimer()
    {
        PollThrottle.StartRestartTimer();
    }

    protected static void StopLoadTimer()
    {
        PollThrottle.StopRestartTimer();
    }

    /// <summary>
    /// 再生URLを組み立てて、タイマー制御を開始する
    /// </summary>
    protected void StartStream()
    {
        if (AreaId == null)
        {
            throw new MissingAreaException();
        }

        if (StationId == null)
        {
            throw new MissingStationException();
        }

        // Raised to High while streaming; if no station address is found, the error path below
        // runs StopStream and restores Normal.
        Process.GetCurrentProcess().PriorityClass = ProcessPriorityClass.High;
        var sessionId = this.GetSessionId();
        var stationUrl = GetStationUrl(StationId);
        if (string.IsNullOrEmpty(stationUrl))
        {
            this.ShowConnectionFailedError();
            return;
        }

        // The session id is new on every call, so each start sends a different lsid value.
        var uri = new Uri($"{stationUrl}?station_id={StationId}&l=15&lsid={sessionId}&type=b");
        // Stopping before loading the new address keeps a running timer from firing with the
        // previous one; starting it last begins handing the new link to PlaybackSession.Play.
        ReconnectThrottle.StopRestartTimer();
        ReconnectThrottle.SetRestartTimer(uri);
        ReconnectThrottle.StartRestartTimer();
    }

    /// <summary>
    /// 再生のタイマー制御を止める
    /// </summary>
    protected static void StopStream()
    {
        ReconnectThrottle.StopRestartTimer();
        Process.GetCurrentProcess().PriorityClass = ProcessPriorityClass.Normal;
    }

    /// <summary>
    /// 放送局固有のURLを取得する。
    /// 候補のURLが1つもない場合は空文字を返す。
    /// </summary>
    /// <param name="stationId">放送局ID</param>
    /// <returns>放送局固有のURL</returns>
    private static string GetStationUrl(string? stationId)
    {
        if (stationId == null)
        {
            return string.Empty;
        }

        // XElement.Load fetches and parses synchronously on the calling thread, so a network or
        // parse failure throws out of StartStream rather than giving an empty result.
        var urlXml = XElement.Load($"https://radiko.jp/v3/station/stream/pc_html5/{stationId}.xml");
        // A missing attribute casts to null and fails the comparison. Example: with a first url
        // element marked areafree="1" and a second marked areafree="0" timefree="0", only the
        // second is kept, and its playlist_create_url text is returned.
        var urlLists = urlXml.Descendants("url").Where(
                element => (string?)element.Attribute("areafree") == "0" && (string?)element.Attribute("timefree") == "0");

        // At least one plain (areafree="0", timefree="0") candidate is required; with none, the
        // result is empty.
        if (!urlLists.Any())
        {
            return string.Empty;
        }

        var url = urlLists.FirstOrDefault();
        if (url == null)
        {
            return string.Empty;
        }

        var playlist = url.Element("playlist_create_url");
        if (playlist == null)
        {
            return string.Empty;
        }

        return playlist.Value;
    }

    /// <summary>
    /// セッションIDを生成する
    /// </summary>
    /// <returns>乱数とキーから生成したハッシュ文字列</returns>
    private string GetSessionId()
    {
        // ランダムな値を生成する
        var result = RandomNumberGenerator.GetInt32(0, 1000000000).ToString();
        // The random value lies between 0 and 999999999 and is hashed as its decimal text followed
        // by the license key; MD5 yields 16 bytes, so the id is 32 characters long.
        var data = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(result + SessionHelper.GetLicenseKey()));
        var stringBuilder = new StringBuilder();
        foreach (var d in data)
        {
            // x2 writes each byte as two lowercase hex digits, for example byte 10 becomes "0a",
            // which keeps the length fixed.
            stringBuilder.Append(d.ToString("x2"));
        }

        return stringBuilder.ToString();
    }

    private void OnNetworkAvailabilityChanged(object? sender, NetworkAvailabilityEventArgs e)
    {
        // Only a loss of network shows the error; regaining it does nothing, so the user must
        // reconnect by hand.
        if (e.IsAvailable)
        {
            return;
        }

        this.ShowNetworkError();
    }

    private void ShowNetworkErrorMessage()
    {
        this.ShowErrorMessage("ネットワークに繋がっていない可能性があります。\n接続を確認して再接続してください。");
    }

    private void ShowConnectionFailedMessage()
    {
        this.ShowErrorMessage("接続に失敗しました\nしばらく待って再接続してください。");
    }

    private void ShowSystemErrorMessage()
    {
        this.ShowErrorMessage("システムに問題が発生しました。");
    }
}
