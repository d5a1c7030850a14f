using System;
using System.Timers;

namespace CommLibrary
{
    /// <summary>
    /// Counts down once a second from its seconds: countDownEvent gives the seconds left, and
    /// clockOverEvent follows when none are left. Its events come on a thread-pool thread.
    /// </summary>
    public class ReverClock
    {
        public delegate void clockCountDown(int cDown, EventArgs e);
        public delegate void clockOver(EventArgs e);

        public event clockCountDown countDownEvent;
        public event clockOver clockOverEvent;

        private readonly int seconds;
        private int left;
        private readonly Timer timer = new Timer(1000);

        public ReverClock(int seconds)
        {
            this.seconds = seconds;
            timer.Elapsed += tick;
        }

        /// <summary>
        /// Starts the count from the full number of seconds.
        /// </summary>
        public void startClock()
        {
            timer.Stop();
            left = seconds;
            timer.Start();
        }

        private void tick(object sender, ElapsedEventArgs e)
        {
            left--;
            if (left > 0)
            {
                countDownEvent?.Invoke(left, EventArgs.Empty);
            }
            else
            {
                timer.Stop();
                clockOverEvent?.Invoke(EventArgs.Empty);
            }
        }
    }
}
