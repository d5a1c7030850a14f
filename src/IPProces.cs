/*
 * The receive side: reads each frame that NetCilent cuts from the mixer's stream, keeps what it
 * says in XCoreData, and tells the windows through CMDSender's messages.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace MatrixUpdate
{
    class IPProces
    {
        /// <summary>
        /// The mixer that answered the last scan.
        /// </summary>
        public static CDeviceInfo devInfo = new CDeviceInfo();

        public static void printAryByte(string label, byte[] data)
        {
            Debug.WriteLine(label + BitConverter.ToString(data));
        }

        /// <summary>
        /// Runs on NetCilent's background reader thread, one frame at a time, and branches on the
        /// command byte at 10. Each block acknowledgement sends the next block, so an image goes
        /// out as a chain of send and ack that sendFirmwareBlock ends once the index reaches the
        /// slot's segment count.
        /// </summary>
        public static void procesFrame(List<byte> frame)
        {
            XCoreData.shareData();
            switch (frame[10])
            {
                case FinalConst.CMD_GETADDRS_RECALL:
                    recallAddress(frame);
                    break;
                case FinalConst.CMD_MCU_READY_PROGRAM:
                    // The progress maximum sent with FM_StartMcu is the image's block count, and
                    // block 0 then starts the chain.
                    notifyUpdate(FirmwareUpdateMSG.FM_StartMcu, XCoreData.coreData.firmware_segment[mcuSlot()]);
                    sendFirmwareBlock(mcuSlot(), 0);
                    break;
                case FinalConst.CMD_MCU_DO_PROGRAM:
                    notifyUpdate(FirmwareUpdateMSG.FM_Progress, blockIndex(frame));
                    // The ack carries the index just written, so the next block is one higher: an
                    // ack of 1 and 5 reads as 105 and sends block 106.
                    sendFirmwareBlock(mcuSlot(), blockIndex(frame) + 1);
                    break;
                case FinalConst.CMD_MCU_FINISH_PROGRAM:
                    notifyUpdate(FirmwareUpdateMSG.FM_MCUFinish, 0);
                    break;
                case FinalConst.CMD_MCU_IAP_Enter_IN_App:
                    notifyUpdate(FirmwareUpdateMSG.FM_StartMCU2, 0);
                    break;
                case FinalConst.CMD_DSP_EnterUpdateBegin:
                    notifyUpdate(FirmwareUpdateMSG.FM_StartDSP, XCoreData.coreData.firmware_segment[FinalConst.FVM_FDSP]);
                    sendFirmwareBlock(FinalConst.FVM_FDSP, 0);
                    break;
                case FinalConst.CMD_DSP_DO_PROGRAM:
                    notifyUpdate(FirmwareUpdateMSG.FM_Progress, blockIndex(frame));
                    sendFirmwareBlock(FinalConst.FVM_FDSP, blockIndex(frame) + 1);
                    break;
                case FinalConst.CMD_DSP_Finish_PROGRAM:
                    notifyUpdate(FirmwareUpdateMSG.FM_DSPFinish, 0);
                    break;
                case FinalConst.CMD_Read_DSPCode:
                    XCoreData.coreData.pushDspData_toExport(frame);
                    XCoreData.coreData.iReciveDspFirmware_withPindex(blockIndex(frame));
                    // Each DSP read frame is stored, its index is reported to the DSP read window,
                    // and the finish message follows once isDsp_Recev_Finish says every block is
                    // in.
                    CMDSender.sendMsgWithoutData(FinalConst.DspReadFormClass, FinalConst.USER_MSG_DSP_FirmwareRead, FinalConst.MSG_DSP_Reading, blockIndex(frame));
                    if (XCoreData.coreData.isDsp_Recev_Finish())
                        CMDSender.sendMsgWithoutData(FinalConst.DspReadFormClass, FinalConst.USER_MSG_DSP_FirmwareRead, FinalConst.MSG_DSP_ReadFinish, 0);
                    break;
                case FinalConst.CMD_MemoryExportAck:
                    XCoreData.coreData.pushMemoryData_toExport(frame);
                    // frame[11] is the index of the exported chunk, passed on as the message
                    // value.
                    CMDSender.sendMsgWithoutData(FinalConst.FirmwareUpdateClass, FinalConst.USER_MSG_Memory_ReadWrite, FinalConst.MSG_Memory_Export, frame[11]);
                    break;
                case FinalConst.CMD_MemoryImport:
                    // Each import ack asks for the next chunk, so an ack of chunk 4 sends chunk 5,
                    // until the next index would reach Memory_Max_Package.
                    if (frame[11] + 1 < FinalConst.Memory_Max_Package)
                        CMDSender.sendCMD_ImportMemory(frame[11] + 1);
                    break;
            }
        }

        /// <summary>
        /// A block index or count at 11 and 12, sent as n / 100 and n % 100.
        /// </summary>
        private static int blockIndex(List<byte> frame)
        {
            // A byte of 3 at 11 and 7 at 12 gives 307, which matches the sender's index / 100 and
            // index % 100.
            return frame[11] * 100 + frame[12];
        }

        /// <summary>
        /// The image being sent to a controller: the MCU2's while it is addressed, else the MCU's.
        /// </summary>
        private static int mcuSlot()
        {
            return XCoreData.coreData.isMCU1763() ? FinalConst.FVM_FMCUII : FinalConst.FVM_MCUI;
        }

        private static void notifyUpdate(FirmwareUpdateMSG stage, int value)
        {
            CMDSender.sendMsgWithoutData(FinalConst.FirmwareUpdateClass, FinalConst.USER_MSG_MCU_FirmwareUpdate, (int)stage, value);
        }

        /// <summary>
        /// Sends block index of the image in slot to the addressed device, while one is left.
        /// </summary>
        private static void sendFirmwareBlock(int slot, int index)
        {
            XCoreData data = XCoreData.coreData;
            // This is the end of the chain: with a segment count of 5, the ack of block 4 asks for
            // 5 and nothing more is sent; with a count of 0 not even block 0 goes out.
            if (index >= data.firmware_segment[slot])
                return;
            byte[] block = data.getArayData(slot, index);
            // Only the DSP slot goes by the DSP command; both MCU slots share the MCU command.
            if (slot == FinalConst.FVM_FDSP)
                CMDSender.sendCMD_DSP_FirmwareUpdate(index, block, data.APP_ID, data.Device_ID);
            else
                CMDSender.sendCMD_MCU_FirmwareUpdate(index, block, data.APP_ID, data.Device_ID);
        }

        private static void recallAddress(List<byte> frame)
        {
            // The IDs are big-endian at 5–6 and 7–8, so bytes 0x01 and 0x02 give 0x0102.
            XCoreData.coreData.APP_ID = (ushort)(frame[5] << 8 | frame[6]);
            XCoreData.coreData.Device_ID = (ushort)(frame[7] << 8 | frame[8]);
            XCoreData.coreData.backDevice_ID = XCoreData.coreData.Device_ID;
            // The name is a fixed LEN_DeviceName bytes from 11, padded with NULs or spaces, which
            // the trim removes.
            byte[] name = frame.GetRange(11, FinalConst.LEN_DeviceName).ToArray();
            devInfo.name = Encoding.ASCII.GetString(name).TrimEnd('\0', ' ');
            devInfo.appID = XCoreData.coreData.APP_ID;
            devInfo.deviceID = XCoreData.coreData.Device_ID;
        }
    }
}
