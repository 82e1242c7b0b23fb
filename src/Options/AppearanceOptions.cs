/*
 * Stores display settings as color names plus a few flags and a language string, and turns each
 * name into a System.Drawing color through ColorList.SafeGetColor, passing a fixed color for each.
 * The constructor sets every name to empty and then runs SelfTest, which replaces any back/fore
 * pair whose names are equal and fills empty feature names. A fresh instance therefore ends up
 * White on Black with Orange features, and DarkRed with White for the weak-GPS colors.
 * MasterApplicationMode is not set by the constructor and keeps its default of false.
 */
using System;
using GpsCycleComputer.Utils;

namespace GpsCycleComputer.Options
{
    [Serializable]
	public class AppearanceOptions
	{
		string backColorName;
		string foreColorName;
        string featureColorName;

		string weakBackColorName;
		string weakForeColorName;
        string weakFeatureColorName;

		bool masterApplicationMode;
		bool showBacklightOffButton;

        bool interceptSystemKeys;

        string language;

        /// <summary>
        /// Writes the same field as the InterceptSystemKeys setter.
        /// </summary>
        public void SetInterceptSystemKeys(bool value)
        {
            interceptSystemKeys = value;
        }

        public string BackColorName { get { return backColorName; } set { backColorName = value; } }
        public string ForeColorName { get { return foreColorName; } set { foreColorName = value; } }
        public string FeatureColorName { get { return featureColorName; } set { featureColorName = value; } }

        public string GPSWeakBackColorName { get { return weakBackColorName;  } set { weakBackColorName = value;  } }
        public string GPSWeakForeColorName { get { return weakForeColorName; } set { weakForeColorName = value; } }
        public string GPSWeakFeatureColorName { get { return weakFeatureColorName; } set { weakFeatureColorName = value; } }

        public bool MasterApplicationMode { get { return masterApplicationMode; } set { masterApplicationMode = value; } }
        public bool ShowBacklightOffButton { get { return showBacklightOffButton; } set { showBacklightOffButton = value; } }
        public bool InterceptSystemKeys { get { return interceptSystemKeys; } set { interceptSystemKeys = value; } }
        public string Language { get { return language; } set { language = value; } }

        public AppearanceOptions() 
		{ 
            BackColorName = string.Empty;
			ForeColorName = string.Empty;
            FeatureColorName = string.Empty;
			
            GPSWeakBackColorName = string.Empty;
			GPSWeakForeColorName = string.Empty;
            GPSWeakFeatureColorName = string.Empty;

			ShowBacklightOffButton = false;
			this.Language = string.Empty;
			InterceptSystemKeys = false;

            SelfTest();
        }

        /// <summary>
        /// The colors passed as second argument here match the names SelfTest assigns, so the
        /// normal and weak-GPS pairs agree with their defaults.
        /// </summary>
        public System.Drawing.Color BackColor { get { return ColorList.SafeGetColor (BackColorName, System.Drawing.Color.White); } }
        public System.Drawing.Color ForeColor { get { return ColorList.SafeGetColor (ForeColorName, System.Drawing.Color.Black); } }
        public System.Drawing.Color FeatureColor { get { return ColorList.SafeGetColor(FeatureColorName, System.Drawing.Color.Orange); } }
		
        public System.Drawing.Color GPSWeakBackColor { get { return ColorList.SafeGetColor (GPSWeakBackColorName, System.Drawing.Color.DarkRed); } }
		public System.Drawing.Color GPSWeakForeColor { get { return ColorList.SafeGetColor(GPSWeakForeColorName, System.Drawing.Color.White); } }
        public System.Drawing.Color GPSWeakFeatureColor { get { return ColorList.SafeGetColor(GPSWeakFeatureColorName, System.Drawing.Color.Orange); } }
		
        /// <summary>
        /// Same as calling the constructor, so the result has already been through SelfTest.
        /// </summary>
        internal static AppearanceOptions Default()
        {
            return new AppearanceOptions();
        }

        /// <summary>
        /// Pairs are compared by name, so two empty or two null names count as equal and get
        /// replaced; e.g. back "Red" with fore "Red" becomes "White" on "Black", while back "Red"
        /// with fore "Blue" is left alone.
        /// </summary>
        internal void SelfTest()
        {
            if (BackColorName == ForeColorName)
            {
                BackColorName = "White";
                ForeColorName = "Black";
            }

            if (GPSWeakBackColorName == GPSWeakForeColorName)
            {
                GPSWeakBackColorName = "DarkRed";
                GPSWeakForeColorName = "White";
            }

            // IsNullOrEmpty covers both a null name and the empty string the constructor sets.
            if (string.IsNullOrEmpty(FeatureColorName))
            {
                FeatureColorName = "Orange";
            }

            if (string.IsNullOrEmpty(GPSWeakFeatureColorName))
            {
                GPSWeakFeatureColorName = "Orange";
            }
        }
    }
}
