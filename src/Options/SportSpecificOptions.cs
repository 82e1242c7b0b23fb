/*
 * Holds per-sport settings for pace display, auto-pause, auto-lap and the speed range used for
 * charts, with defaults chosen in the constructor by sport type. Speeds and distances are stored
 * in whatever distance unit the global options select. The AutoPauseSpeedKnots and
 * AutoLapDistanceInM getters read AllOptions.Instance.DistanceOptions.DistanceUnitsToUse on each
 * call, so changing that unit changes the converted values without touching the stored numbers.
 * SelfTest repairs an inverted chart range, and GetImage delegates to SportTypeHelper for the
 * sport's picture.
 */
using System;
using System.Drawing;

namespace GpsCycleComputer.Options
{
    [Serializable()]
    public class   SportSpecificOptions
    {
        SportType sportType;
        bool showPaceInsteadOfSpeed;
        /// <summary>
        /// Threshold for auto-pause in the selected unit per hour; a negative value turns
        /// auto-pause off (see AutoPauseEnabled).
        /// </summary>
        double autoPauseSpeedUnitsPerHour;
        double minSpeedForCharting;
        double maxSpeedForCharting ;
        bool lapOnUserPause;
        /// <summary>
        /// Lap length in the selected distance unit; zero or less turns auto-lap off (see
        /// AutoLapEnabled).
        /// </summary>
        double autoLapDistanceInUnits;


        

        public  SportType  SportType
        {
            get{return sportType;}
            set{sportType =value;}
        }
        public bool ShowPaceInsteadOfSpeed
        {
            get{return showPaceInsteadOfSpeed;}
            set{showPaceInsteadOfSpeed=value;}
        }
        /// <summary>
        /// in the units
        /// </summary>
        public double AutoPauseSpeedUnitsPerHour
        {
            get{return autoPauseSpeedUnitsPerHour;}
            set{autoPauseSpeedUnitsPerHour=value;}
        }
        /// <summary>
        /// Converts the stored threshold to knots: 5 km/h gives about 2.70 knots and 5 mph about
        /// 4.34 knots, while a knots setting or an unknown unit passes through unchanged.
        /// </summary>
        public double AutoPauseSpeedKnots
        {
            get
            {
                switch (AllOptions.Instance.DistanceOptions.DistanceUnitsToUse)
                {
                    case DistanceOptions.DistanceUnits.Kilometres:
                        return this.AutoPauseSpeedUnitsPerHour*0.539956803;
                    case DistanceOptions.DistanceUnits.Knots:
                        return this.AutoPauseSpeedUnitsPerHour;
                    case DistanceOptions.DistanceUnits.Miles:
                        return this.AutoPauseSpeedUnitsPerHour*0.868976242;
                    default:
                        return this.AutoPauseSpeedUnitsPerHour;
                }
            }
        }
        public double MinSpeedForCharting
        {
            get{return minSpeedForCharting;}
            set{minSpeedForCharting=value;}
        }
        public double MaxSpeedForCharting 
        {
            get{return maxSpeedForCharting;}
            set{maxSpeedForCharting=value;}
        }

        public bool LapOnUserPause
        {
            get{return lapOnUserPause;}
            set{lapOnUserPause=value;}
        }
        

        public double AutoLapDistanceInUnits
        {
            get{return autoLapDistanceInUnits;}
            set{autoLapDistanceInUnits=value;}
        }

        /// <summary>
        /// For example, 5 km gives 5000 m, 5 miles gives about 8046.72 m and 1 nautical mile gives
        /// 1852 m. An unknown unit is treated as kilometres.
        /// </summary>
        public double AutoLapDistanceInM
        {
           get 
            {
                switch (AllOptions.Instance.DistanceOptions.DistanceUnitsToUse)
                {
                    case DistanceOptions.DistanceUnits.Kilometres:
                    return this.AutoLapDistanceInUnits*1000;
                    case DistanceOptions.DistanceUnits.Knots:
                        return this.AutoLapDistanceInUnits*1852;
                    case DistanceOptions.DistanceUnits.Miles:
                        return this.AutoLapDistanceInUnits*1609.344;
                    default:
                        return this.AutoLapDistanceInUnits*1000;
                }
            }
        }


        /// <summary>
        /// Zero counts as enabled because the test is &gt;= 0, so only a negative threshold
        /// disables auto-pause.
        /// </summary>
        public bool AutoPauseEnabled
        {
            get
            {
                return (this.AutoPauseSpeedUnitsPerHour >= 0.0);
            }
        }

        /// <summary>
        /// Unlike auto-pause, zero disables auto-lap because this test is strictly greater than
        /// zero.
        /// </summary>
        public bool AutoLapEnabled
        {
            get
            {
                return (this.autoLapDistanceInUnits > 0.0);
            }
        }
        /// <summary>
        /// The parameterless form yields the road-cycling defaults.
        /// </summary>
        public SportSpecificOptions() : this(SportType.RoadCycling )
        {
        }
        public SportSpecificOptions(SportType sportType)
        {
            this.SportType = sportType;
            // These base values stay for any sport the switch below leaves untouched, such as
            // Running and Walking: pace shown, threshold 1, lap distance 1 and a chart range of 1
            // to 20.
            this.ShowPaceInsteadOfSpeed = true;

            this.AutoPauseSpeedUnitsPerHour = 1.0;
           
            this.LapOnUserPause = false;
            this.AutoLapDistanceInUnits = 1.0 ; //kilometer

            this.MinSpeedForCharting = 1;
            this.MaxSpeedForCharting = 20;
            // Each case overrides only some base values; for example RoadCycling sets lap 5,
            // auto-pause 5, speed display and a 5 to 50 chart range, while MountainBiking and
            // Cross keep the lap distance of 1.
            switch (sportType)
            {
                case SportType.Sailing:
                    this.MinSpeedForCharting = 1;
                    this.MaxSpeedForCharting = 50;
                    break;
                case SportType.Skiing:
                    this.MinSpeedForCharting = 1;
                    this.MaxSpeedForCharting = 50;
                    break;
                case SportType.RoadCycling:
                     this.AutoLapDistanceInUnits = 5; //kilometers
                    this.AutoPauseSpeedUnitsPerHour = 5; //kph
                    this.ShowPaceInsteadOfSpeed = false;
                    this.MinSpeedForCharting = 5;
                    this.MaxSpeedForCharting = 50;
                    break;
                case SportType.MountainBiking:
                    this.AutoPauseSpeedUnitsPerHour = 5; //kph
                    this.ShowPaceInsteadOfSpeed = false;
                    this.MinSpeedForCharting = 5;
                    this.MaxSpeedForCharting = 50;
                    break;
                case SportType.Cross:
                    this.AutoPauseSpeedUnitsPerHour = 5; //kph
                    this.ShowPaceInsteadOfSpeed = false;
                    this.MinSpeedForCharting = 1;
                    this.MaxSpeedForCharting = 200;
                    break;
                case SportType.Running:
                case SportType.Walking:
                      break;
                default:
                    break;
            }

        }

        /// <summary>
        /// Gives the same result as the constructor, as a named factory.
        /// </summary>
        public static SportSpecificOptions Default(SportType sportType)
        {
            return new SportSpecificOptions(sportType);
        }

        /// <summary>
        /// Only the chart range is checked: when min is not below max, for example 50 and 50, both
        /// are reset to 1 and 20; other fields are left as they are.
        /// </summary>
        internal void SelfTest()
        {
            if (this.minSpeedForCharting >= this.maxSpeedForCharting)
            {
                minSpeedForCharting = 1.0;
                maxSpeedForCharting = 20.0;
            }
        }

        public Image GetImage()
        {
            return SportTypeHelper.GetImage(this.sportType );
        }
        }
    }
