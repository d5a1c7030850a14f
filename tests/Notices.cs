/*
 * Gives tests one queue per window class for the notices the program sends. Parallel test runs are
 * turned off because all tests share the static XCoreData.coreData and these two static queues.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using CommLibrary;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MatrixUpdate.Tests
{
    /// <summary>
    /// Stands where a window would: a MessageReceiver under the window's class name that keeps
    /// each notice it gets as (message, preWph, preWpl).
    /// </summary>
    class Notices
    {
        public static readonly Notices Firmware = new Notices(FinalConst.FirmwareUpdateClass);
        public static readonly Notices DspRead = new Notices(FinalConst.DspReadFormClass);

        private readonly BlockingCollection<(int, int, int)> received = new BlockingCollection<(int, int, int)>();

        public Notices(string windowClass)
        {
            MessageReceiver receiver = new MessageReceiver(windowClass, "test " + windowClass);
            receiver.WndProc += (sender, e) =>
            {
                // lParam points to the COPYDATASTRUCT sent with the message; it is read inside the
                // handler and only its two ints are kept.
                COPYDATASTRUCT data = Marshal.PtrToStructure<COPYDATASTRUCT>(e.lParam);
                received.Add((e.Message, data.preWph, data.preWpl));
            };
        }

        public (int, int, int) Next()
        {
            // Waits up to 10 seconds for the next notice and fails instead of blocking forever.
            Assert.True(received.TryTake(out var notice, TimeSpan.FromSeconds(10)), "no notice came");
            return notice;
        }

        public void Clear()
        {
            // Takes without waiting until the queue is empty.
            while (received.TryTake(out _)) { }
        }

        public bool IsEmpty => received.Count == 0;
    }
}
