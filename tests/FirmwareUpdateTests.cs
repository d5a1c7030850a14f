/*
 * Runs a full update against the MixerServer. Three images are loaded into XCoreData's firmware
 * slots, then the MCU, second MCU and DSP images are sent in that order. Each step is checked by
 * its notice sequence and by the bytes the mixer ends up holding. Device_ID is switched to
 * devid1763 for the second MCU and back to backDevice_ID for the DSP, so the steps only work in
 * this order.
 */
using System;
using System.Linq;
using CommLibrary;
using MixerDevice;
using Xunit;

namespace MatrixUpdate.Tests
{
    public class FirmwareUpdateTests
    {
        private static byte[] Image(int length, int seed)
        {
            // Where i * seed repeats every 256 bytes, the i / 1024 term still makes each 1024-byte
            // block differ from the others, so a block stored at the wrong offset fails the
            // comparisons.
            return Enumerable.Range(0, length).Select(i => (byte)(i * seed + i / 1024)).ToArray();
        }

        /// <summary>
        /// What readFileFromLocal does with a file's bytes.
        /// </summary>
        private static void Load(int slot, byte[] image)
        {
            XCoreData data = XCoreData.coreData;
            data.firmware_segment[slot] = IOBinaryOperation.calcDataSegments_fromFileLen(image.Length);
            data.initFirmwareData(image.Length, slot);
            Array.Copy(image, data.m_fileWare[slot], image.Length);
            data.firmware_loaded[slot] = true;
        }

        private static void ExpectStage(FirmwareUpdateMSG stage, int value)
        {
            Assert.Equal((FinalConst.USER_MSG_MCU_FirmwareUpdate, (int)stage, value), Notices.Firmware.Next());
        }

        /// <summary>
        /// Each stage reports the block count with its start notice, then one progress notice per
        /// block numbered from zero, then its finish notice with 0.
        /// </summary>
        private static void ExpectBlocks(FirmwareUpdateMSG start, int count, FirmwareUpdateMSG finish)
        {
            ExpectStage(start, count);
            for (int i = 0; i < count; i++)
                ExpectStage(FirmwareUpdateMSG.FM_Progress, i);
            ExpectStage(finish, 0);
        }

        [Fact]
        public void UpdateSendsMcuThenMcu2ThenDspImages()
        {
            MixerServer mixer = LinkTests.ConnectedMixer();
            XCoreData data = XCoreData.coreData;
            byte[] mcu = Image(2 * 1024 + 300, 3), dsp = Image(3 * 1024, 5), mcu2 = Image(2 * 1024, 11);
            Load(FinalConst.FVM_MCUI, mcu);
            Load(FinalConst.FVM_FDSP, dsp);
            Load(FinalConst.FVM_FMCUII, mcu2);
            Notices.Firmware.Clear();

            // updateBtn_Click
            data.setDevID1763(data.Device_ID);
            data.resetUpdateFalg();
            CMDSender.sendCMD_MCU_EnterReady(data.APP_ID, data.Device_ID, data.firmware_segment[FinalConst.FVM_MCUI]);
            ExpectBlocks(FirmwareUpdateMSG.FM_StartMcu, 3, FirmwareUpdateMSG.FM_MCUFinish);
            // The MCU image of 2 * 1024 + 300 = 2348 bytes goes out as 3 blocks, so the mixer
            // holds 3072 bytes: the image, then 724 bytes of 0xFF.
            Assert.Equal(mcu.Concat(Enumerable.Repeat((byte)0xFF, 724)), mixer.Mcu);

            // sendcmd_MCU1763, then the timer's enter-ready
            data.Device_ID = data.devid1763;
            CMDSender.sendCMD_MCU_GotoRest(data.APP_ID, data.devid1763);
            ExpectStage(FirmwareUpdateMSG.FM_StartMCU2, 0);
            CMDSender.sendCMD_MCU_EnterReady(data.APP_ID, data.Device_ID, data.firmware_segment[FinalConst.FVM_FMCUII]);
            ExpectBlocks(FirmwareUpdateMSG.FM_StartMcu, 2, FirmwareUpdateMSG.FM_MCUFinish);
            Assert.Equal(mcu2, mixer.Mcu2);

            // the second FM_MCUFinish branch
            data.Device_ID = data.backDevice_ID;
            CMDSender.sendCMD_DSP_GotoRest(data.APP_ID, data.Device_ID, data.firmware_segment[FinalConst.FVM_FDSP] - 1);
            ExpectBlocks(FirmwareUpdateMSG.FM_StartDSP, 3, FirmwareUpdateMSG.FM_DSPFinish);
            Assert.Equal(dsp, mixer.Dsp);
        }
    }
}
