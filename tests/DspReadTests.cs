/*
 * Checks that a DSP firmware read sends one reading notice per package and then a finish notice.
 * It also checks that m_dspRead then holds the mixer's DSP image followed by 0xFF bytes up to 400
 * * 256.
 */
using System.Linq;
using MixerDevice;
using Xunit;

namespace MatrixUpdate.Tests
{
    public class DspReadTests
    {
        [Fact]
        public void ReadDspBringsBackTheMixersImagePadded()
        {
            MixerServer mixer = LinkTests.ConnectedMixer();
            XCoreData data = XCoreData.coreData;
            // Earlier tests may have left notices in this queue, so it is drained first; otherwise
            // Next would return them instead of this read's sequence.
            Notices.DspRead.Clear();

            // readDSPBtn_Click
            data.clearDSP_readData();
            CMDSender.sendCMD_DSP_FirmwareRead(data.APP_ID, data.Device_ID);
            for (int i = 0; i < FinalConst.MAX_DSP_Package; i++)
                Assert.Equal((FinalConst.USER_MSG_DSP_FirmwareRead, FinalConst.MSG_DSP_Reading, i), Notices.DspRead.Next());
            Assert.Equal((FinalConst.USER_MSG_DSP_FirmwareRead, FinalConst.MSG_DSP_ReadFinish, 0), Notices.DspRead.Next());
            Assert.Equal(mixer.Dsp.Concat(Enumerable.Repeat((byte)0xFF, 400 * 256 - mixer.Dsp.Length)), data.m_dspRead);
        }
    }
}
