using System.Windows;

namespace TelviLix
{
    /// <summary>
    /// Opened by Ctrl+F+T on the main window. Nothing reads its outcome.
    /// </summary>
    public partial class LoginWindow : Window
    {
        public LoginWindow()
        {
            InitializeComponent();
        }

        private void btn_Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
