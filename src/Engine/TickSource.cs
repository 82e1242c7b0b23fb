/*
 * Wraps a Windows Forms timer and raises each of its ticks again as this object's Tick event, with
 * this object rather than the timer as sender. The timer starts at one second and stays stopped
 * until Enable(true); only the explicit Dispose call releases it, as the finalizer path disposes
 * nothing.
 */
using System;
using System.Windows.Forms;


namespace GpsCycleComputer.Engine
{
    /**
     * \brief Fires a .Tick() event every now and again; Disposable.
     */
    public class TickSource : IDisposable, ITickSource
    {
        private const int DefaultTimerInterval = 1000; // 1 second

        private Timer _mainTimer;
        public event EventHandler Tick;

        public int Interval
        {
            get { return _mainTimer.Interval; }
            // The value is in milliseconds and goes straight to the timer, so the timer's own
            // range rules apply.
            set { _mainTimer.Interval = value; }
        }

        public TickSource()
        {
            _mainTimer = new Timer();
            _mainTimer.Interval = DefaultTimerInterval;

            _mainTimer.Tick += new EventHandler(mainTimer_Tick);
        }

        ~TickSource()
        {
            Dispose(false);
        }

        public void Enable(bool enable)
        {
            _mainTimer.Enabled = enable;
        }

        void mainTimer_Tick(object sender, EventArgs e)
        {
            // With no handler subscribed the tick is dropped.
            if (Tick != null)
            {
                Tick(this, EventArgs.Empty);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                // free managed resources
                if (_mainTimer != null)
                {
                    _mainTimer.Dispose();
                }
            }
        }
    }
}
