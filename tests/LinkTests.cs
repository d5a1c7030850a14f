/*
 * Builds the connected MixerServer that the other tests start from, along with a polling helper.
 * It checks what a device scan fills in and how notices are routed by window class name.
 */
using System;
using System.Threading;
using MixerDevice;
using Xunit;

namespace MatrixUpdate.Tests
{
    public class LinkTests
    {
        /// <summary>
        /// A new stand-in on a free port, the program's shared data cleared, the link made and the
        /// mixer scanned, as MainWindow does.
        /// </summary>
        internal static MixerServer ConnectedMixer()
        {
            MixerServer mixer = new MixerServer(0);
            mixer.Start();
            XCoreData.coreData = null;
            XCoreData.shareData();
            Assert.True(NetCilent.netCilent.connect("127.0.0.1", mixer.Port));
            CMDSender.sendCMD_scanDevicesID();
            // The scan reply arrives later, so this waits until it has set Device_ID to the
            // mixer's id.
            WaitUntil(() => XCoreData.coreData.Device_ID == mixer.DeviceId);
            return mixer;
        }

        internal static void WaitUntil(Func<bool> done)
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!done() && DateTime.Now < end)
                Thread.Sleep(20);
            // Checking done once more after the loop lets a condition met on the last poll pass.
            // Otherwise the test fails with "timed out" after about 10 seconds of 20 ms sleeps.
            Assert.True(done(), "timed out");
        }

        [Fact]
        public void ScanSetsTheMixersIdsAndName()
        {
            MixerServer mixer = ConnectedMixer();

            Assert.Equal(mixer.AppId, XCoreData.coreData.APP_ID);
            Assert.Equal(mixer.DeviceId, XCoreData.coreData.backDevice_ID);
            Assert.StartsWith(mixer.Name, IPProces.devInfo.getDevInfo());
        }

        [Fact]
        public void NoticeReachesOnlyTheReceiverOfItsClass()
        {
            Notices.Firmware.Clear();
            CMDSender.sendMsgWithoutData(FinalConst.FirmwareUpdateClass, FinalConst.USER_MSG_MCU_FirmwareUpdate, FinalConst.MSG_Note_ProgresUpdate, 7);
            Assert.Equal((FinalConst.USER_MSG_MCU_FirmwareUpdate, FinalConst.MSG_Note_ProgresUpdate, 7), Notices.Firmware.Next());

            // No receiver is registered under this class name, so nothing is delivered and the
            // Firmware queue stays empty.
            CMDSender.sendMsgWithoutData("NoSuchWindow", FinalConst.USER_MSG_MCU_FirmwareUpdate, FinalConst.MSG_Note_ProgresUpdate, 8);
            Assert.True(Notices.Firmware.IsEmpty);
        }
    }
}
