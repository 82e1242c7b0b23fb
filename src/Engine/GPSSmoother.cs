/*
 * Smooths a stream of GPS fixes over a sliding window of the most recent positions. Each fix is
 * republished with its speed, latitude, longitude and altitude replaced by the window's mean or
 * median. Every incoming position is queued and the queue is trimmed to the window size. A fresh
 * calculator then walks the whole window to build one averaged field per value. A field is marked
 * valid only when enough window entries had valid values, and a reset empties the window so fixes
 * from before it are not mixed in.
 */
using System.Collections.Generic;

using GpsUtils;

namespace GpsCycleComputer.Engine
{
    class GpsSmoother : GPSSourceObserver, IGPSSource
    {
        #region helper classes

        /// <summary>
        /// Accumulates one numeric value over the window. Samples flagged invalid are ignored
        /// entirely: they are neither stored nor counted.
        /// </summary>
        private class AveragedField
        {
            private int _numFieldsSeenValid;
            private List<double> _values;
            /// <summary>
            /// Running sum kept alongside the list so the mean needs no second pass; the list is
            /// needed only for the median.
            /// </summary>
            private double _totalSeen;
            private readonly int _requiredValid;
            private readonly bool _useMedian;

            public AveragedField(int requiredValid)
                : this(requiredValid, false)
            {
            }

            public AveragedField(int requiredValid, bool useMedian)
            {
                this._requiredValid = requiredValid;
                this._useMedian = useMedian;
                this._values = new List<double>(requiredValid);
            }

            public void Add(double value, bool valid)
            {
                if (valid)
                {
                    _values.Add(value);
                    _totalSeen += value;
                    _numFieldsSeenValid++;
                }
            }

            /// <summary>
            /// Only called when at least one valid sample exists, so the division is never by zero.
            /// </summary>
            private double CalculateMean()
            {
                return _totalSeen / _numFieldsSeenValid;
            }

            /// <summary>
            /// Sorts the stored samples in place and takes index Count / 2, which for an even count
            /// is the upper of the two middle values: samples 4, 1, 3, 2 sort to 1, 2, 3, 4 and
            /// give 3.
            /// </summary>
            private double CalculateMedian()
            {
                this._values.Sort();
                int medianPos = this._values.Count / 2;
                return this._values[medianPos];
            }

            public double AverageValue
            {
                get
                {
                    if (this._numFieldsSeenValid > 0)
                    {
                        if (_useMedian)
                        {
                            return CalculateMedian();
                        }
                        else
                        {
                            return CalculateMean();
                        }
                    }
                    // With no valid samples 0 is returned, and AverageValid is false in this case.
                    return 0;
                }
            }

            public bool AverageValid
            {
                get
                {
                    // Valid only with at least requiredValid valid samples, and never with none.
                    if (0 < _requiredValid)
                    {
                        return _numFieldsSeenValid >= _requiredValid;
                    }

                    return _numFieldsSeenValid > 0;
                }
            }
        }

        /// <summary>
        /// Builds the four averaged fields from one snapshot of the window; each field walks the
        /// whole queue with its own value and validity extractors.
        /// </summary>
        private class AveragedFieldCalculator
        {
            delegate bool ValidExtractor(GpsPosition position);
            delegate double ValueExtractor(GpsPosition position);

            public AveragedField Speed;
            public AveragedField Lat;
            public AveragedField Lng;
            public AveragedField Elevation;

            public AveragedFieldCalculator(int requiredFieldCount, Queue<TimestampedGPSPosition> input,
                bool useMedianForSpeed, bool useMedianForElevation)
            {
                // A fix counts for position only if both coordinates are valid and not both
                // exactly zero, so a 0,0 fix is treated as having no position.
                ValidExtractor latLngValid = delegate(GpsPosition x)
                {
                    return x.LatitudeValid && x.LongitudeValid && (x.Latitude != 0 || x.Longitude != 0);
                };

                // Speed and elevation also require a usable position, so a fix with valid speed
                // but no coordinates adds no speed sample.
                this.Speed = CalculateField(requiredFieldCount, input,
                    delegate(GpsPosition x) { return x.flSpeed; },
                    delegate(GpsPosition x) { return x.SpeedValid && latLngValid(x); },
                    useMedianForSpeed);

                // Latitude and longitude always use the mean, since this overload passes useMedian
                // as false.
                this.Lat = CalculateField(requiredFieldCount, input,
                    delegate(GpsPosition x) { return x.dblLatitude; },
                    latLngValid);
                this.Lng = CalculateField(requiredFieldCount, input,
                    delegate(GpsPosition x) { return x.dblLongitude; },
                    latLngValid);

                this.Elevation = CalculateField(requiredFieldCount, input,
                    delegate(GpsPosition x) { return x.AvailableAltitude; },
                    delegate(GpsPosition x) { return x.AvailableAltitudeValid && latLngValid(x); },
                    useMedianForElevation);
            }

            private AveragedField CalculateField(int requiredFieldCount, Queue<TimestampedGPSPosition> input, 
                ValueExtractor value, ValidExtractor valid)
            {
                return CalculateField(requiredFieldCount, input, value, valid, false);
            }

            private AveragedField CalculateField(int requiredFieldCount, Queue<TimestampedGPSPosition> input, 
                ValueExtractor value, ValidExtractor valid, bool useMedian)
            {
                AveragedField f = new AveragedField(requiredFieldCount, useMedian);
                foreach (TimestampedGPSPosition q in input)
                {
                    // Entries whose Position is null still occupy a window slot but add nothing to
                    // any field.
                    if (null != q.Position)
                    {
                        f.Add(value(q.Position), valid(q.Position));
                    }
                }
                return f;
            }
        }
        #endregion

        #region fields
        /// <summary>
        /// Holds at most _capacity entries after each OnPositionSeen, oldest first.
        /// </summary>
        Queue<TimestampedGPSPosition> _queue;
        int _capacity;
        int _requiredValid;
        bool _useMedianForSpeed;
        bool _useMedianForElevation;
        #endregion
        #region ctor
        public GpsSmoother(IGPSSource source, int smoothingPeriod,
            bool useMedianForSpeed, bool useMedianForElevation)
            : base(source)
        {
            // Periods below 1 are raised to 1 so the window always keeps the newest fix.
            if (smoothingPeriod < 1)
            {
                smoothingPeriod = 1;
            }
            this._capacity = smoothingPeriod;
            // One missing sample in the window is tolerated: with period 5, 4 valid fixes are
            // enough. Period 1 needs its one sample to be valid.
            this._requiredValid = smoothingPeriod - 1;
            this._useMedianForElevation = useMedianForElevation;
            this._useMedianForSpeed = useMedianForSpeed;
            // The initial capacity allows for the one extra entry held between Enqueue and the
            // trimming loop.
            this._queue = new Queue<TimestampedGPSPosition>(_capacity + 1);
        }

        #region overriding GPSSourceObserver
        protected override void OnPositionSeen(TimestampedGPSPosition newPosition)
        {
            base.OnPositionSeen(newPosition);

            this._queue.Enqueue(newPosition);
            // Trimming after enqueueing keeps exactly the last _capacity entries: with period 5,
            // the sixth fix pushes out the first.
            while (this._queue.Count > _capacity)
            {
                this._queue.Dequeue();
            }
            // Averages are written onto the object ShallowClone returns rather than onto
            // newPosition, and a clone with no Position is forwarded unchanged.
            TimestampedGPSPosition clone = newPosition.ShallowClone();
            if (null != clone.Position)
            {
                // The calculator is rebuilt from the whole window for every fix, so the work per
                // fix grows with the smoothing period.
                AveragedFieldCalculator calc = new AveragedFieldCalculator(_requiredValid, _queue,
                    _useMedianForSpeed, _useMedianForElevation);
                // do the averaging for all values
                clone.Position.flSpeed = (float)calc.Speed.AverageValue;
                clone.Position.SpeedValid = calc.Speed.AverageValid;
                clone.Position.dblLatitude = calc.Lat.AverageValue;
                clone.Position.LatitudeValid = calc.Lat.AverageValid;
                clone.Position.dblLongitude = calc.Lng.AverageValue;
                clone.Position.LongitudeValid = calc.Lng.AverageValid;
                // Elevation is read from AvailableAltitude but written back as the ellipsoid
                // altitude, together with its validity flag.
                clone.Position.flAltitudeWRTEllipsoid = (float)calc.Elevation.AverageValue;
                clone.Position.EllipsoidAltitudeValid = calc.Elevation.AverageValid;
            }
            if (null != this.PositionSeen)
            {
                PositionSeen(clone);
            }
        }

        protected override void OnResetSeen()
        {
            base.OnResetSeen();
            // Emptying the window before forwarding the reset keeps fixes from before the reset
            // out of later averages.
            while (_queue.Count > 0)
            {
                _queue.Dequeue();
            }
            if (null != this.Reset)
            {
                this.Reset();
            }
        }
        #endregion
        #endregion

        #region implementing IGPSSource
        public event GpsPositionHandler PositionSeen;

        public event ResetHandler Reset;
        #endregion
    }
}
