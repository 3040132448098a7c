/*
 * Main window, whose constructor loads the layout its XAML markup defines.
 */
using System.Windows;

namespace RadiApp
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
