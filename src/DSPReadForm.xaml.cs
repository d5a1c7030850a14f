/*
 * Window that asks the device for its DSP code, follows the read through window messages and
 * offers to save the result as a .bin file. A click resets the shared read data, sends the read
 * command and disables the button. Progress and finish messages arriving at the static
 * MessageReceiver then move the progress bar, and the finish message enables the button again and
 * opens the save prompt. The saved bytes come from XCoreData.coreData.m_dspRead.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Microsoft.Win32;

using CommLibrary;//copydatastruct
namespace MatrixUpdate
{
    /// <summary>
    /// DSPReadForm.xaml 的交互逻辑
    /// </summary>
    public partial class DSPReadForm : Window
    {
        /// <summary>
        /// Static, so one receiver serves every instance; each instance adds its handler in the
        /// constructor and removes it on closing, otherwise the static event would keep a closed
        /// form referenced and still call it.
        /// </summary>
        static MessageReceiver m_MsgRecver = new MessageReceiver(FinalConst.DspReadFormClass, "ReadDsp from Device Form");
        SaveFileDialog saveDlg = new SaveFileDialog();
        
        public DSPReadForm()
        {
            InitializeComponent();
            XCoreData.shareData();
            m_MsgRecver.WndProc +=new EventHandler<MessageEventArgs>(WindowMsg_recevierWndProc);
        }
        private void WindowMsg_recevierWndProc(object sender, MessageEventArgs e)
        {
            // Only this message id is handled; preWph picks the stage, and any other stage code is
            // ignored.
            if (e.Message == FinalConst.USER_MSG_DSP_FirmwareRead)//COPYDATASTRUCT结构将被传递过来
            {
                COPYDATASTRUCT data = Marshal.PtrToStructure<COPYDATASTRUCT>(e.lParam);
                switch (data.preWph)
                {
                    case FinalConst.MSG_DSP_Reading:
                        {
                        int index = data.preWpl;
                        // preWpl carries the index of the packet just read.
                        pbar.Value = index;
                        updatePrecent(index);
                    }
                    break;
                 case FinalConst.MSG_DSP_ReadFinish:
                    {
                        pbar.Value = FinalConst.MAX_DSP_Package;
                        rdspLb.Content = "100%";
                        readDSPBtn.IsEnabled = true;
                        popupDialogForChoose();
                    }
                    break;     
                }
            }
        }

        public void popupDialogForChoose()
        {
            //messagebox
            if (MessageBox.Show("Do you want to save to file ?", "Confirmation", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                Debug.WriteLine("you choose yes item to save");
                saveDlg.InitialDirectory = AppDomain.CurrentDomain.BaseDirectory;
                saveDlg.Filter = "Bin File|*.bin";
                saveDlg.OverwritePrompt = true;

                if (saveDlg.ShowDialog() == true)
                {
                    string fName = saveDlg.FileName;
                    IOBinaryOperation.writeBinaryToFile(fName, XCoreData.coreData.m_dspRead);
                }
                this.readDSPBtn.IsEnabled = true;

            }
        }

        public void updateDeviceInfo(CDeviceInfo dev)
        {
            devinfoLb.Content = dev.getDevInfo();
        }
        public void updatePrecent(int index)
        {
            int maxT = (int)pbar.Maximum;
            // The index is zero-based, hence + 1: with a maximum of 400, index 199 gives 200 / 400
            // = 50%.
            double rate = (double)(index + 1) / maxT;
            int p = (int)(rate * 100);
            rdspLb.Content = string.Format("{0}%", p);
        }

        private void readDSPBtn_Click(object sender, RoutedEventArgs e)
        {
            Button bt = (Button)sender;
            if (NetCilent.netCilent.isConnected())
            {
                // Resets the shared DSP read data before the request goes out.
                XCoreData.coreData.clearDSP_readData();

                CMDSender.sendCMD_DSP_FirmwareRead(XCoreData.coreData.APP_ID,XCoreData.coreData.Device_ID);
                // Stays disabled until the finish message enables it again.
                bt.IsEnabled = false;
            }
            else 
            {
                MessageBox.Show("No net work connected ,please recheck ");
                bt.IsEnabled=true;
            }
        }

        public void updateLed(bool sts)
        {
            if (sts)
            {
                XCover.setLedStatus( XCover.LED_Status.led_green,conLed );
            }
            else
            {
                XCover.setLedStatus(XCover.LED_Status.led_default,conLed);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void manualExportBtn_Click(object sender, RoutedEventArgs e)
        {
            // Lets the user save the last read data again without a new read.
            popupDialogForChoose();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            m_MsgRecver.WndProc -= WindowMsg_recevierWndProc;

            // Setting DialogResult is allowed only on a window shown with ShowDialog, so this form
            // must be opened modally.
            this.DialogResult = true;//必加代码
        }
    }
}
