using System;
using System.Runtime.InteropServices;

namespace CommLibrary
{
    /// <summary>
    /// What a window message carries: two command words, and a block of data by its length and
    /// address.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct COPYDATASTRUCT
    {
        public int preWph;
        public int preWpl;
        public int dLength;
        public IntPtr hData;
    }
}
