/*
 * Exports the MixerServer's memory and checks each package in m_meoryRead against the matching
 * 3005-byte slice. It then flips one byte per package in both the program's copy and an expected
 * copy, imports, and waits for the mixer to match.
 */
using System.Linq;
using MixerDevice;
using Xunit;

namespace MatrixUpdate.Tests
{
    public class MemoryTests
    {
        private const int Chunk = 3005;

        [Fact]
        public void ExportThenImportChangedMemory()
        {
            MixerServer mixer = LinkTests.ConnectedMixer();
            XCoreData data = XCoreData.coreData;
            Notices.Firmware.Clear();

            CMDSender.readExportAllMemory_toFile(data.APP_ID, data.Device_ID);
            for (int i = 0; i < FinalConst.Memory_Max_Package; i++)
                Assert.Equal((FinalConst.USER_MSG_Memory_ReadWrite, FinalConst.MSG_Memory_Export, i), Notices.Firmware.Next());
            byte[] memory = mixer.Memory.ToArray();
            for (int i = 0; i < FinalConst.Memory_Max_Package; i++)
            {
                // Each package starts at i * Meory_Per_Packeg_len; byte 11 holds its index and its
                // Chunk bytes start at byte 12.
                int frame = i * FinalConst.Meory_Per_Packeg_len;
                Assert.Equal(i, data.m_meoryRead[frame + 11]);
                Assert.Equal(memory.Skip(i * Chunk).Take(Chunk), data.m_meoryRead.Skip(frame + 12).Take(Chunk));
                // change a byte of each chunk, in the program's copy and in what the mixer should get
                data.m_meoryRead[frame + 12 + i * 90] ^= 0xFF;
                // XOR with 0xFF changes any byte value, so every package differs from what the
                // mixer held.
                memory[i * Chunk + i * 90] ^= 0xFF;
            }

            CMDSender.sendCMD_ImportMemory(0);
            LinkTests.WaitUntil(() => mixer.Memory.SequenceEqual(memory));
        }
    }
}
