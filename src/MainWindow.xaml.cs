/*
 * The start window: reads config.ini beside the program, connects to the mixer and scans it, and
 * opens the update, DSP read and About windows.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;

namespace MatrixUpdate
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        private static MainWindow instance;
        private AboutWindow aboutWindow;
        private string deviceIP;

        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        public MainWindow()
        {
            InitializeComponent();
            // Set before the INI read and the connect, so GetInstance returns this window from
            // then on.
            instance = this;
            XCoreData.shareData();
            // A missing file or key leaves the default, so deviceIP and the versions read as empty
            // strings.
            deviceIP = readIni(FinalConst.INI_IP_Section, FinalConst.INI_KEY_IP);
            XCoreData.coreData.m_fileWareVer[FinalConst.FVM_MCUI] = readIni(FinalConst.INI_Firmware_Section, FinalConst.INI_KEY_MCUV);
            XCoreData.coreData.m_fileWareVer[FinalConst.FVM_FDSP] = readIni(FinalConst.INI_Firmware_Section, FinalConst.INI_KEY_DSPV);
            XCoreData.coreData.m_fileWareVer[FinalConst.FVM_FMCUII] = readIni(FinalConst.INI_Firmware_Section, FinalConst.INI_KEY_MCUIIV);
            XCoreData.coreData.SoftwareName = readIni(FinalConst.INI_Firmware_Section, FinalConst.INI_KEY_Name);
            XCoreData.coreData.Ver = readIni(FinalConst.INI_Firmware_Section, FinalConst.INI_KEY_Ver);
            ipLb.Text = deviceIP;
            // Runs in the constructor, so the TCP connect blocks the UI thread until it succeeds
            // or fails.
            BeginRefresh();
        }

        private string readIni(string section, string key)
        {
            StringBuilder value = new StringBuilder(255);
            // The path is the program's folder plus config.ini, and a value longer than 254
            // characters comes back cut to fit the 255-character buffer.
            GetPrivateProfileString(section, key, "", value, value.Capacity, AppDomain.CurrentDomain.BaseDirectory + "config.ini");
            return value.ToString();
        }

        public static MainWindow GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// Connects again where the link is down, scans the mixer and shows the link on the light.
        /// </summary>
        public void BeginRefresh()
        {
            // Reconnects only while the link is down, since connect first closes any link it has.
            if (!NetCilent.netCilent.isConnected())
                NetCilent.netCilent.connect(deviceIP);
            // Checked again because connect may have failed; the scan's answer comes later through
            // IPProces.recallAddress on the reader thread.
            if (NetCilent.netCilent.isConnected())
                CMDSender.sendCMD_scanDevicesID();
            // The light shows whether the link is up, not whether the scan was answered.
            XCover.setLedStatus(NetCilent.netCilent.isConnected() ? XCover.LED_Status.led_green : XCover.LED_Status.led_default, conLed);
        }

        private void firmwareBtn_Click(object sender, RoutedEventArgs e)
        {
            FirmwareProcess firmwareWindow = new FirmwareProcess();
            firmwareWindow.Owner = this;
            firmwareWindow.ShowDialog();
        }

        private void readDspBtn_Click(object sender, RoutedEventArgs e)
        {
            DSPReadForm dspWindow = new DSPReadForm();
            // Passes the info from the last scan answer; with no answer yet the name is empty and
            // both IDs are 0.
            dspWindow.updateDeviceInfo(IPProces.devInfo);
            dspWindow.updateLed(NetCilent.netCilent.isConnected());
            dspWindow.ShowDialog();
        }

        private void aboutBtn_Click(object sender, RoutedEventArgs e)
        {
            // The About window is made once and shown again on later clicks, not opened modally.
            if (aboutWindow == null)
                aboutWindow = new AboutWindow();
            aboutWindow.Show();
        }
    }
}
