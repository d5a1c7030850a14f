using System;
using System.Collections.Generic;
using System.IO;
using CommLibrary;
using Xunit;

namespace MatrixUpdate.Tests
{
    public class CommLibraryTests
    {
        /// <summary>
        /// The save and reload of a .Memy file, and the missing file that readMemoryFileFromLocal
        /// turns down.
        /// </summary>
        [Fact]
        public void BinaryFileRoundTripAndMissingFile()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".Memy");
            byte[] memory = new byte[99627];
            new Random(1).NextBytes(memory);

            IOBinaryOperation.writeBinaryToFile(path, memory);
            Assert.Equal(memory.Length, IOBinaryOperation.fileLength(path));
            Assert.Equal(memory, IOBinaryOperation.readBinaryFile(path, memory.Length));
            File.Delete(path);
            Assert.Equal(0, IOBinaryOperation.fileLength(path));
        }

        /// <summary>
        /// The reboot wait before MCU2: the seconds left, then the end, and again from the full
        /// count when started anew.
        /// </summary>
        [Fact]
        public void ClockCountsDownThenEnds()
        {
            ReverClock clock = new ReverClock(2);
            List<int> events = new List<int>();
            clock.countDownEvent += (left, e) => { lock (events) events.Add(left); };
            clock.clockOverEvent += e => { lock (events) events.Add(0); };

            clock.startClock();
            LinkTests.WaitUntil(() => { lock (events) return events.Count == 2; });
            clock.startClock();
            LinkTests.WaitUntil(() => { lock (events) return events.Count == 4; });
            System.Threading.Thread.Sleep(1500);
            Assert.Equal(new[] { 1, 0, 1, 0 }, events);
        }
    }
}
