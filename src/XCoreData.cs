/*
 * Holds the process-wide state shared by the update window: firmware images and their segment
 * counts, loaded and stage flags, device addresses, and the receive buffers for memory and DSP
 * export. shareData creates the single instance on first use, and every caller goes through
 * coreData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommLibrary;
namespace MatrixUpdate
{
    class XCoreData
    {
        //update_firmware
        public string[] m_fileWareVer = null;    //string buffer displayed
        public string[] m_fileWareName = null;   //file name
       

        public byte[] dspReadStatus = new byte[FinalConst.MAX_DSP_Package]; //for reading export dsp configurations
        public byte[] m_dspRead = new byte[100 * 1024]; //for reading export dsp configurations
        
        
        /// <summary>
        /// 33 chunks of 3019 bytes each (99627 bytes); readMemoryFileFromLocal accepts only files
        /// of exactly this size.
        /// </summary>
        public byte[] m_meoryRead = new byte[99627];   //for reading export
        //-----------
        //0---MCU
        //1---DSP
        //2---MCU 1763
        public byte[][] m_fileWare = new byte[FinalConst.MaxFileWareNum][];//for files loaded from local

        //firmware data segment count 
        public int[] firmware_segment = new int[FinalConst.MaxFileWareNum];

        //file loaded flag
        public bool[] firmware_loaded = new bool[FinalConst.MaxFileWareNum];

        public string SoftwareName;
        public string Ver;          

       

        #region Device ID property
        public ushort APP_ID
        {
            get;
            set;
        }
        //effective deviceid, based on network
        public ushort Device_ID
        {
            get;
            set;
        }
        //backup  id
        public ushort backDevice_ID
        {
            get;
            set;
        }
        //g1763
        public ushort devid1763 ;
      
        #endregion       
        public void setDevID1763(ushort mdevid)
        {
            // Keeps the high byte and sets the low byte to 128, for example 0x0305 gives 0x0380.
            devid1763 = (ushort)( mdevid & F16Header);
            devid1763 +=128;
            System.Diagnostics.Debug.WriteLine("devid1763 is  " + devid1763.ToString("X4"));
        }

       public   bool isMCU1763()
        {
            // True only after sendcmd_MCU1763 has switched Device_ID to the derived MCU2 address.
            return Device_ID == devid1763;
        }


       public void clearMemoryRead()
        {
            Array.Clear(m_meoryRead, 0, 99627);
        }

        public const ushort F16Header = 0xFF00;// FF16   
        //0 don't stast update
        //1 ok  
        public byte[] m_updateFlag;
        public XCoreData()
        {
            createFirmwareData();
        }

        /// <summary>
        /// Packets shorter than 269 bytes are ignored. Bytes 11 and 12 give the block as high×100 +
        /// low, for example 3 and 7 give 307. The 256 data bytes from offset 13 go to block × 256,
        /// but only for blocks below 400.
        /// </summary>
        public void pushDspData_toExport(List<byte> mdata)
        {
            //firstly , acquire bolck
            if (mdata.Count >= FinalConst.DSP_Header_index_begin + FinalConst.MAX_DSP_Read_OneSeg)
            {
                int index = mdata[11] * 100 + mdata[12];
                if (index >= 0 && index < m_dspRead.Length / FinalConst.MAX_DSP_Read_OneSeg)
                    mdata.CopyTo(FinalConst.DSP_Header_index_begin, m_dspRead, index * FinalConst.MAX_DSP_Read_OneSeg, FinalConst.MAX_DSP_Read_OneSeg);
            }
        }
        #region for export memory data , 3019*33
        public void pushMemoryData_toExport(List<byte> mdata)
        {
            //99627
            if (mdata.Count == FinalConst.Meory_Per_Packeg_len)
            {
                int index = mdata[11];
                if (index < FinalConst.Memory_Max_Package)
                    mdata.CopyTo(0, m_meoryRead, index * FinalConst.Meory_Per_Packeg_len, FinalConst.Meory_Per_Packeg_len);
            }
        }
        #endregion


        public void clearDSP_readData()
        {
            Array.Clear(dspReadStatus, 0, FinalConst.MAX_DSP_Package);
            Array.Clear(m_dspRead, 0, 100 * 1024);
        }

        /// <summary>
        /// True only when all 400 DSP block slots have been marked as received.
        /// </summary>
        public bool isDsp_Recev_Finish()
        {
            bool ret = true;
            for (int i = 0; i < FinalConst.MAX_DSP_Package; i++)
            {
                if (dspReadStatus[i] == 0)
                {
                    ret = false;
                    break;
                }
            }
            return ret;
        }
        public void iReciveDspFirmware_withPindex(int index)
        {
            if (index >= 0 && index < FinalConst.MAX_DSP_Package)
                dspReadStatus[index] = 1;
        }

        public void resetUpdateFalg()
        {
            for (int i = 0; i < FinalConst.MaxFileWareNum; i++)
            {
                m_updateFlag[i] = 0;
            }
        }
        private void createFirmwareData()
        {
            m_fileWareVer = new string[FinalConst.MaxFileWareNum];
            m_fileWareName = new string[FinalConst.MaxFileWareNum];
            // The field initializers already allocated firmware_segment and firmware_loaded, so in
            // practice only m_updateFlag is created here.
            if (m_updateFlag == null) m_updateFlag = new byte[FinalConst.MaxFileWareNum];
            if (firmware_segment == null) firmware_segment = new int[FinalConst.MaxFileWareNum];
            if (firmware_loaded == null) firmware_loaded = new bool[FinalConst.MaxFileWareNum];
        }
        public byte[] getArayData(int flag, int index)
        {
            //from a array of bytes get 1024 data
            int start = index;
            // A negative index reads block 0. Reading past the end of m_fileWare[flag] makes
            // Array.Copy throw.
            if (index < 0) start = 0;
            byte[] temp = new byte[FinalConst.Firmware_Max_len];

            Array.Copy(m_fileWare[flag], start * FinalConst.Firmware_Max_len, temp, 0, FinalConst.Firmware_Max_len);
            return temp;
        }
      

        public void printMCU()
        {
        }
        public bool isMCUCommFileExist()
        {
            return firmware_loaded[FinalConst.FVM_MCUI];
        }
        public void initFirmwareData(int len, int flag)
        {
            byte defaultval = 0xff;
            // The buffer is the segment count times 1024. Repeat fills every byte with 0xFF before
            // the file data is copied over it.
            int nLen = IOBinaryOperation.calcDataSegments_fromFileLen(len) * FinalConst.Firmware_Max_len;
            System.Diagnostics.Debug.WriteLine("new array length is : {0} -----------------------------", nLen);
            m_fileWare[flag] = new byte[nLen];
            System.Collections.ArrayList.Repeat(defaultval, nLen).CopyTo(m_fileWare[flag], 0);
        }

        public static XCoreData coreData = null;
        /// <summary>
        /// Creates the instance lazily on the first call. Later calls, including the repeated ones
        /// from the window, return the same object.
        /// </summary>
        public static XCoreData shareData()
        {
            if (coreData == null)
            {
                coreData = new XCoreData();
            }
            return coreData;
        }
    }
}
