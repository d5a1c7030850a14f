using System;

namespace CommLibrary
{
    /// <summary>
    /// A message that reached a MessageReceiver; lParam points to its COPYDATASTRUCT.
    /// </summary>
    public class MessageEventArgs : EventArgs
    {
        public int Message { get; private set; }
        public IntPtr lParam { get; private set; }

        public MessageEventArgs(int message, IntPtr lParam)
        {
            Message = message;
            this.lParam = lParam;
        }
    }
}
