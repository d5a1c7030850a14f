using System;
using System.Threading;

namespace CommLibrary
{
    /// <summary>
    /// A window under a class name and a title that MessageHelper finds and sends to. WndProc is
    /// raised on the thread that made the receiver, through its SynchronizationContext.
    /// </summary>
    public class MessageReceiver
    {
        public event EventHandler<MessageEventArgs> WndProc;

        internal string ClassName { get; }
        internal string Title { get; }
        private readonly SynchronizationContext context;

        public MessageReceiver(string className, string title)
        {
            ClassName = className;
            Title = title;
            context = SynchronizationContext.Current;
            MessageHelper.register(this);
        }

        internal void raise(int msg, IntPtr lParam)
        {
            SendOrPostCallback call = state => WndProc?.Invoke(this, new MessageEventArgs(msg, lParam));
            if (context == null)
                call(null);
            else
                context.Send(call, null);
        }
    }
}
