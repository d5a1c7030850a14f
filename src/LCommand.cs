using System;

namespace MatrixUpdate
{
    /// <summary>
    /// Builds a frame of len bytes for one command: head, the app and device IDs, the command at
    /// 10, data from 11, a check byte and the end byte.
    /// </summary>
    class LCommand
    {
        public int ID_Machine;
        public int Device_ID;
        private readonly int len;
        private readonly int cmd;

        public LCommand(int len, int cmd)
        {
            this.len = len;
            this.cmd = cmd;
        }

        private byte[] stamp(byte[] frame)
        {
            frame[0] = FinalConst.UTRAL_H0;
            frame[1] = FinalConst.UTRAL_H1;
            frame[2] = FinalConst.UTRAL_H2;
            frame[3] = (byte)(len >> 8);
            frame[4] = (byte)len;
            frame[5] = (byte)(ID_Machine >> 8);
            frame[6] = (byte)ID_Machine;
            frame[7] = (byte)(Device_ID >> 8);
            frame[8] = (byte)Device_ID;
            frame[9] = 0;
            frame[10] = (byte)cmd;
            frame[len - 2] = 0;
            frame[len - 1] = FinalConst.UTRAL_End;
            return frame;
        }

        public byte[] getPackage_withoutDataArray()
        {
            return stamp(new byte[len]);
        }

        public byte[] getPackage_withDataArray(byte[] data)
        {
            byte[] frame = new byte[len];
            Array.Copy(data, 0, frame, 11, data.Length);
            return stamp(frame);
        }

        /// <summary>
        /// The block index at 11 and 12 as index / 100 and index % 100, the data from 13.
        /// </summary>
        public byte[] getPackage_withDataArray(byte[] data, int index)
        {
            byte[] frame = new byte[len];
            frame[11] = (byte)(index / 100);
            frame[12] = (byte)(index % 100);
            Array.Copy(data, 0, frame, 13, data.Length);
            return stamp(frame);
        }

        /// <summary>
        /// A stored memory export frame sent back as it is, its chunk index at 11 kept, with the
        /// head and end of this command.
        /// </summary>
        public byte[] getPackage_withDataMemory(byte[] rData)
        {
            return stamp((byte[])rData.Clone());
        }
    }
}
