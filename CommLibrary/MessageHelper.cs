using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace CommLibrary
{
    /// <summary>
    /// FindWindow and SendMessage between the parts of one process: a handle is the place of a
    /// registered MessageReceiver, counted from 1.
    /// </summary>
    public class MessageHelper
    {
        private static readonly List<MessageReceiver> receivers = new List<MessageReceiver>();

        internal static void register(MessageReceiver receiver)
        {
            lock (receivers)
                receivers.Add(receiver);
        }

        /// <summary>
        /// The handle of the receiver under this class name and title (null: any title), or
        /// IntPtr.Zero where there is none.
        /// </summary>
        public static IntPtr FindWindow(string lpClassName, string lpWindowName)
        {
            lock (receivers)
            {
                int i = receivers.FindIndex(r => r.ClassName == lpClassName && (lpWindowName == null || r.Title == lpWindowName));
                return new IntPtr(i + 1);
            }
        }

        /// <summary>
        /// Hands the structure to the receiver's WndProc and returns once it has run.
        /// </summary>
        public static int SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, ref COPYDATASTRUCT lParam)
        {
            MessageReceiver receiver;
            lock (receivers)
            {
                int i = hWnd.ToInt32() - 1;
                if (i < 0 || i >= receivers.Count) return 0;
                receiver = receivers[i];
            }
            IntPtr ptr = Marshal.AllocHGlobal(Marshal.SizeOf<COPYDATASTRUCT>());
            try
            {
                Marshal.StructureToPtr(lParam, ptr, false);
                receiver.raise(Msg, ptr);
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
            return 1;
        }
    }
}
