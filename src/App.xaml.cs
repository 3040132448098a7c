using System.Windows;
using System.Diagnostics;
using RadiApp.Commands;

namespace RadiApp
{
    public partial class App : Application
    {
        MainWindow mw;

        void AppStartUp(object sender, StartupEventArgs e)
        {
            Process process = Process.GetCurrentProcess();
            process.PriorityBoostEnabled = true;
            process.PriorityClass = ProcessPriorityClass.Normal;
            mw = new();
            WindowPositionStore cf = WindowPositionStore.A(mw);
            cf.fn();
            // Set before Show so the window first appears at the stored position.
            mw.Left = cf.A();
            mw.Top = cf.a();
            mw.Show();
        }

        void AppExit(object sender, ExitEventArgs e)
        {
            // Skips saving when the window was never created, so no position is stored.
            if (mw == null) return;

            WindowPositionStore cf = WindowPositionStore.fm();
            // The cast truncates fractions, so 120.7 is stored as 120.
            cf.A((int)mw.Left);
            cf.a((int)mw.Top);
            cf.fp();
        }
    }
}
