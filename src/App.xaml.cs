/*
 * At startup, enables priority boost at normal priority, creates the main window, sets its
 * position from values read through a WindowPositionStore, and shows it; at exit, passes the
 * window's position back to a store.
 */
using System.Windows;
using System.Diagnostics;
using RadiApp.Commands;

namespace RadiApp
{
    public partial class App : Application
    {
        MainWindow mainWindow;

        void AppStartUp(object sender, StartupEventArgs e)
        {
            Process process = Process.GetCurrentProcess();
            process.PriorityBoostEnabled = true;
            process.PriorityClass = ProcessPriorityClass.Normal;
            mainWindow = new();
            WindowPositionStore positionStore = WindowPositionStore.A(mainWindow);
            positionStore.fn();
            mainWindow.Left = positionStore.A();
            mainWindow.Top = positionStore.a();
            mainWindow.Show();
        }

        void AppExit(object sender, ExitEventArgs e)
        {
            // If the app exits before startup created the window, nothing is saved.
            if (mainWindow == null) return;

            WindowPositionStore positionStore = WindowPositionStore.fm();
            // Left and Top are doubles, and the cast truncates them, so 120.7 becomes 120.
            positionStore.A((int)mainWindow.Left);
            positionStore.a((int)mainWindow.Top);
            positionStore.fp();
        }
    }
}
