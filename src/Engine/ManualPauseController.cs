/*
 * Holds a manually toggled pause state and raises Pause only when that state actually changes,
 * passing the new state and the current UTC time. TogglePause is the only public way to change it,
 * so repeated setting of the same value raises nothing.
 */
namespace GpsCycleComputer.Engine
{
    class ManualPauseController : IPauseSource, IManualPause
    {
#region ctor
        public ManualPauseController()
        {
            _isPaused = false;
        }
#endregion
#region IPauseSource
        public event PauseHandler Pause;
#endregion
#region IManualPause
        private bool _isPaused;
        public bool IsPaused
        {
            get
            {
                return _isPaused;
            }
            private set
            {
                if (_isPaused == value)
                {
                    return;
                }
                _isPaused = value;
                if (null != this.Pause)
                {
                    this.Pause(_isPaused, DateTimeSource.UtcNow);
                }
            }
        }
        public void TogglePause()
        {
            this.IsPaused = !this.IsPaused;
        }
#endregion
    }
}
