/*
 * The TCP link to the mixer. sendByte writes a frame; a background thread reads the stream, cuts
 * it into frames by the length in their head, and hands each one to IPProces.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Sockets;
using System.Threading;

namespace MatrixUpdate
{
    class NetCilent
    {
        public static NetCilent netCilent = new NetCilent();

        public const int DevicePort = 5000;

        private TcpClient client;
        private NetworkStream stream;

        /// <summary>
        /// Drops any link there is, connects to ip at port and starts reading. False when the
        /// mixer cannot be reached.
        /// </summary>
        public bool connect(string ip, int port = DevicePort)
        {
            close();
            try
            {
                TcpClient tcp = new TcpClient();
                tcp.Connect(ip, port);
                client = tcp;
                stream = tcp.GetStream();
                Thread reader = new Thread(() => readLoop(tcp));
                reader.IsBackground = true;
                reader.Start();
                return true;
            }
            catch (SocketException ex)
            {
                Debug.WriteLine("connect to " + ip + " failed: " + ex.Message);
                return false;
            }
        }

        public void close()
        {
            if (client != null)
                client.Close();
            client = null;
        }

        public bool isConnected()
        {
            return client != null && client.Connected;
        }

        public void sendByte(byte[] data)
        {
            try
            {
                lock (this)
                    stream.Write(data, 0, data.Length);
            }
            catch (Exception ex)
            {
                Debug.WriteLine("send failed: " + ex.Message);
                close();
            }
        }

        /// <summary>
        /// Reads frame after frame, each by the length in its head, until the link ends.
        /// </summary>
        private void readLoop(TcpClient tcp)
        {
            try
            {
                NetworkStream input = tcp.GetStream();
                byte[] head = new byte[5];
                while (true)
                {
                    input.ReadExactly(head, 0, head.Length);
                    byte[] frame = new byte[head[3] << 8 | head[4]];
                    head.CopyTo(frame, 0);
                    input.ReadExactly(frame, head.Length, frame.Length - head.Length);
                    IPProces.procesFrame(new List<byte>(frame));
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine("read stopped: " + ex.Message);
            }
            tcp.Close();
        }
    }
}
