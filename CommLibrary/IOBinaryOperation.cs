using System;
using System.IO;

namespace CommLibrary
{
    /// <summary>
    /// Reads and writes whole binary files, and counts their 1024-byte segments.
    /// </summary>
    public class IOBinaryOperation
    {
        private const int SegmentLength = 1024;

        /// <summary>
        /// The file's length in bytes, 0 for a missing file.
        /// </summary>
        public static long fileLength(string path)
        {
            FileInfo info = new FileInfo(path);
            return info.Exists ? info.Length : 0;
        }

        /// <summary>
        /// The first len bytes of the file.
        /// </summary>
        public static byte[] readBinaryFile(string path, int len)
        {
            byte[] data = new byte[len];
            using (FileStream fs = File.OpenRead(path))
                fs.ReadExactly(data, 0, len);
            return data;
        }

        public static void writeBinaryToFile(string path, byte[] data)
        {
            File.WriteAllBytes(path, data);
        }

        /// <summary>
        /// Segments needed for len bytes, the last one partly filled: 1025 bytes give 2.
        /// </summary>
        public static int calcDataSegments_fromFileLen(int len)
        {
            return (len + SegmentLength - 1) / SegmentLength;
        }
    }
}
