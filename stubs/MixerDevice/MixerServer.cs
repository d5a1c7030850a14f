/*
 * Stand-in for the mixer, a device that cannot be had here. It plays one mixer with an app ID, a
 * device ID and a name, answers MatrixUpdate's frames on 127.0.0.1, and keeps what it is sent so
 * that a test can read it back. It checks nothing beyond command and IDs.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace MixerDevice
{
    public class MixerServer
    {
        /// <summary>
        /// The port that MatrixUpdate connects to.
        /// </summary>
        public const int DefaultPort = 5000;

        const byte CMD_Scan = 0x03, CMD_AddressRecall = 0x21;
        const byte CMD_McuReset = 0xEE, CMD_McuReady = 0xEF, CMD_McuBlock = 0xF0, CMD_McuFinish = 0xF1;
        const byte CMD_DspBegin = 0xF2, CMD_DspBlock = 0xF3, CMD_DspFinish = 0xF5;
        const byte CMD_ReadDsp = 0xF4;
        const int DspReadBlocks = 400, DspReadLength = 256;
        const byte CMD_MemoryExport = 0x66, CMD_MemoryExportAck = 0x6A, CMD_MemoryImport = 0x69;
        const int BlockLength = 1024, MemoryChunks = 33, ChunkLength = 3005;
        const int AnyID = 0xFFFF;

        public int AppId { get; } = 0x0102;
        public int DeviceId { get; } = 0x0305;
        public string Name { get; } = "Stand-in Mixer";
        public int Port { get; private set; }
        /// <summary>
        /// Where its second controller answers: the high byte of DeviceId, low byte 128.
        /// </summary>
        public int Mcu2Id => (DeviceId & 0xFF00) + 128;

        /// <summary>
        /// The images it was last sent, block by block; the DSP's starts from a pattern of its own.
        /// </summary>
        public byte[] Mcu { get; private set; } = new byte[0];
        public byte[] Mcu2 { get; private set; } = new byte[0];
        public byte[] Dsp { get; private set; } = pattern(50000, 7);

        /// <summary>
        /// Its memory, 33 chunks of 3005 bytes, from a pattern of its own until an import.
        /// </summary>
        public byte[] Memory { get; } = pattern(MemoryChunks * ChunkLength, 13);

        private readonly TcpListener listener;

        /// <param name="port">0 takes a free port, which Port then tells.</param>
        public MixerServer(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        public void Start()
        {
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Thread accept = new Thread(acceptLoop);
            accept.IsBackground = true;
            accept.Start();
        }

        private void acceptLoop()
        {
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                Thread serve = new Thread(() => serveClient(client));
                serve.IsBackground = true;
                serve.Start();
            }
        }

        private void serveClient(TcpClient client)
        {
            using (client)
            {
                NetworkStream stream = client.GetStream();
                try
                {
                    while (true)
                    {
                        byte[] head = new byte[5];
                        stream.ReadExactly(head);
                        byte[] frame = new byte[(head[3] << 8) + head[4]];
                        Array.Copy(head, frame, 5);
                        stream.ReadExactly(frame, 5, frame.Length - 5);
                        answer(frame, stream);
                    }
                }
                catch (Exception ex) when (ex is IOException || ex is EndOfStreamException || ex is ObjectDisposedException)
                {
                    // The program closed the link.
                }
            }
        }

        private void answer(byte[] frame, Stream stream)
        {
            int appId = (frame[5] << 8) + frame[6];
            int devId = (frame[7] << 8) + frame[8];
            byte cmd = frame[10];
            if (cmd == CMD_Scan && appId == AnyID && devId == AnyID)
            {
                byte[] name = new byte[16];
                Encoding.ASCII.GetBytes(Name, 0, Math.Min(Name.Length, 16), name, 0);
                send(stream, CMD_AddressRecall, DeviceId, name);
                return;
            }
            bool toMcu2 = devId == Mcu2Id;
            if (appId != AppId || (devId != DeviceId && !toMcu2))
                return;
            int n = frame[11] * 100 + frame[12];
            switch (cmd)
            {
                case CMD_McuReset:
                    send(stream, cmd, devId, new byte[0]);
                    break;
                case CMD_McuReady:
                    // n is the number of blocks to come.
                    if (toMcu2) Mcu2 = new byte[n * BlockLength]; else Mcu = new byte[n * BlockLength];
                    send(stream, cmd, devId, new byte[0]);
                    break;
                case CMD_McuBlock:
                    takeBlock(stream, frame, n, toMcu2 ? Mcu2 : Mcu, CMD_McuFinish, devId);
                    break;
                case CMD_DspBegin:
                    // n is the index of the last block.
                    Dsp = new byte[(n + 1) * BlockLength];
                    send(stream, cmd, devId, new byte[0]);
                    break;
                case CMD_DspBlock:
                    takeBlock(stream, frame, n, Dsp, CMD_DspFinish, devId);
                    break;
                case CMD_ReadDsp:
                    // The DSP image, padded with 0xFF, in 400 blocks of 256 bytes.
                    for (int block = 0; block < DspReadBlocks; block++)
                    {
                        byte[] data = new byte[2 + DspReadLength];
                        data[0] = (byte)(block / 100);
                        data[1] = (byte)(block % 100);
                        for (int i = 0; i < DspReadLength; i++)
                        {
                            int at = block * DspReadLength + i;
                            data[2 + i] = at < Dsp.Length ? Dsp[at] : (byte)0xFF;
                        }
                        send(stream, cmd, devId, data);
                    }
                    break;
                case CMD_MemoryExport:
                    for (int chunk = 0; chunk < MemoryChunks; chunk++)
                    {
                        byte[] data = new byte[1 + ChunkLength];
                        data[0] = (byte)chunk;
                        Array.Copy(Memory, chunk * ChunkLength, data, 1, ChunkLength);
                        send(stream, CMD_MemoryExportAck, devId, data);
                    }
                    break;
                case CMD_MemoryImport:
                    // The chunk index at 11, its memory from 12.
                    Array.Copy(frame, 12, Memory, frame[11] * ChunkLength, ChunkLength);
                    send(stream, cmd, devId, new byte[] { frame[11] });
                    break;
            }
        }

        /// <summary>
        /// Keeps the block of this index, answers with the index, and reports the finish after the
        /// image's last block.
        /// </summary>
        private void takeBlock(Stream stream, byte[] frame, int index, byte[] image, byte finish, int devId)
        {
            Array.Copy(frame, 13, image, index * BlockLength, BlockLength);
            send(stream, frame[10], devId, new byte[] { frame[11], frame[12] });
            if ((index + 1) * BlockLength == image.Length)
                send(stream, finish, devId, new byte[0]);
        }

        private static byte[] pattern(int length, int step)
        {
            byte[] data = new byte[length];
            for (int i = 0; i < length; i++)
                data[i] = (byte)(i * step + i / 256);
            return data;
        }

        /// <summary>
        /// Sends a frame: head, length, the IDs, the command at 10, data from 11, check byte 0 and
        /// end byte.
        /// </summary>
        private void send(Stream stream, byte cmd, int devId, byte[] data)
        {
            int len = 13 + data.Length;
            byte[] frame = new byte[len];
            frame[0] = 0x01; frame[1] = 0x20; frame[2] = 0x03;
            frame[3] = (byte)(len >> 8); frame[4] = (byte)len;
            frame[5] = (byte)(AppId >> 8); frame[6] = (byte)AppId;
            frame[7] = (byte)(devId >> 8); frame[8] = (byte)devId;
            frame[10] = cmd;
            data.CopyTo(frame, 11);
            frame[len - 1] = 0x40;
            stream.Write(frame, 0, len);
        }
    }
}
