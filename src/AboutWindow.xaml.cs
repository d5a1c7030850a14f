/*
 * Shows the software name and version from the shared core data, and hides instead of closing so
 * the same window object can be shown again.
 */
using System.Windows;
using System.ComponentModel;

namespace MatrixUpdate
{
    /// <summary>
    /// AboutWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AboutWindow : Window
    {
        public AboutWindow()
        {
            InitializeComponent();
            softname.Content = XCoreData.coreData.SoftwareName;
            version.Content = "Version " + XCoreData.coreData.Ver;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            this.Hide();
            e.Cancel = true;
        }
    }
}
