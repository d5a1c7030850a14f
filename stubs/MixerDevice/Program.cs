/*
 * Stand-in for the mixer, a device that cannot be had here: plays one mixer on 127.0.0.1 so that
 * MatrixUpdate can be run and tested without it. Usage: MixerDevice [port].
 */
using System;

namespace MixerDevice
{
    internal class Program
    {
        private static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : MixerServer.DefaultPort;
            MixerServer server = new MixerServer(port);
            server.Start();
            Console.WriteLine("Mixer stand-in '{0}' (APP ID {1:X4}, Device ID {2:X4}) listening on 127.0.0.1:{3}; Ctrl+C stops it.",
                server.Name, server.AppId, server.DeviceId, server.Port);
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }
    }
}
