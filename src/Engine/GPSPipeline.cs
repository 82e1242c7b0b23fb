/*
 * Builds a fixed chain of GPS processing stages and exposes them through one object that
 * implements many small interfaces. The constructor wires each stage to the one before it: engine,
 * lock detector, decimator, auto-pause, composite pause, auto-lap, composite lap, then the
 * activity. Most members simply forward to one stage, and the event accessors attach handlers
 * straight to that stage. Open and Close switch the tick source and engine together. A low battery
 * report closes the GPS and is then raised again to this object's own subscribers.
 */
using System;
using GpsUtils;
using GpsCycleComputer.Options;

namespace GpsCycleComputer.Engine
{

	public class GPSPipeline : IDisposable, IGPSOpenClose, IGPSLockChange, IGPSLock, IActivitySource,
	IManualPause, IRawGPSObservation, IGPSSource, IManualLap, IBatteryMonitor, IBatteryLevelShutdownController
	{
		private TickSource _tickSource;
		private GPSEngine _gpsEngine;
		private SpeedPatchupStage _speedPatchUp;
		private RawGPSObserver _rawGpsObserver;
		private GPSSourceWithLock _gpsLockDetector;
		private GPSSourceTimedDecimator _decimator;
		private GPSSourceRestarter _gpsRestarter;
		private AutoPauseDetector _autoPauseDetector;
		private CompositePauseDetector _compDetector;
		private ManualPauseController _manualPauseController;
		private AutoLapDetector _autoLapDetector;
		private ManualLapController _manualLapController;
		private CompositeLapDetector _compositeLapDetector;
		private Activity _activity;
		
		private FileLog _fileLog;
		
		private GpsSmoother _smoother;

		private BatteryLevelShutdownController _batteryLevelShutdownController;

		/// <summary>
		/// Stages must be built in this order because each constructor takes the stage before it as
		/// its input.
		/// </summary>
		public GPSPipeline()
		{
			// Ensure this is reset:
			DateTimeSource.Reset();
			// Static position and time state is reset before any stage is created, so a new
			// pipeline does not inherit values from an earlier one.
			GpsPosition.ResetWhichAltitude();
			
			AllOptions options= AllOptions.Instance;

			_tickSource= new TickSource();
			// The engine uses the GCC API path only when that collection method is selected; the
			// port and baud options are cast to int for the engine.
			_gpsEngine= new GPSEngine(_tickSource,
				(options.GPSOptions.CollectionMethod==GPSOptions.GPSCollectionMethod.GCCAPI), (int) options.GPSOptions.ComPortToUse, (int) options.GPSOptions.BaudRateToUse);
			
			_rawGpsObserver= new RawGPSObserver(_gpsEngine);
			_gpsLockDetector= new GPSSourceWithLock(_gpsEngine, options.GPSOptions.DropFirstN);
			// The restarter is handed the lock detector for both of its last two arguments.
			_gpsRestarter= new GPSSourceRestarter(_gpsEngine, _gpsLockDetector, _gpsLockDetector);
			
			// The decimator reads from the lock detector rather than the raw engine, so every
			// later stage sees only what the lock detector passes on.
			_decimator= new GPSSourceTimedDecimator(_gpsLockDetector);
			
			_autoPauseDetector= new AutoPauseDetector(_decimator, options.CurrentSportOptions.AutoPauseSpeedKnots, options.GPSOptions.AutoPauseSensitivity);

			_manualPauseController= new ManualPauseController();
			
			_compDetector= new CompositePauseDetector(_autoPauseDetector);
			// The composite gets both the manual and the automatic pause source, so either one can
			// pause the activity.
			_compDetector.AddPauseSources(new System.Collections.Generic.List<IPauseSource>(new IPauseSource[]{_manualPauseController, _autoPauseDetector}));
			
			_manualLapController= new ManualLapController(_manualPauseController);
			_manualLapController.LapOnPause= options.CurrentSportOptions.LapOnUserPause;
			
			// Auto-lap reads from the composite pause detector rather than the decimator.
			_autoLapDetector= new AutoLapDetector(_compDetector);
			_autoLapDetector.AutoLapDistanceM= options.CurrentSportOptions.AutoLapDistanceInM;
			
			_compositeLapDetector= new CompositeLapDetector(_autoLapDetector);
			_compositeLapDetector.AddLapSource(_manualLapController);
			_compositeLapDetector.AddLapSource(_autoLapDetector);
			
			// The composite lap detector is passed twice, once for each of two constructor
			// parameters.
			_activity= new Activity(_compositeLapDetector, _compDetector, _compositeLapDetector);
			
			// This call follows the Activity constructor because the activity needs the lap
			// detector first, and the detector needs the activity.
			_autoLapDetector.SetActivity(_activity);
			
			// The handler is attached here so a low battery closes the pipeline before outside
			// listeners hear about it.
			_batteryLevelShutdownController= new BatteryLevelShutdownController(options.GPSOptions.StopGPSIfLessThanPercent, 60000);
			_batteryLevelShutdownController.LowLevelShutdown+= new LowLevelShutdownHandler(_batteryLevelShutdownController_LowLevelShutdown);			
		}

		~GPSPipeline()
		{
			// Passing false skips the managed clean-up in Dispose(bool), so a finalizer run
			// releases nothing here.
			Dispose(false);
		}
		
		public void InitialiseFileLog(string fileName)
		{
			// Any open log is disposed first, so only one FileLog exists at a time.
			EnsureFileLogClosed();
			
			_fileLog= new FileLog(fileName, _activity);
			
			FullPathedFileName= fileName;
		}
		
		/// <summary>
		/// The null check and reset make repeated calls harmless.
		/// </summary>
		internal void EnsureFileLogClosed()
		{
			if (_fileLog!=null)
			{
				_fileLog.Dispose();
				_fileLog= null;
			}
		}

		private void _batteryLevelShutdownController_LowLevelShutdown()
		{
			// The GPS is closed first, so subscribers to LowLevelShutdown see it already stopped.
			Close();

			if(LowLevelShutdown!=null) LowLevelShutdown();

		}

		public IPauseSource AutoPause
		{
			get { return _autoPauseDetector; }
		}
		
		public IPauseSource ManualPause
		{
			get
			{
				return _manualPauseController;
			}
		}

		public ILapSource ManualLapSource
		{
			get { return _manualLapController; }
		}
		
		public string FileName
		{
			// If no log was ever initialised this is null; for "C:\logs\ride.gpx" it returns
			// "ride".
			get { return System.IO.Path.GetFileNameWithoutExtension(FullPathedFileName); }
		}

		private string _fileName;

		public string FullPathedFileName
		{
			get { return _fileName; }
			private set { _fileName= value; }
		}
		#region IDisposable Members

		public void Dispose()
		{
			Dispose(true);
			// This object will be cleaned up by the Dispose method.
			// Therefore, you should call GC.SuppressFinalize to
			// take this object off the finalization queue 
			// and prevent finalization code for this object
			// from executing a second time.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Close runs before the engine is disposed, and the tick source is disposed last, after
		/// the file log is closed.
		/// </summary>
		protected virtual void Dispose(bool isDisposing)
		{
			if (isDisposing)
			{
				// Dispose of managed resources here.
				Close();
				_gpsEngine.Dispose();
				EnsureFileLogClosed();
				
				_tickSource.Dispose();
			}
		}

		#endregion

		#region IGPSOpenClose Members

		public void Close()
		{
			// Ticks are disabled before the engine closes; Open does the reverse.
			_tickSource.Enable(false);
			_gpsEngine.Close();
		}

		public int Open()
		{
			_tickSource.Enable(true);
			// The engine's result is returned unchanged to the caller.
			return _gpsEngine.Open();
		}

		public void Reopen()
		{
			// The tick source is not touched, so ticks keep whatever state Open or Close last set.
			_gpsEngine.Reopen();
		}

		#endregion

		#region IGPSLockChange Members

		public event LockChange LockChange
		{
			add { _gpsLockDetector.LockChange += value; }
			remove { _gpsLockDetector.LockChange -= value; }
		}

		#endregion
		
		#region IActivitySource
		public IActivity Activity
		{
			get { return _activity; }
		}

		public event ActivityChangeHandler ActivityChange
		{
			add { _activity.ActivityChange += value; }
			remove { _activity.ActivityChange -= value; }
		}

		#endregion

		#region IManualPause Members

		public void TogglePause()
		{
			_manualPauseController.TogglePause();
		}

		public bool IsPaused
		{
			// This reports only the manual pause; an automatic pause is not reflected here.
			get { return _manualPauseController.IsPaused; }
		}

		#endregion

		#region IRawGPSObservation Members

		public GpsPosition Position
		{
			get { return _rawGpsObserver.Position; }
		}

		public DateTime LastPositionSeenAt
		{
			get { return _rawGpsObserver.LastPositionSeenAt; }
		}

		public DateTime LastPositionWithLatLngSeenAt
		{
			get { return _rawGpsObserver.LastPositionWithLatLngSeenAt;}
		}

		public GpsPosition PositionWithLatLng
		{
			get { return _rawGpsObserver.PositionWithLatLng; }
		}

		public bool HasLock
		{
			// Lock state comes from the lock detector, not the raw observer.
			get { return _gpsLockDetector.HasLock; }
		}

		public event GpsPositionHandler PositionSeen
		{
			add { _rawGpsObserver.PositionSeen += value; }
			remove { _rawGpsObserver.PositionSeen -= value; }
		}

		public event ResetHandler Reset
		{
			add { _rawGpsObserver.Reset += value; }
			remove { _rawGpsObserver.Reset -= value; }
		}

		#endregion

		#region IManualLap Members

		public bool LapOnPause
		{
			get
			{
				return _manualLapController.LapOnPause;
			}
			set
			{
				_manualLapController.LapOnPause= value;
			}
		}

		public void ManualLap()
		{
			_manualLapController.ManualLap();
		}

		#endregion

		#region IBatteryMonitor Members

		public int BatteryPercentLevel
		{
			get { return _batteryLevelShutdownController.BatteryPercentLevel; }
		}

		public event BatteryLevelHandler BatteryLevel
		{
			add { _batteryLevelShutdownController.BatteryLevel+= value; }
			remove { _batteryLevelShutdownController.BatteryLevel-= value; }
		}

		#endregion

		#region IBatteryLevelShutdownController Members

		/// <summary>
		/// This event is raised only from the battery handler, after Close has run.
		/// </summary>
		public event LowLevelShutdownHandler LowLevelShutdown;

		#endregion

	}
}
