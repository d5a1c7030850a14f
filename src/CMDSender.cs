/*
 * Builds device command packets, sends them over the shared network client, and passes data to
 * other windows of the program through window messages. Each command method sets the app and
 * device IDs on an LCommand made with a packet length and command code from FinalConst, adds any
 * payload, logs the bytes, then sends. sendCMD_ImportMemory cuts one packet from the memory image
 * held in XCoreData and hands it to sendCMD_ImportAllMemory. The two sendMsg helpers find a window
 * by class name and pass two integer codes, plus an optional byte payload, in a COPYDATASTRUCT.
 */
using System;
using System.Diagnostics;
using System.Reflection;//methodbase

using System.Net.Sockets;


using System.Runtime.InteropServices;//marshal
using CommLibrary;//copydatastruct
namespace MatrixUpdate
{
    class CMDSender
    {
        public static void sendCMD_scanDevicesID()
        {
            // Fixed packet sent as is, without LCommand, so no app or device ID from the caller
            // goes into it.
            byte[] cmdArray = new byte[] { 0x01, 0x20, 0x03, 0x00, 0x0d, 0xff, 0xff, 0xff, 0xff, 0x00, 0x03, 0x6c, 0x40 };

            IPProces.printAryByte("send cmd getDevice ID with byte:-- ", cmdArray);
            NetCilent.netCilent.sendByte(cmdArray);
        }

        public static void sendCMD_MCU_EnterReady(int appID,int deviceID,int totalSegmentData)
        {
            // 17 is 13, the length readExportAllMemory_toFile uses with no data, plus the 4 data
            // bytes built below.
            int len = 17;
            LCommand  cmd = new LCommand(len, FinalConst.CMD_MCU_READY_PROGRAM);

           
            //head
            cmd.ID_Machine = appID;
            cmd.Device_ID = deviceID;
           

            
            byte[] argDdata = new byte[4] { 0x0, 0x0, 0x0, 0x0 };
            // The segment count is split into hundreds and remainder, one byte each: 345 segments
            // give 3 and 45.
            argDdata[0] = (byte)(totalSegmentData/100);
            argDdata[1] = (byte)(totalSegmentData%100);
            argDdata[2] = 0x01;
            
            argDdata[3] = 0x01;
                       
            byte[] cmdArray = cmd.getPackage_withDataArray(argDdata);
            // Frame 0 is this method, so its own name prefixes the log line.
            MethodBase method = new StackTrace().GetFrame(0).GetMethod();
             
            IPProces.printAryByte(method.Name+": command cmd byte:-- ", cmdArray);

                NetCilent.netCilent.sendByte(cmdArray);
        }

        //前往复位状态
        public static void sendCMD_MCU_GotoRest(UInt16 appID, UInt16 deviceID)
        {
            int cLen = 15;
            LCommand cmd = new LCommand(cLen,FinalConst.CMD_MCU_IAP_Enter_IN_App);
            //head

            cmd.ID_Machine = appID;
            cmd.Device_ID = deviceID;
            
            byte[] cmdArray = cmd.getPackage_withoutDataArray();
 
            IPProces.printAryByte("sendCMD_MCU_GotoRest command cmd byte:-- ", cmdArray);

                NetCilent.netCilent.sendByte(cmdArray);
        }

        public static void sendCMD_DSP_GotoRest(int appID ,int deviceID,int  totalSeg)
        {
            int cLen = 15;
            LCommand cmd = new LCommand(cLen, FinalConst.CMD_DSP_EnterUpdateBegin);
          //head
             cmd.ID_Machine = appID;
             cmd.Device_ID = deviceID;
 
            
            byte[] tArrayData = new byte[2];
            // Same hundreds and remainder split as sendCMD_MCU_EnterReady: 1234 segments give 12
            // and 34.
            tArrayData[0] = (byte)(totalSeg/100);
            tArrayData[1] = (byte)( totalSeg % 100);
            
            byte[] cmdArray = cmd.getPackage_withDataArray(tArrayData);
            IPProces.printAryByte("send cmd dsp goto reset command cmd byte:-- ", cmdArray);

                NetCilent.netCilent.sendByte(cmdArray);
        }

        public static void sendCMD_DSP_FirmwareUpdate(int index, byte[] fileData,int appID ,int deviceID )
        {
            // DSP and MCU chunks use equal transfer lengths (1039), but each reads its own
            // constant from FinalConst.
            int cLen = FinalConst.Firmware_DSP_TransLen;
            LCommand cmd = new LCommand(cLen, FinalConst.CMD_DSP_DO_PROGRAM);
            //head
            cmd.ID_Machine = appID;
            cmd.Device_ID = deviceID;
           

            byte[] cmdArray = cmd.getPackage_withDataArray(fileData, index);

            IPProces.printAryByte("cmd DSP send byte send  dsp firmwareUpdate-- ", cmdArray);

                NetCilent.netCilent.sendByte(cmdArray);
        }

        public static void sendCMD_MCU_FirmwareUpdate(int index, byte[] fileData,int appID ,int deviceID )
        {
            int cLen = FinalConst.Firmware_MCU_TransLen;
            LCommand cmd = new LCommand(cLen, FinalConst.CMD_MCU_DO_PROGRAM);
           //head
            cmd.ID_Machine =appID;
            cmd.Device_ID = deviceID;
            
            
            Debug.WriteLine("fileData.Length:" + fileData.Length);

            
            byte[] cmdArray = cmd.getPackage_withDataArray(fileData, index);
            IPProces.printAryByte("sendCMD_MCU_FirmwareUpdate command cmd byte send MCU firmwareUpdate-- ", cmdArray);

                NetCilent.netCilent.sendByte(cmdArray);
        }

        public static void sendCMD_DSP_FirmwareRead (int appID ,int deviceID)
        {
            int cLen = 15;
            LCommand cmd = new LCommand(cLen, FinalConst.CMD_Read_DSPCode);

            //head
            cmd.ID_Machine = appID;
            cmd.Device_ID = deviceID;
            
            byte[] tArrayData = new byte[2] { 0x04, 0x00 };

            byte[] cmdArray = cmd.getPackage_withDataArray(tArrayData);
            IPProces.printAryByte("command cmd byte:-- ", cmdArray);

                NetCilent.netCilent.sendByte(cmdArray);

        }

        public static void readExportAllMemory_toFile(int appID ,int deviceID)
        {
            int cLen = 13;
            LCommand cmd = new LCommand(cLen,FinalConst.CMD_MemoryExport);
            //head
            cmd.ID_Machine = appID;
            cmd.Device_ID = deviceID;
            

            byte[] cmdArray = cmd.getPackage_withoutDataArray();

            IPProces.printAryByte("memory export to file command cmd byte:-- ", cmdArray);

                NetCilent.netCilent.sendByte(cmdArray);
        }

        public static void sendCMD_ImportAllMemory(byte[] rData ,int appID ,int deviceID)
        {
            // The packet length is the same constant sendCMD_ImportMemory uses as its slice size,
            // 3019 bytes.
            int cLen = FinalConst.Meory_Per_Packeg_len;
            LCommand cmd = new LCommand(cLen, FinalConst.CMD_MemoryImport);
            //head
            cmd.ID_Machine = appID;
            cmd.Device_ID = deviceID;

           
            byte[] cmdArray = cmd.getPackage_withDataMemory(rData);
            
                NetCilent.netCilent.sendByte(cmdArray);
        }
        public static void sendCMD_ImportMemory(int index )
        {
             byte[] rData = new byte[FinalConst.Meory_Per_Packeg_len];
             // Copies slice number index out of the memory image: index 2 starts at offset 2 *
             // 3019 = 6038. Array.Copy throws if the image is shorter than (index + 1) * 3019
             // bytes.
             Array.Copy(XCoreData.coreData.m_meoryRead, index*FinalConst.Meory_Per_Packeg_len, rData, 0, FinalConst.Meory_Per_Packeg_len);
            sendCMD_ImportAllMemory(rData,XCoreData.coreData.APP_ID,XCoreData.coreData.Device_ID);

        }

        //function
        public static void sendMsgWithData(string strClass,int MSG,byte[] tdata,int hCMD,int lCMD)
        {
        // A null payload is dropped with only a debug line; sendMsgWithoutData is the path for
        // messages without data.
        if (tdata == null) 
        {
            Debug.WriteLine("data is null array ,so return");
            return;
        }
        // 查找窗口句柄
            IntPtr hWnd = MessageHelper.FindWindow(strClass, null);	// 第一个参数指明窗口的类名，第二个参数为窗口标题，为null表示任意标题
			
			// If no window of that class exists, the message is skipped without any error reaching
			// the caller.
			if(hWnd == IntPtr.Zero)
			{
                Debug.WriteLine("No find the window,or the handle is null");
				return;	// 没有找到对方窗口
			}
			// 构造COPYDATASTRUCT结构
			COPYDATASTRUCT data = new COPYDATASTRUCT();
            data.dLength = tdata.Length;
            // The two codes reach the receiver as preWph and preWpl; DSPReadForm switches on
            // preWph and reads a progress index from preWpl.
            data.preWph = hCMD; data.preWpl = lCMD;
           
            IntPtr ptrData;
            // The payload is copied to unmanaged memory so its pointer can travel inside the
            // structure; it is freed as soon as SendMessage returns, so the receiver has to read
            // it while handling the message.
            ptrData = Marshal.AllocHGlobal(tdata.Length); 
            data.hData = ptrData;
            Marshal.Copy(tdata, 0, data.hData, tdata.Length);

           MessageHelper.SendMessage(hWnd, MSG, IntPtr.Zero, ref data);

            Marshal.FreeHGlobal(ptrData );

        }
        public static void sendMsgWithoutData(string strClass, int MSG,  int hCMD, int lCMD)
        {
            // 查找窗口句柄
            IntPtr hWnd = MessageHelper.FindWindow(strClass, null);	// 第一个参数指明窗口的类名，第二个参数为窗口标题，为null表示任意标题

            if (hWnd == IntPtr.Zero)
            {
                Debug.WriteLine("No find the window,or the handle is null");
                return;	// 没有找到对方窗口
            }
            // 构造COPYDATASTRUCT结构
            COPYDATASTRUCT data = new COPYDATASTRUCT();
            data.preWph = hCMD; data.preWpl = lCMD;
            // No payload: the data pointer is zero and dLength is not set here.
            data.hData = IntPtr.Zero;

            MessageHelper.SendMessage(hWnd, MSG, IntPtr.Zero, ref data);


        }
    }
}
