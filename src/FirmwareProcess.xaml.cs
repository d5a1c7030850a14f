/*
 * Runs the firmware update window that sends the controller (MCU), second controller (MCU2) and
 * DSP images to the connected mixer in turn, and also saves and reloads the device's memory. On
 * load it reads each firmware file from the lib folder into the shared XCoreData buffers. The
 * Update button sends the first enter-ready command, and from then on the device drives the
 * sequence through WFP_ModualNotify messages. Those messages set the progress bar and stage lights
 * and decide the next step. After MCU1 finishes, a reboot countdown runs, then MCU2 is reset and
 * polled every second until it starts. After MCU2 the DSP is reset. Progress and stage state live
 * in the XCoreData singleton and in FinalConst.updateType, so handlers rely on the order in which
 * the device reports stages.
 */
using System;
using System.Linq;
using System.IO;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using CommLibrary;
using Microsoft.Win32;
namespace MatrixUpdate
{
    public partial class FirmwareProcess : System.Windows.Window
    {
        public static CDeviceInfo devtest = new CDeviceInfo();

        /// <summary>
        /// Passed to the ReverClock, which counts down before the MCU2 reset is sent after MCU1
        /// finishes.
        /// </summary>
        private const int DelayWaitTime = 16;//seconds,delyaing time

        /// <summary>
        /// Message ID of the stage and progress notifications handled in WindowMsg_recevierWndProc,
        /// where preWph carries the stage and preWpl its number.
        /// </summary>
        private const uint WFP_ModualNotify = FinalConst.USER_MSG_MCU_FirmwareUpdate;
        /// <summary>
        /// Message ID for memory-export progress; only preWph equal to Type_Export_Progress is
        /// acted on.
        /// </summary>
        private const uint WFP_CollectingExport = FinalConst.USER_MSG_Memory_ReadWrite; //Collect progress
        private const int Type_Export_Progress = FinalConst.MSG_Memory_Export;

        /// <summary>
        /// Static, so the receiver and the clock below outlive any one window, and every
        /// constructed window adds its own handlers to them, and takes them off as it closes.
        /// </summary>
        private static MessageReceiver m_MsgRecver = new MessageReceiver(FinalConst.FirmwareUpdateClass, "FirmwareUpdateWindow");

        private static ReverClock rclock = new ReverClock(DelayWaitTime);

        /// <summary>
        /// Repeats the MCU2 enter-ready command every ResetElaps ms; started on FM_StartMCU2 and
        /// stopped on FM_StartMcu.
        /// </summary>
        private System.Timers.Timer mcuLoopTimer;

        /// <summary>
        /// Milliseconds the message handler sleeps after the DSP finish notice.
        /// </summary>
        private const int DELAYS = 3000;

        #region init timer for waiting  mcu update
        void initialTimer()
        {
            // ResetElaps is an instance field initializer, so it is already 1000 when the
            // constructor calls this.
            mcuLoopTimer = new System.Timers.Timer(ResetElaps);
            mcuLoopTimer.AutoReset = true;
            // Enabling and then stopping leaves the timer configured but idle until the first
            // FM_StartMCU2.
            mcuLoopTimer.Enabled = true;
            mcuLoopTimer.Elapsed += acktimer_ElapsedHandle;
            mcuLoopTimer.Stop();
        }
        public void stopTimer()
        {
            mcuLoopTimer.Stop();
        }
        /// <summary>
        /// Runs on a thread-pool thread, since the timer has no synchronizing object, and touches
        /// only XCoreData and CMDSender, not UI elements.
        /// </summary>
        void acktimer_ElapsedHandle(object sender, System.Timers.ElapsedEventArgs e)
        {
            sendLoop_MCU_EnterReady();
            System.Diagnostics.Debug.WriteLine("ack timer  is handing to send mcu_enter ready 0xEF...........");
        }
        #endregion


        SaveFileDialog saveDlg = new SaveFileDialog();
        OpenFileDialog openDlg = new OpenFileDialog();

        double ResetElaps = 1000;
        /// <summary>
        /// Hooks the shared receiver and clock, builds the idle loop timer and appends file version
        /// strings to the stage labels.
        /// </summary>
        public FirmwareProcess()
        {
            this.InitializeComponent();
            XCoreData.shareData();
            m_MsgRecver.WndProc += this.WindowMsg_recevierWndProc;
         
            rclock.countDownEvent += new ReverClock.clockCountDown(clockCountDown);
            rclock.clockOverEvent += new ReverClock.clockOver(clockOverProces);
            
            initialTimer();

            // The labels follow the m_fileWare layout: index 0 is MCU, 2 is MCU 1763 (shown as
            // MCU2) and 1 is DSP.
            lab0.Text += "_V" + XCoreData.coreData.m_fileWareVer[FinalConst.FVM_MCUI];
            lab1.Text += "_V" + XCoreData.coreData.m_fileWareVer[FinalConst.FVM_FMCUII];
            lab2.Text += "_V" + XCoreData.coreData.m_fileWareVer[FinalConst.FVM_FDSP];
        }
        /// <summary>
        /// Turns all four lights gray and then lights conLed0 to conLed3 by name. The index must be
        /// 0 to 3, or FindName returns null and setting Background throws.
        /// </summary>
        void UpdateIndexLed(int index)
        {
            conLed0.Background = System.Windows.Media.Brushes.Gray;
            conLed1.Background = System.Windows.Media.Brushes.Gray;
            conLed2.Background = System.Windows.Media.Brushes.Gray;
            conLed3.Background = System.Windows.Media.Brushes.Gray;

            var currentLed = this.FindName("conLed" + index) as System.Windows.Controls.Border;
            currentLed.Background = System.Windows.Media.Brushes.Lime;
        }
        #region   window receiverd 
        /// <summary>
        /// Drives the update state machine. Each stage notice resets the bar to the block count in
        /// preWpl, FM_Progress moves it, and FM_MCUFinish chooses between starting MCU2 and
        /// starting the DSP.
        /// </summary>
        private void WindowMsg_recevierWndProc(object sender, MessageEventArgs e)
        {
            if (e.Message == WFP_ModualNotify)
            {
                // lParam points to a COPYDATASTRUCT that is copied into managed memory before its
                // fields are read.
                COPYDATASTRUCT mystr = System.Runtime.InteropServices.Marshal.PtrToStructure<COPYDATASTRUCT>(e.lParam);
                switch (mystr.preWph)
                {
                     
                    // MCU2 is rebooting into update mode: keep sending enter-ready every second
                    // until the device answers with FM_StartMcu.
                    case (int)FirmwareUpdateMSG.FM_StartMCU2:
                        UpdateInfo("MCU2 IAP...");
                        mcuLoopTimer.Start();
                        UpdateIndexLed(FinalConst.FVM_MCUII);   
                        break;

                    // preWpl is the number of blocks to send, used as the bar maximum so
                    // FM_Progress indices map straight onto it.
                    case (int)FirmwareUpdateMSG.FM_StartMcu:
                        int num = mystr.preWpl;

                        mcuLoopTimer.Stop();

                        // For example, preWpl 120 sets Maximum to 120, and a later FM_Progress
                        // index of 59 shows 50%.
                        pbar.Maximum = num;
                        pbar.Value = 0;//reset the pbar response to the network
                        lbprecent.Text = "0";
                        UpdateInfo("Begin update MCU firmware,wait...");
                        // Lights the stage in FinalConst.updateType, which the Update button and
                        // the MCU finish branches set before this notice arrives.
                        UpdateIndexLed(FinalConst.updateType);//mcucmdtype                              
                        break;
                    case (int)FirmwareUpdateMSG.FM_StartDSP:
                        int numDsp = mystr.preWpl;
                        System.Diagnostics.Debug.WriteLine("recevie msg will set the proegess max is :{0}", numDsp);
                        pbar.Maximum = numDsp;
                        pbar.Value = 0;//reset the pbar response to the network
                        lbprecent.Text = "0";
                        UpdateInfo("Begin update DSP firmware,wait....");
                        UpdateIndexLed(FinalConst.updateType);//mcucmdtype
                        break;
                    // preWpl is the zero-based index of the block just sent.
                    case (int)FirmwareUpdateMSG.FM_Progress:
                        int index = mystr.preWpl;
                        pbar.Value = index;
                        updatePrecent(index);
                        break;
                    // The same notice ends both MCU stages. Device_ID against devid1763 and the
                    // update flags tell which one has finished.
                    case (int)FirmwareUpdateMSG.FM_MCUFinish://function mcu  finish  ,you will be update mcuII now
                        updateBtn.IsEnabled = false;
                        pbar.Value = 0;//reset the pbar response to the network
                        lbprecent.Text = "MCU firmware updating successfully....";
                        UpdateInfo("MCU firmware updating successfully....");
                        System.Diagnostics.Debug.WriteLine("MCU firmware updating successfully....");
                        System.Diagnostics.Debug.WriteLine("XCoreData.coreData.isMCU1763():" + XCoreData.coreData.isMCU1763());
                        System.Diagnostics.Debug.WriteLine(" XCoreData.coreData.m_updateFlag[FinalConst.FVM_MCUI]:" + XCoreData.coreData.m_updateFlag[FinalConst.FVM_MCUI]);

                        // First MCU finish: Device_ID is still the main controller, and flag 0 is
                        // still 0 because the Update button reset the flags.
                        if ((!XCoreData.coreData.isMCU1763()) && (XCoreData.coreData.m_updateFlag[FinalConst.FVM_MCUI] == 0))
                        {
                            //here mean main mcu update finish,
                            XCoreData.coreData.m_updateFlag[FinalConst.FVM_MCUI] = 1;

                            System.Diagnostics.Debug.WriteLine("XCoreData.coreData.firmware_loaded[FinalConst.FVM_FMCUII]:" + XCoreData.coreData.firmware_loaded[FinalConst.FVM_FMCUII]);
                            lbprecent.Text = "MCU firmware updating successfully....";
                            UpdateInfo("MCU firmware updating successfully....");
                            XCoreData.coreData.m_updateFlag[FinalConst.FVM_MCUI] = 1;
                            //is MCUII exist ; 
                            if (XCoreData.coreData.firmware_loaded[FinalConst.FVM_FMCUII])
                            {
                                // Only when an MCU2 image was loaded; when the countdown ends,
                                // clockOverProces calls sendcmd_MCU1763.
                                rclock.startClock();  
                                
                                UpdateInfo("MCU2 update will continue after device rebooting,please wait...");                               
                            }
                            System.Diagnostics.Debug.WriteLine("matrix MCUI update finish....");
                            // The next start notice lights the LED for this stage.
                            FinalConst.updateType = FinalConst.FVM_MCUII;
                        }
                        else if ((XCoreData.coreData.m_updateFlag[FinalConst.FVM_MCUI] == 1) && (XCoreData.coreData.isMCU1763()) && (XCoreData.coreData.m_updateFlag[FinalConst.FVM_FMCUII] == 0))
                        {
                            // Sets the stage to 2 so the following DSP start lights conLed2.
                            FinalConst.updateType = 2;
                            System.Diagnostics.Debug.WriteLine("update  mcu1763 finish here.. updateflag is .{0}", XCoreData.coreData.m_updateFlag[FinalConst.FVM_FMCUII]);

                            // Guards against a repeated finish notice: the flag is set on the
                            // first one, so the DSP reset is sent only once.
                            if (XCoreData.coreData.m_updateFlag[FinalConst.FVM_FMCUII] == 0)
                            {
                                XCoreData.coreData.m_updateFlag[FinalConst.FVM_FMCUII] = 1;
                                lbprecent.Text = "MCU2 firmware updating successfully....";
                                UpdateInfo("MCU2 firmware updating successfully....");
                                System.Diagnostics.Debug.WriteLine("at the finally the device id is  {0}", XCoreData.coreData.Device_ID);

                                // Switches Device_ID from the MCU2 address back to backDevice_ID
                                // before addressing the DSP reset.
                                if (XCoreData.coreData.firmware_loaded[FinalConst.FVM_MCUI])
                                {
                                    XCoreData.coreData.Device_ID = XCoreData.coreData.backDevice_ID;
                                    //重启
                                    ushort appid = XCoreData.coreData.APP_ID;
                                    ushort devid = XCoreData.coreData.Device_ID;
                                    // One less than the DSP segment count, for example 100
                                    // segments sends 99.
                                    int bolckNum = XCoreData.coreData.firmware_segment[FinalConst.FVM_FDSP] - 1;
                                    CMDSender.sendCMD_DSP_GotoRest(appid, devid, bolckNum);
                                    lbprecent.Text = "";
                                    UpdateInfo("Begin update DSP firmware now...");
                                }
                            }
                        }
                        break;
                    // Final stage: the main window refreshes and the flags clear so a new run
                    // starts from MCU1.
                    case (int)FirmwareUpdateMSG.FM_DSPFinish:
                        pbar.Value = 0;//reset the pbar response to the network
                        lbprecent.Text = "DSP firmware updating successfully....";
                        UpdateInfo("Update completed...");
                        UpdateIndexLed(3);
                        MainWindow.GetInstance().BeginRefresh();
                        XCoreData.coreData.resetUpdateFalg();
                        // Blocks the thread that delivered the message for DELAYS ms (3 s).
                        System.Threading.Thread.Sleep(DELAYS);
                        break;
                    // A flash error ends the chain: the device is addressed again by its own ID
                    // and the Update button can start it anew.
                    case (int)FirmwareUpdateMSG.FM_Error_MCUFlush:
                    case (int)FirmwareUpdateMSG.FM_Error_DSPFlush:
                        mcuLoopTimer.Stop();
                        XCoreData.coreData.Device_ID = XCoreData.coreData.backDevice_ID;
                        XCoreData.coreData.resetUpdateFalg();
                        updateBtn.IsEnabled = true;
                        UpdateInfo((mystr.preWph == (int)FirmwareUpdateMSG.FM_Error_MCUFlush ? "MCU" : "DSP") + " firmware flash error, update stopped.");
                        MessageBox.Show(lbprecent.Text);
                        break;
                }
            }
            else if (e.Message == WFP_CollectingExport)
            {
                //here is for exporting all  memory progress display;
                COPYDATASTRUCT mystr = System.Runtime.InteropServices.Marshal.PtrToStructure<COPYDATASTRUCT>(e.lParam);
                // preWph is the export sub-type and preWpl the chunk index.
                int subType = mystr.preWph;
                if (subType == Type_Export_Progress)
                {

                    int index = mystr.preWpl;
                    // Export progress goes through the fixed 33-chunk overload, not the bar
                    // maximum.
                    updatePrecent(index, lbprecent);
                    if (index == FinalConst.Memory_Max_Package - 1)
                        popupDialogForChoose();
                }

            }
        }
        #endregion
        /// <summary>
        /// Switches Device_ID to the derived MCU2 address and sends it a reset. isMCU1763 then
        /// returns true, which the second FM_MCUFinish branch relies on.
        /// </summary>
        public void sendcmd_MCU1763()
        {

            if (XCoreData.coreData.firmware_loaded[FinalConst.FVM_FMCUII] == false)
            {
                MessageBox.Show("Firmware MCUII is not exists or has been damaged.");
            }
            else
            {
                System.Diagnostics.Debug.WriteLine("XCoreData.coreData.devid1763:" + XCoreData.coreData.devid1763);
                XCoreData.coreData.Device_ID = XCoreData.coreData.devid1763;
                ushort appid = XCoreData.coreData.APP_ID;
                //設備表
                ushort devid = XCoreData.coreData.devid1763;
                //重启
                CMDSender.sendCMD_MCU_GotoRest(appid, devid);
                System.Diagnostics.Debug.WriteLine("send mcu1763 update now.............");
                UpdateInfo("Begin update MCU2 now...");
            }
        }
        /// <summary>
        /// Asks the user and writes the whole m_meoryRead export buffer to a .Memy file in the
        /// chosen location.
        /// </summary>
        public void popupDialogForChoose()
        {
            if (MessageBox.Show("Do you want to save to file ?", "Confirmation", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                System.Diagnostics.Debug.WriteLine("you choose yes item to save");
                saveDlg.InitialDirectory = System.AppDomain.CurrentDomain.BaseDirectory;
                saveDlg.Filter = FinalConst.FILE_MEMORY_Filter;
                saveDlg.OverwritePrompt = true;
                if (saveDlg.ShowDialog() == true)
                {
                    string filename = saveDlg.FileName;
                    IOBinaryOperation.writeBinaryToFile(filename, XCoreData.coreData.m_meoryRead);
                }
            }
        }

        /// <summary>
        /// Percentage over 33 chunks, matching the 33 × 3019-byte export blocks: index 0 gives 3%,
        /// and index 32 gives 100%.
        /// </summary>
        public void updatePrecent(int index, TextBlock lb)
        {
            int mx = FinalConst.Memory_Max_Package;
            double per = ((double)index + 1) / mx;
            int prec = (int)(per * 100);
            lb.Text = string.Format("{0}%", prec);
        }

        public void UpdateInfo(string str)
        {
            lbprecent.Text = str;
        }
        /// <summary>
        /// Uses the bar maximum from the last start notice. The percentage is truncated, for
        /// example index 9 of 30 gives 33%.
        /// </summary>
        public void updatePrecent(int index)
        {
            int Maximum = (int)pbar.Maximum;
            double per = ((double)index + 1) / Maximum;
            int prec = (int)(per * 100);
            lbprecent.Text = (string.Format("{0}% ", prec));
        }
        /// <summary>
        /// After the user confirms, starts the chain with MCU1. It needs the MCU file loaded and a
        /// live connection, and it disables the button so the chain cannot be started twice.
        /// </summary>
        private void updateBtn_Click(object sender, RoutedEventArgs e)
        {

            var ret = System.Windows.MessageBox.Show(@"All internal user information will be erased with this firmware update.Are you sure you want to update your mixer firmware?", "Warning!", MessageBoxButton.YesNo);

            if (ret == MessageBoxResult.Yes)
            {
                FinalConst.updateType = FinalConst.FVM_MCUI;
                if (XCoreData.coreData.isMCUCommFileExist() == false)
                {
                    MessageBox.Show("Neither mcu nor dsp firemware exist or files lost.");
                    return;
                }
                lbprecent.Text = "";
                // Derives the MCU2 address from the current Device_ID before anything else changes
                // it, and clears the stage flags that FM_MCUFinish tests.
                XCoreData.coreData.setDevID1763(XCoreData.coreData.Device_ID);
                XCoreData.coreData.resetUpdateFalg();
                if (NetCilent.netCilent.isConnected())
                {
                    Button sendBtn = (Button)sender;
                    sendBtn.IsEnabled = false;

                    // prepare  mcu  data;
                    ushort appid = XCoreData.coreData.APP_ID;
                    //設備表
                    ushort devid = XCoreData.coreData.Device_ID;
                    // The enter-ready command carries the number of 1024-byte segments of the MCU
                    // image.
                    int fileLen = XCoreData.coreData.firmware_segment[FinalConst.FVM_MCUI];
                    //  IAP  loading;
                    CMDSender.sendCMD_MCU_EnterReady(appid, devid, fileLen);
                }
                else
                {
                    MessageBox.Show("Please connect the remote device first!", " GIG14.8", System.Windows.MessageBoxButton.OK);
                }
            }
        }
        /// <summary>
        /// Timer callback: sends enter-ready to whatever Device_ID is current (the MCU2 address
        /// after sendcmd_MCU1763) with the MCU2 segment count.
        /// </summary>
        public void sendLoop_MCU_EnterReady()
        {
            System.Diagnostics.Debug.WriteLine("sendLoop_MCU_EnterReady XCoreData.coreData.Device_ID:" + XCoreData.coreData.Device_ID);
            ushort appid = XCoreData.coreData.APP_ID;
            //設備表
            ushort devid = XCoreData.coreData.Device_ID;
            int fileLength = XCoreData.coreData.firmware_segment[FinalConst.FVM_FMCUII];
            CMDSender.sendCMD_MCU_EnterReady(appid, devid, fileLength);
        }
        private void updateRadioType1_Checked(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.RadioButton currentRButton = (System.Windows.Controls.RadioButton)e.OriginalSource;
            string StrMsgIndex = (string)currentRButton.Tag;
            int msgIndex = 0;
            if (int.TryParse(StrMsgIndex, out msgIndex))
            {
                System.Diagnostics.Debug.WriteLine("tag print is : {0} ", msgIndex);
            }
        }

        public void clearTimer()
        {
            mcuLoopTimer.Stop();
            mcuLoopTimer.Close();
            GC.Collect();
        }

        /// <summary>
        /// Stops and closes the loop timer so it no longer fires after the window closes, and
        /// takes this window's handlers off the shared receiver and clock.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            clearTimer();
            m_MsgRecver.WndProc -= this.WindowMsg_recevierWndProc;
            rclock.countDownEvent -= clockCountDown;
            rclock.clockOverEvent -= clockOverProces;
            // Setting DialogResult requires the window to have been opened with ShowDialog.
            DialogResult = true;
        }

        /// <summary>
        /// Asks the device for its full memory; chunks come back as WFP_CollectingExport progress
        /// messages.
        /// </summary>
        private void exportBtn_Click(object sender, RoutedEventArgs e)
        {
            CMDSender.readExportAllMemory_toFile(XCoreData.coreData.APP_ID, XCoreData.coreData.Device_ID);
        }

        /// <summary>
        /// Clock events are queued onto the window's dispatcher, so the reset and UI updates run on
        /// the UI thread whichever thread raises them.
        /// </summary>
        public void clockOverProces(EventArgs e)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
            {
                sendcmd_MCU1763();
            }));
        }


        #region  share for load and export configuration 
        /// <summary>
        /// Loads a saved memory image into m_meoryRead. It returns false for an empty or missing
        /// file and for any file whose length is not exactly 99627 bytes.
        /// </summary>
        public bool readMemoryFileFromLocal(string filepath)
        {
            XCoreData.shareData();
            bool isRet = false;
            int len = (int)IOBinaryOperation.fileLength(filepath);
            System.Diagnostics.Debug.WriteLine("read file length is : {0}", len);
            if (len > 0)
            {
                // Clears the buffer before the length check, so a rejected file still leaves
                // m_meoryRead zeroed.
                XCoreData.coreData.clearMemoryRead();
                if (System.IO.File.Exists(filepath) && len == 99627)
                {
                    XCoreData.coreData.m_meoryRead = IOBinaryOperation.readBinaryFile(filepath, len);
                    isRet = true;
                }
            }
            return isRet;
        }
        #endregion


        /// <summary>
        /// Shows the remaining reboot seconds from the clock on the status line.
        /// </summary>
        public void clockCountDown(int cDown, EventArgs e)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
            {
                UpdateInfo("The Device is Rebooting . Please wait " + cDown.ToString() + " seconds");
            }));
        }
        #region read local file;
        /// <summary>
        /// Reads one firmware file into m_fileWare[flag] and records its segment count. It returns
        /// true only when the file was read.
        /// </summary>
        public  bool readFileFromLocal(string filepath, int flag)
        {
            XCoreData.shareData();
            bool isRet = false;
            int len = (int)IOBinaryOperation.fileLength(filepath);
            System.Diagnostics.Debug.WriteLine("read file length is : {0}   flag is :{1}", len, flag);
            if (len > 0)
            {
                // The segment count from the file length sets both the stored count and the size
                // of the padded buffer.
                int BCount = XCoreData.coreData.firmware_segment[flag] = IOBinaryOperation.calcDataSegments_fromFileLen(len);
                System.Diagnostics.Debug.WriteLine("read file with seg flag {0} segment {1}", flag, BCount);
                // Allocates segments × 1024 bytes filled with 0xFF, so any bytes past the file's
                // end stay 0xFF.
                XCoreData.coreData.initFirmwareData(len, flag);
                if (System.IO.File.Exists(filepath))
                {
                    byte[] tmp = IOBinaryOperation.readBinaryFile(filepath, len);
                    // Needs the padded buffer to be at least len bytes long.
                    Array.Copy(tmp, XCoreData.coreData.m_fileWare[flag], len);
                    isRet = true;
                    int muc_len = XCoreData.coreData.m_fileWare[flag].Length;
                    System.Diagnostics.Debug.WriteLine("file mcu length is : {0}  tmp length is : {1} ", muc_len, tmp.Length);
                }

                // For MCU2 only, every 1024-byte segment is written to the debug output in hex.
                if (flag == FinalConst.FVM_FMCUII)
                {
                    for (int n = 0; n < XCoreData.coreData.firmware_segment[flag]; n++)
                    {
                        byte[] mper = new byte[FinalConst.Firmware_Max_len];
                        Array.Copy(XCoreData.coreData.m_fileWare[flag], n * FinalConst.Firmware_Max_len, mper, 0, FinalConst.Firmware_Max_len);
                        System.Diagnostics.Debug.WriteLine(BitConverter.ToString(mper));
                    }
                }
            }
            return isRet;
        }
        #endregion

        #region load file from local
        /// <summary>
        /// Lets the user pick a .Memy file. A valid file is sent to the device only when it is
        /// connected; otherwise it just stays in m_meoryRead.
        /// </summary>
        public void loadMemory_fromLocal()
        {
            System.Diagnostics.Debug.WriteLine("load memory from local");
            openDlg.InitialDirectory = System.AppDomain.CurrentDomain.BaseDirectory;
            openDlg.Filter = FinalConst.FILE_MEMORY_Filter;
            openDlg.CheckFileExists = true;
            if (openDlg.ShowDialog() == true)
            {
                string filename = openDlg.FileName;
                if (readMemoryFileFromLocal(filename))
                {
                    // read file successfuil ,then import to device
                    if (NetCilent.netCilent.isConnected())
                        CMDSender.sendCMD_ImportMemory(0);
                }
            }
        }
        #endregion
        #region load file large than 32K and auto  download
        //MCU   DSP  
        public  string gNumFiles()
        {
            int Num = 0;
            for (int i = 0; i < FinalConst.MaxFileWareNum; i++)
            {
                if (XCoreData.coreData.firmware_loaded[i])
                {
                    Num++;
                }
            }
            return ("");
        }

        /// <summary>
        /// Loads the firmware file in the lib folder for this flag, sets firmware_loaded[flag] and
        /// reports the result. On failure it shows a message and closes the window.
        /// </summary>
        public  void load_fimwareFile(int flag)
        {
            // The file name comes from FinalConst.FIRMWARE_Files at this flag's index.
            string filename = System.AppDomain.CurrentDomain.BaseDirectory + "\\lib\\" + FinalConst.FIRMWARE_Files[flag];            
            bool is_loaded = false;
            XCoreData.coreData.firmware_loaded[flag] = false;
            System.Diagnostics.Debug.WriteLine("file name is : " + filename);
             
            if (System.IO.File.Exists(filename))
            {
                System.Diagnostics.Debug.WriteLine("file is exist ");
                is_loaded = readFileFromLocal(filename, flag);
                XCoreData.coreData.firmware_loaded[flag] = is_loaded;
            }
            else
            {
                System.Diagnostics.Debug.WriteLine("file is not exist ");
                is_loaded = XCoreData.coreData.firmware_loaded[flag] = false;
            }

            string describe0 = string.Format("{0} loaded sucessfull ,firmware version: {1}",
                 FinalConst.STRFirmares[flag], XCoreData.coreData.m_fileWareVer[flag]);
            string describe1 = string.Format("{0} firmware file does not exists or loaded failure ", FinalConst.STRFirmares[flag]);
            UpdateInfo(is_loaded ? describe0 : describe1);
            if (is_loaded == false)
            {
                MessageBox.Show(describe1);
                //exit current
                Close();
            }
        }
        #endregion
        #region firmware  version info display 
        public  string getFirmwareVerStr()
        {
            return string.Format("\nDsp Ver: {0} Mcu Ver: {1}  McuII Ver: {2}",
                XCoreData.coreData.m_fileWareVer[FinalConst.FVM_FDSP], XCoreData.coreData.m_fileWareVer[FinalConst.FVM_MCUI],
                XCoreData.coreData.m_fileWareVer[FinalConst.FVM_FMCUII]);
        }
        #endregion
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            loadFirmwares();
          
        }
        /// <summary>
        /// Loads every firmware slot from FVM_MCUI up to MaxFileWareNum and clears the stage
        /// flags, so each window starts the chain fresh.
        /// </summary>
        public void loadFirmwares()
        {
            for (int flag = FinalConst.FVM_MCUI; flag < FinalConst.MaxFileWareNum; flag++)
            {
                load_fimwareFile(flag);
            }
            UpdateInfo(gNumFiles());
            XCoreData.coreData.resetUpdateFalg();
        }
        private void imptMemoryBtn_Click(object sender, RoutedEventArgs e)
        {
            loadMemory_fromLocal();
        }
        private void logbox_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            TextBox txtObj = sender as TextBox;
            txtObj.Clear();
        }



    }

}
