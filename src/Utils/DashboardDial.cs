/*
 * Draws a speedometer-style gauge: an arc of tick marks for a value range, value labels on the
 * major ticks, a thick needle for the current value and a thin, half-length needle for the
 * average. DrawDashboardArc is the public entry point; it sizes the dial from the given box, then
 * at each tick level asks one of the Choose*TickMarks methods for values, turns each value into an
 * angle with CalculateAngle and into screen points with CalcPointPosition. Tick spacing grows with
 * the width of the range at each of the three levels.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace GpsCycleComputer.Utils
{
    internal static class DashboardDial
    {
        
 

        // Calculates the coordinates of the point at the given angle from North
        // (increasing clockwise) and the given radius from the pivot point.
        private static Point CalcPointPosition(Point pivotPoint, double angleFromNorth, int radius)
        {
            // Screen Y grows downward, so the cosine term is subtracted: angle 0 points straight
            // up and positive angles turn clockwise.
            Point pointOut = new Point();

            pointOut.X = pivotPoint.X + (int)(radius * Math.Sin(angleFromNorth));
            pointOut.Y = pivotPoint.Y - (int)(radius * Math.Cos(angleFromNorth));
            return pointOut;
        }

        /// <summary>
        /// Chooses tick marks that have very small steps, defined by
        /// the scale of the range.
        /// Note that not all values in the range are returned.
        /// If the integer components of the range are whole multiples 
        /// of the tick interval defined, then the range min and max values 
        /// are not returned.
        /// </summary>
        /// <returns>a list of the values were ticks are to be displayed</returns>
        private static List<double> ChooseVeryMinorTickMarks(double min,double max)
        {
            // The period steps up with the range width; for a 0..8 range very minor ticks fall
            // every 0.1.
            double range = max - min;
            double period;
            if (range < 10) // 0 - 10 
                period = 0.1;
            else if (range < 30) // 10 - 30
                period = 0.5;
            else if (range < 100) // 30 - 100
                period = 1;
            else if (range < 250) // 100 - 250
                period = 10;
            else  // 250+
                period = 50;
            return CreateTickMarkCommon(min, max, period);
        }


        static List<double> ChooseMinorTickMarks(double min, double max)
        {

            double range = max - min;
            double period;
            if (range < 10) // 0 - 10 
                period = 0.5;
            else if (range < 30) // 10 - 30
                period = 1;
            else if (range < 100) // 30 - 100
                period = 5;
            else if (range < 250) // 100 - 250
                period = 20;
            else  // 250+
                period = 100;

            return CreateTickMarkCommon(min, max, period);
        }

        /// <summary>
        /// Major tick marks are normally long, and have value labels near them
        /// </summary>
        static List<double> ChooseMajorTickMarks(double min, double max)
        {
            double range = max - min;
            double period;
            if (range < 10) // 0 - 10 
                period = 1;
            else if (range < 30) // 10 - 30
                period = 5;
            else if (range < 100) // 30 - 100
                period = 10;
            else if (range < 250) // 100 - 250
                period = 50;
            else  // 250+
                period = 100;

            return CreateTickMarkCommon(min, max, period);
        }

        /// <summary>
        /// Starts at the first multiple of tickPeriod above min (the 0.001 nudge skips min itself
        /// when it is a multiple) and adds values while they are below max. Example: min 0, max 40,
        /// period 10 gives 10, 20, 30. The do-while always returns at least one value, which can
        /// reach or pass max when the range is narrower than one period; CalculateAngle then clamps
        /// it to the arc end.
        /// </summary>
        private static List<double> CreateTickMarkCommon(double min, double max, double tickPeriod)
        {
            List<double> result = new List<double>();
            double t = Math.Ceiling((min + 0.001 /* to avoid rounding errors */) / tickPeriod) * tickPeriod;
            do
            {
                result.Add(t);
                t += tickPeriod;
            }
            while (t < max);
            return result;
        }


        private static void DrawLine(Graphics g, Pen p, Point p1, Point p2)
        {
            g.DrawLine(p, p1.X, p1.Y, p2.X, p2.Y);
        }

    /// <summary>
    /// Clamps val into rangeMin..rangeMin+range, then maps it linearly onto the arc. Example: range
    /// 0..40, start -1.178, sweep 2.749 and value 20 give -1.178 + 2.749*20/40 ≈ 0.196 radians.
    /// </summary>
    private static double CalculateAngle(double startAngle, double arcAngleToDraw, double rangeMin, double range, double val)
    {
        
        double currValToDraw = val - rangeMin;
        if (currValToDraw < 0)
            currValToDraw =0;
        if (currValToDraw > range)
            currValToDraw = range;

        double angle = startAngle + (arcAngleToDraw * currValToDraw) / range;
        return angle;
    }


#region Public draw functions 

    /// <summary>
    /// Turns a major tick value into its label text, so callers choose the units and precision.
    /// </summary>
    public delegate string StringFormatter(double value);

    /// <summary>
    /// Draws a 'style' dial with various ticks and values. 
    /// </summary>

        public static void DrawDashboardArc(
        	Graphics g, 
        	Color foColor, 
        	Color featureColor, 
        	int left, int top, int width, int height, 
        	double rangeMin, double rangeMax, 
        	double currentValue, double averageValue, StringFormatter stringFormatter)
        {
            // constants:
            // Width of the ticks (small and large)
            int smallTickWidth = 5;
            int largeTickWidth = 20;
            // Line widths of the very minor and minor ticks
            int smallTickLineWidth = 1;
            int largeTickLineWidth = 1;
            // Line width of the major ticks
            int majorTickLineWidth = 2;
            // Width of background line for current value
            int curValueBackgroundWidth = 10;
            // Width of tick for average value
            int aveValueWidth = 2;

            // The arc range will be these fractions of full range
            // We need these magic numbers since there will probably
            // be a rounding error anyway.
            double arcStart = -1.1780972450961724;
            double arcAngleToDraw = 2.748893571891069;

            // The radius is limited by the height and by half the width, then 5% is held back as a
            // gap. For a 200x120 box the radius is 100, the gap 5, the drawn radius 95 and the
            // pivot at (left + 100, top + 100).
            int radius = Math.Min(height, width / 2);
            int toPivotGap = (radius) / 20;
            radius = radius - toPivotGap;

            double curRange = rangeMax - rangeMin;

            // pens
            Color smallTickColor = foColor;
            Color largeTickColor = foColor;
            Color mediumTickColor = foColor;
            Color minorTickColor = foColor;
            Color valueLabelColor = foColor;

            Color currValueColor = featureColor;
            Color aveValueColor = featureColor;

            Point pivotPoint = new Point(left + width / 2, top + radius + toPivotGap);
            // Two thick lines from a point 5 pixels below the pivot out to the arc's two ends mark
            // the start and end of the scale.
            using (Pen smallArrow1 = new Pen(mediumTickColor, 5))
            {
                int radiusOfArrow1 = (radius + toPivotGap/2);
                Point centreOfArrow1 = new Point(pivotPoint.X, pivotPoint.Y+5);
                Point topOfArrow1 = CalcPointPosition(centreOfArrow1, arcStart, radiusOfArrow1);
                Point bottomOfArrow1 = CalcPointPosition(centreOfArrow1, arcStart+arcAngleToDraw, radiusOfArrow1);
                DrawLine(g, smallArrow1, centreOfArrow1, topOfArrow1);
                DrawLine(g, smallArrow1, centreOfArrow1, bottomOfArrow1);

            }

            {
                // Three passes draw ticks inward from the outer radius: 5 pixels long for very
                // minor, 10 for minor and 20 for major, so coarser ticks overdraw finer ones at
                // shared values.
                List<double> colInfo = ChooseVeryMinorTickMarks(rangeMin, rangeMax);
                using (Pen smallTick = new Pen(smallTickColor, smallTickLineWidth))
                {
                foreach (double val in colInfo)
                {
                    double currAngle = CalculateAngle(arcStart, arcAngleToDraw, rangeMin, curRange, val);
                    Point smallTick1 = CalcPointPosition(pivotPoint, currAngle, radius - smallTickWidth);
                    Point smallTick2 = CalcPointPosition(pivotPoint, currAngle, radius);
                    DrawLine(g, smallTick, smallTick1, smallTick2);
                }
                }
            }

            {
                List<double> colInfo = ChooseMinorTickMarks(rangeMin, rangeMax);

                using (Pen minorTick = new Pen(largeTickColor, largeTickLineWidth))
                {

                    foreach (double val in colInfo)
                    {
                        double currAngle = CalculateAngle(arcStart, arcAngleToDraw, rangeMin, curRange, val);
                        Point a = CalcPointPosition(pivotPoint, currAngle, radius - 10);
                        Point c = CalcPointPosition(pivotPoint, currAngle, radius);

                        DrawLine(g, minorTick, a, c);

                    }
                }
            }

            // Draw major ticks with their value labels
            {
            	List<double> colInfo = ChooseMajorTickMarks(rangeMin, rangeMax);
                
                using (Pen largeTick = new Pen(minorTickColor, majorTickLineWidth))
                {
                    using (Font valueFont = new Font("Arial", 10F, FontStyle.Regular))
                    {
                    using (Brush valueBrush = new SolidBrush(valueLabelColor))
                    {
                    
                    foreach (double val in colInfo)
                    {

                    	double currAngle = CalculateAngle(arcStart, arcAngleToDraw, rangeMin, curRange, val);


                        Point a = CalcPointPosition(pivotPoint, currAngle, radius - largeTickWidth);
                        Point c = CalcPointPosition(pivotPoint, currAngle, radius);
                        DrawLine(g, largeTick, a, c);

                        // The label is centred horizontally on the inner end of the major tick,
                        // with its top at that point.
                        string text = stringFormatter(val);

						
						
                        SizeF sizeOfText = g.MeasureString(text, valueFont);
                        g.DrawString(text,valueFont,valueBrush,a.X-sizeOfText.Width /2,a.Y);

                    }
                    }
                }
                
            }
            }


            // The current-value needle is a 10-pixel-wide line from the pivot to just inside the
            // major ticks, with a 20-pixel filled disc on the pivot and a 10-pixel disc rounding
            // off the tip.
            using (Pen curBackgroundValue = new Pen(currValueColor, curValueBackgroundWidth))
            {
                int a = curValueBackgroundWidth / 2;
                double currAngle = CalculateAngle(arcStart, arcAngleToDraw, rangeMin, curRange, currentValue);
                Point p1 = CalcPointPosition(pivotPoint, currAngle, radius - largeTickWidth - a);
                DrawLine(g, curBackgroundValue, pivotPoint, p1);
                using (Brush b = new SolidBrush(currValueColor))
                {
                    Rectangle r1 = new Rectangle(pivotPoint.X - curValueBackgroundWidth, pivotPoint.Y - curValueBackgroundWidth, curValueBackgroundWidth * 2, curValueBackgroundWidth * 2);
                    g.FillEllipse(b, r1);
                    Rectangle r2 = new Rectangle(p1.X - a, p1.Y - a, curValueBackgroundWidth, curValueBackgroundWidth);
                    g.FillEllipse(b, r2);
                }
            }
            // Drawn last, over the current-value needle, as a 2-pixel line reaching half the
            // radius.
            using (Pen aveValuePen = new Pen(aveValueColor, aveValueWidth))
            {
                double currAngle = CalculateAngle(arcStart, arcAngleToDraw, rangeMin, curRange, averageValue);
                Point p1 = CalcPointPosition(pivotPoint, currAngle, radius / 2);
                DrawLine(g, aveValuePen, pivotPoint, p1);
            }
       
	    }

        #endregion
    }
}
