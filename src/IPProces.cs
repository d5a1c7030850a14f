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

        public static void procesFrame(List<byte> frame)
        {
            XCoreData.shareData();
            switch (frame[10])
            {
                case FinalConst.CMD_GETADDRS_RECALL:
                    recallAddress(frame);
                    break;
            }
        }

        private static void recallAddress(List<byte> frame)
        {
            XCoreData.coreData.APP_ID = (ushort)(frame[5] << 8 | frame[6]);
            XCoreData.coreData.Device_ID = (ushort)(frame[7] << 8 | frame[8]);
            XCoreData.coreData.backDevice_ID = XCoreData.coreData.Device_ID;
            byte[] name = frame.GetRange(11, FinalConst.LEN_DeviceName).ToArray();
            devInfo.name = Encoding.ASCII.GetString(name).TrimEnd('\0', ' ');
            devInfo.appID = XCoreData.coreData.APP_ID;
            devInfo.deviceID = XCoreData.coreData.Device_ID;
        }
    }
}
