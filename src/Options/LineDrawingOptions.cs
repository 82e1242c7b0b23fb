/*
 * Describes how one track is plotted: as a line or as dots, with a color name and a width. The
 * color name is resolved through ColorList.SafeGetColor, with Blue passed as the fallback.
 */
using System;
using GpsCycleComputer.Utils;

namespace GpsCycleComputer.Options
{
    [Serializable]
    public class LineDrawingOptions
    {
        public enum PlotStyle { Line, Dots }
        PlotStyle style;
        string colorName;
        int width;
        
        public System.Drawing.Color Color { get { return ColorList.SafeGetColor(ColorName, System.Drawing.Color.Blue); } }
        public PlotStyle Style { get { return style; } set { style = value; } }
        public string ColorName { get { return colorName; } set { colorName = value; } }
        public int Width { get { return width; } set { width = value; } }
        
		/// <summary>
		/// The SkyBlue line set here is overwritten by Default, because object initializers run
		/// after the constructor.
		/// </summary>
		public LineDrawingOptions() 
		{
			Style = PlotStyle.Line;
            ColorName = "SkyBlue";
			Width = 5;
		}

        /// <summary>
        /// Track 0 gets a solid blue line; every other number, negative ones included, gets violet
        /// dots; the width is 5 in both cases.
        /// </summary>
        public static LineDrawingOptions Default (int trackNumber)
        {
            switch (trackNumber)
            {
                case 0:
                    return new LineDrawingOptions
                    {
                        ColorName = "Blue",
                        Style = PlotStyle.Line,
                        Width = 5
                    };
                default:
                    return new LineDrawingOptions()
                    {
                        ColorName = "Violet",
                        Style = PlotStyle.Dots,
                        Width = 5
                    };
            }
        }

        public void SelfTest()
        {
        }  
    }
}
