/*
 * Holds the constants the updater shares: command codes, header bytes and packet lengths for
 * device packets, window class names and message ids for messages between windows, and INI section
 * and key names. updateType and the firmware name arrays are mutable statics, and the rest are
 * constants. The message sub-codes must stay const because DSPReadForm uses them as switch labels.
 */
using System;


namespace MatrixUpdate
{
    public class FinalConst
    {
       
        /// <summary>
        /// Mutable, unlike the constants below; starts at FVM_MCUI (0).
        /// </summary>
        public static int updateType = FVM_MCUI;//MCU 1 default

        public static string DLM808_MCU_Fimware_Name = "DMMB20160905";
        public static string DLM808_DSP_Fimware_Name = "DMDB20160905";
        public static string DLM808_MCU1763_Fimware_Name = "EMMB20160905";
        /// <summary>
        /// FIRMWARE_Files and STRFirmares are parallel and indexed by FVM_MCUI, FVM_FDSP and
        /// FVM_FMCUII: index 1 gives the DSP file name and the label DSP. MaxFileWareNum matches
        /// their length of 3.
        /// </summary>
        public static string[] FIRMWARE_Files = {DLM808_MCU_Fimware_Name,DLM808_DSP_Fimware_Name,DLM808_MCU1763_Fimware_Name};
        public static string[] STRFirmares = { "MCU1", "DSP", "MCU2" };

        public const int FVM_MCUI = 0, FVM_FDSP = 1, FVM_FMCUII = 2,
                         FVM_FRPM = 3, FVM_FRIO = 4, FVM_FRVA = 5, FVM_FRVC = 6;
        public const int MaxFileWareNum = 3;
        //update stages: MCU 0, MCU2 1, DSP 2
        public const int FVM_MCUII = 1;
        //firmware define
        public const int Memory_Max_Package = 33;
        /// <summary>
        /// Used both as the import packet length and as the slice size copied from the memory image
        /// in CMDSender.sendCMD_ImportMemory.
        /// </summary>
        public const int Meory_Per_Packeg_len = 3019;
        
        public const int Firmware_Max_len = 1024;
        /// <summary>
        /// Both transfer lengths are Firmware_Max_len plus 15 (1024 + 15 = 1039).
        /// </summary>
        public const int Firmware_MCU_TransLen = 1039;
        public const int Firmware_DSP_TransLen = 1039;

        /// <summary>
        /// Class names for the FindWindow lookups in CMDSender's message helpers; DSPReadForm
        /// passes DspReadFormClass to its MessageReceiver.
        /// </summary>
        public const string FirmwareUpdateClass = "FirmwareUpdateWindow";

        public const string DspReadFormClass = "DSPReadWindow";

        // user's window message
        public const int USER_MSG_MCU_FirmwareUpdate = 0x402;
        /// <summary>
        /// USER_MSG_DSP_FirmwareRead is the id DSPReadForm accepts; the ids here lie above WM_USER
        /// (0x400), the range Windows leaves for private window messages.
        /// </summary>
        public const int USER_MSG_DSP_FirmwareRead = 0x403;
        public const int USER_MSG_DSP_FirmwareUpdate = 0x404;
        public const int USER_MSG_Memory_ReadWrite = 0x405;

        public const int MSG_MCU_IAP = 0x311;
        public const int MSG_MCU_setProgresMax = 0x300;
        public const int MSG_Note_ProgresUpdate = 0x301;
        public const int MSG_MCU_FinishUpdate = 0x302;
        public const int MSG_DSP_setProgresMax = 0x303;
        public const int MSG_DSP_ProgresUpdate = 0x304;
        public const int MSG_DSP_FinishUpdate = 0x305;
        public const int MSG_MCU1763_FinishUpdate = 0x310;
        //message to dsp read form 
        public const int MSG_DSP_Reading = 0x306;
        public const int MSG_DSP_ReadFinish = 0x307;

        public const int MSG_Memory_Export = 0x308;
        public const int MSG_Memory_Import = 0x309;
        //end firmware define

        //define group for memory filter 
        public const string FILE_MEMORY_Filter = @"Memory File|*.Memy";
        public const int MIN_LEN_PACK = 13;//min package is unconfirm

        public const int FILE_Len_Max = 3000;

        //head define
        public const int ID_MACHINE = 0x02;
        public const int ID_LOCAL = 0x1000;
        public const int UTRAL_H0 = 0x01, UTRAL_H1 = 0x20, UTRAL_H2 = 0x03, UTRAL_End = 0x40;
        //Doc cmd define
        public const int CMD_CHECK_DEVICE = 0xAA;

        //MCU cmd define
        public const int CMD_MCU_IAP_Enter_IN_App = 0xee;
        public const int CMD_MCU_READY_PROGRAM = 0xef;
        public const int CMD_MCU_DO_PROGRAM = 0xf0;
        public const int CMD_MCU_FINISH_PROGRAM = 0xf1;

        //DSP cmd define
        public const int CMD_DSP_EnterUpdateBegin = 0xf2;
        public const int CMD_DSP_DO_PROGRAM = 0xf3;
        public const int CMD_DSP_Finish_PROGRAM = 0xf5;

        public const int SCAN_ALL_APID = 0xffff;

        public const int CMD_Read_DSPCode = 0xf4;
        /// <summary>
        /// DSPReadForm sets its progress bar to this value when the read finishes.
        /// </summary>
        public const int MAX_DSP_Package = 400;
        public const int CMD_READY_STOP = 0xE0;
        public const int CMD_GETADDRS_RECALL = 0x21;
        public const int CMD_MemoryExport = 0x66;
        public const int CMD_MemoryExportAck = 0x6a;
        public const int CMD_MemoryImport = 0x69;
       
        public const int MAX_DSP_Read_OneSeg = 256;
        public const int DSP_Header_index_begin = 13;

        //device name
        public const int LEN_DeviceName = 16;

        ////inifile
        //IP_Section
        public const string INI_IP_Section = "IP-Config";
        public const string INI_KEY_IP = "DeviceIP";
        //Firmware_Section
        public const string INI_Firmware_Section = "Firmware-Config";
        /// <summary>
        /// Version keys follow the FVM_ component names (MCU, DSP, MCU2, RPM, RVC, RIO, RVA) under
        /// the firmware section.
        /// </summary>
        public const string INI_KEY_MCUV = "MCU_Ver";
        public const string INI_KEY_DSPV = "DSP_Ver";
        public const string INI_KEY_MCUIIV = "MCU2_Ver";
        public const string INI_KEY_RPM = "RPM_Ver";
        public const string INI_KEY_RVC = "RVC_Ver";
        public const string INI_KEY_RIO = "RIO_Ver";
        public const string INI_KEY_RVA = "RVA_Ver";
        public const string INI_KEY_Name = "Name";
        public const string INI_KEY_Ver = "Ver";

    }
}
