/*
 * Draws a chart of elevation and speed from a chart data store onto a Graphics surface, either as
 * two stacked panels or overlaid in one panel. DrawGraph does the work: it lays out the panel
 * rectangles, picks which samples and value ranges to show, draws min/max labels and a large faded
 * copy of the latest value behind each panel, then maps samples to pixel points with
 * GetCoordinates and joins them with DrawPoints. The overlay, scrolling and history-window
 * settings are plain fields read on every DrawGraph call, so changing them, for example through
 * ChartClicked, takes effect at the next redraw.
 */
#region Using Directives

using System;
using System.Drawing;
using System.Collections.Generic;

#endregion

namespace GpsUtils
{
    public class ChartUtil
    {

        /// <summary>
        /// Plain holder pairing one elevation with one speed value; DrawGraph reads ChartDataItem
        /// samples from the store instead.
        /// </summary>
        public struct PlotValue
        {
            double elevation;
            double speedInUnits;
            public double Elevation { get { return elevation; } set { elevation = value; } }
            public double SpeedInUnits { get { return speedInUnits; } set { speedInUnits = value; } }
        }
        /// <summary>
        /// Origin for the panel layout; DrawGraph offsets panels from this point, not from the X
        /// and Y of the rectangle it is given, so only that rectangle's size matters.
        /// </summary>
        private Point myStart = new Point(0, 0);
        /// <summary>
        /// Number of newest samples kept in view when scrolling is on; it also caps how many points
        /// are plotted in that mode.
        /// </summary>
        private int historyVisible = 200;
        private bool overlayGraphs = false;
        private bool scrolling = false;
        private bool showBackgroundValues;
        /// <summary>
        /// Gap in pixels around the panels and between the two stacked panels.
        /// </summary>
        const int myNormalBorder = 10;

        public ChartUtil()
        {
            this.ShowBackgroundValues = true;
        }

        public bool ShowBackgroundValues
        {
            get{ return showBackgroundValues;}
            set { showBackgroundValues = value; }
        }

        public bool Overlay
        {
            get { return overlayGraphs; }
            set { overlayGraphs = value; }
        }
        public bool Scrolling
        {
            get { return scrolling; }
            set { scrolling = value; }
        }

        public int HistoryVisible
        {
            get { return historyVisible; }
            set { historyVisible = value; }
        }
        /// <summary>
        /// The coordinates are ignored: any click flips between stacked and overlaid panels for the
        /// next redraw.
        /// </summary>
        public void ChartClicked(int x, int y)
        {
            overlayGraphs = !overlayGraphs;
        }

        /// <summary>
        /// Writes text1 rotated a quarter turn in a large font along the left or right edge of the
        /// given box, and text2 in a small upright font at the bottom corner on the same side.
        /// </summary>
        private  void DrawBigText(System.Drawing.Graphics gfx, System.Drawing.Color color, string text1, string text2,
            int minX, int minY, int maxX, int maxY, bool left)
        {
            using (Brush fontB = new SolidBrush(color))
            {
                Microsoft.WindowsCE.Forms.LogFont lFont =
                    new Microsoft.WindowsCE.Forms.LogFont();
                // A negative LOGFONT height asks for a character height of 55 logical units,
                // excluding internal leading.
                lFont.Height = -55;
                // Escapement is in tenths of a degree, so this gives 2700 for the left edge and
                // 900 for the right; Orientation is set to match so each glyph turns with the
                // baseline.
                lFont.Escapement = (left ? 270 : 90) * 10;
                lFont.Orientation = lFont.Escapement;
                lFont.FaceName = FontFamily.GenericSansSerif.Name;
                lFont.CharSet = Microsoft.WindowsCE.Forms.LogFontCharSet.Default;
                lFont.OutPrecision = Microsoft.WindowsCE.Forms.LogFontPrecision.Default;
                lFont.ClipPrecision = Microsoft.WindowsCE.Forms.LogFontClipPrecision.Default;
                lFont.Quality = Microsoft.WindowsCE.Forms.LogFontQuality.ClearType;
                lFont.PitchAndFamily = Microsoft.WindowsCE.Forms.LogFontPitchAndFamily.Default;
                using (Font textFont = Font.FromLogFont(lFont))

                {
                    SizeF textSize = gfx.MeasureString(text1, textFont);
                    // Because the text is rotated, its measured height becomes a horizontal offset
                    // and its width a vertical one when choosing the start point.
                    gfx.DrawString(text1, textFont, fontB,
                        left ? minX + textSize.Height : maxX - textSize.Height,
                        left ? minY : minY + textSize.Width,
                        new StringFormat(StringFormatFlags.NoWrap | StringFormatFlags.NoClip));
                }
                using (Font p = new Font(FontFamily.GenericSansSerif, 10, FontStyle.Regular))
                {
                    SizeF s = gfx.MeasureString(text2, p);
                    gfx.DrawString(text2, p, fontB, left ? minX : maxX - s.Width, maxY - s.Height);
                }

            }
        }


        /// <summary>
        /// Draws value as large as fits in area: each pass measures the text, scales the font size
        /// by the tighter of the width and height ratios, and repeats until that ratio is within 5%
        /// of 1. For example, 20x12 text in a 105x135 box gives min(5.25, 11.25) = 5.25, so an 8 pt
        /// font becomes 42 pt before the next measurement. Fonts created here are disposed after
        /// drawing; the font passed in is not.
        /// </summary>
        private void DrawBackgroundValues(string value, Font f, SolidBrush b, Rectangle area, StringFormat s, Graphics gfx)
        {

            if (!this.ShowBackgroundValues)
            {
                return;
            }
            float ratio;
            Font font2 = f;
            List<Font> toDispose = new List<Font>();
            do
            {
                SizeF textSize = gfx.MeasureString(value, font2);
                ratio = Math.Min(area.Width / textSize.Width, area.Height / textSize.Height);
                font2 = new Font(font2.Name, font2.Size*ratio, font2.Style);
                toDispose.Add(font2);
            }
            while (Math.Abs(ratio - 1.0) > 0.05);
            gfx.DrawString(value, font2, b, area, s);
            toDispose.ForEach(x => x.Dispose() );
        }

        /// <summary>
        /// Draws text with its left edge one pixel right of x, either ending at y when above is
        /// true or starting at y otherwise.
        /// </summary>
        private void DrawLabelText( System.Drawing.Graphics gfx, Brush b, Font f, string text, int x, int y, bool above)
        {
            SizeF textSize = gfx.MeasureString(text, f);
            gfx.DrawString(text, f, b, x + 1, above ? y - textSize.Height : y);
        }

        /// <summary>
        /// Renders the whole chart for the current contents of chartDataStore; with no samples it
        /// only prints the localized waiting text in the appearance foreground colour and returns.
        /// </summary>
        public void DrawGraph(System.Drawing.Graphics gfx,
            System.Drawing.Color foreColor, Color backColor, System.Drawing.Rectangle rect,
            GpsCycleComputer.Plot.ChartDataStore chartDataStore)
        {
            int valuesCount = chartDataStore.Count;                             // values to plot
            if (valuesCount <= 0)
            {
                using (Font waitingFont = new Font("Arial", 8F, FontStyle.Regular))
                {
                    using (SolidBrush colorB = new SolidBrush(GpsCycleComputer.Options.AllOptions.Instance.AppearanceOptions.ForeColor))
                    {
                        string waitingText = GpsCycleComputer.Language.LocalText.Get("WaitingDotDotDot");
                        gfx.DrawString(waitingText,
                            waitingFont, colorB,
                            3F, 5F);
                    }
                }
                return;
            }
            using (Pen greenPen = new Pen(Color.Green))
            {
                greenPen.Width = 2;
                using (Pen redPen = new Pen(Color.Red))
                {
                    redPen.Width = 2;
                    using (Pen forePen = new Pen(foreColor))
                    {

                        Rectangle upperGraphRect;
                        Rectangle lowerGraphRect;

                        // Overlay: both series share one panel inset by the border on every side.
                        if (overlayGraphs)
                        {
                            lowerGraphRect = new Rectangle(myStart.X + myNormalBorder,
                                myStart.Y + myNormalBorder,
                                rect.Width - myNormalBorder - myNormalBorder,
                                rect.Height - myNormalBorder - myNormalBorder);
                            upperGraphRect = lowerGraphRect;
                        }
                        else
                        {
                            // Stacked: three borders (top, middle, bottom) come out of the height
                            // and the rest is split in two. For a 240x300 rect each panel is
                            // 220x135, the upper one at y 10 and the lower at y 155.
                            upperGraphRect = new Rectangle(myStart.X + myNormalBorder,
                                myStart.Y + myNormalBorder,
                                rect.Width - myNormalBorder - myNormalBorder,
                                (rect.Height - myNormalBorder * 3 )/ 2);
                            lowerGraphRect = new Rectangle(myStart.X + myNormalBorder, 
                                upperGraphRect.Bottom + myNormalBorder, 
                                upperGraphRect.Width,
                                upperGraphRect.Height);
                        }

                        int firstIndex = 0;
                        // At most one sample per pixel column of the panel width.
                        int numberToPlot = Math.Min(valuesCount, upperGraphRect.Width);
                        // When scrolling, only the newest historyVisible samples are considered.
                        if (scrolling)
                        {
                            // Example: 1000 samples with historyVisible 200 gives firstIndex 800
                            // and at most 200 points.
                            firstIndex = Math.Max(firstIndex,
                                valuesCount - historyVisible);
                            numberToPlot = Math.Min(numberToPlot,
                                historyVisible);
                        }
                        gfx.DrawRectangle(forePen, upperGraphRect);
                        if (!overlayGraphs)
                        {
                            gfx.DrawRectangle(forePen, lowerGraphRect);
                        }
                        // get chart ranges

                        int lastIndex = chartDataStore.Count - 1;
                        // Ranges start from the newest sample, with a missing value counted as 0,
                        // so the latest value always lies inside the label range.
                        Single currentElevation = chartDataStore[lastIndex].Z ?? 0;
                        Single iminElevation = currentElevation;
                        Single imaxElevation = iminElevation;
                        Single currentSpeed = chartDataStore[lastIndex].V ?? 0;
                        Single iminSpeed = currentSpeed;
                        Single imaxSpeed = iminSpeed;
                        // When scrolling leaves older samples out of view, min and max come from a
                        // scan of the visible window that skips null values; otherwise the store's
                        // overall MinItem and MaxItem are used directly.
                        if (scrolling && numberToPlot < valuesCount)
                        {
                            // find min and max for displayed data;
                            GpsCycleComputer.Plot.ChartDataItem vItem = chartDataStore[firstIndex];
                            for (int i = firstIndex; i < valuesCount; i++)
                            {
                                vItem = chartDataStore[i];
                                if (vItem.Z != null)
                                {
                                    if (vItem.Z< iminElevation) iminElevation = vItem.Z??0;
                                    else if (vItem.Z > imaxElevation)
                                    {
                                        imaxElevation = vItem.Z??0;
                                    }
                                }
                                if (vItem.V != null)
                                {
                                    if (vItem.V < iminSpeed) iminSpeed = vItem.V??0;
                                    else if (vItem.V > imaxSpeed)
                                    {
                                        imaxSpeed = vItem.V??0;
                                    }
                                }

                            }
                        }
                        else
                        {
                            iminElevation = chartDataStore.MinItem.Z??0;
                            imaxElevation = chartDataStore.MaxItem.Z??0;
                            iminSpeed = chartDataStore.MinItem.V??0;
                            imaxSpeed = chartDataStore.MaxItem.V??0;
                        }
                        // draw Labels
                        using (SolidBrush textBrush = new SolidBrush(foreColor))
                        {
                            using (Font labelFont = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Regular))
                            {
                                using (StringFormat f2 = new StringFormat())
                                {
                                    // Minimum goes at the bottom-left and maximum at the top-left
                                    // of each panel; in overlay mode the speed labels are
                                    // right-aligned so they don't land on the elevation ones.
                                    f2.Alignment = StringAlignment.Near;
                                    f2.LineAlignment = StringAlignment.Far;
                                    gfx.DrawString(iminElevation.ToString("0"), labelFont, textBrush, upperGraphRect, f2);
                                    f2.LineAlignment = StringAlignment.Near;
                                    gfx.DrawString(imaxElevation.ToString("0"), labelFont, textBrush, upperGraphRect, f2);
                                    //
                                    if (overlayGraphs)
                                    {
                                        f2.Alignment = StringAlignment.Far;
                                    }
                                    f2.LineAlignment = StringAlignment.Far;
                                    gfx.DrawString(iminSpeed.ToString("0"), labelFont, textBrush, lowerGraphRect, f2);
                                    f2.LineAlignment = StringAlignment.Near;
                                    gfx.DrawString(imaxSpeed.ToString("0"), labelFont, textBrush, lowerGraphRect, f2);
                                
                                    //
                                    Color elevColor = greenPen.Color;

                                    // Mixes 25% of the pen colour with 75% of the background to
                                    // fade the big background digits; green (0,128,0) on white
                                    // gives (191,223,191).
                                    Color lightGreenColor = Color.FromArgb(
                                        (int)(elevColor.R * 0.25 + backColor.R * 0.75),
                                        (int)(elevColor.G * 0.25 + backColor.G * 0.75),
                                        (int)(elevColor.B * 0.25 + backColor.B * 0.75)
                                    );

                                    Color speedColor = redPen.Color;

                                    Color lightRedColor = Color.FromArgb(
                                        (int)(speedColor.R * 0.25 + backColor.R * 0.75),
                                        (int)(speedColor.G * 0.25 + backColor.G * 0.75),
                                        (int)(speedColor.B * 0.25 + backColor.B * 0.75)
                                    );

                                    Rectangle upperGraphValueRect = upperGraphRect;
                                    Rectangle lowerGraphValueRect = lowerGraphRect;
                                    if (overlayGraphs)
                                    {
                                        // In overlay mode the panel is split into left and right
                                        // halves for the two background values; a 220-pixel panel
                                        // gives two 105-pixel halves with a 10-pixel gap.
                                        upperGraphValueRect.Width = (upperGraphRect.Width - myNormalBorder) / 2;
                                        lowerGraphValueRect.X = upperGraphValueRect.Right + myNormalBorder;
                                        lowerGraphValueRect.Width = upperGraphValueRect.Width;
                                    }

                                    if (overlayGraphs)
                                    {
                                        f2.Alignment = StringAlignment.Near;
                                    }
                                    else
                                    {
                                        f2.Alignment = StringAlignment.Center;
                                    }
                                    f2.LineAlignment = StringAlignment.Center;
                                    // The label brush is reused and recoloured here, so the
                                    // background values have to be drawn after all labels.
                                    textBrush.Color = lightGreenColor;
                                    this.DrawBackgroundValues(currentElevation.ToString("0"), labelFont, textBrush, upperGraphValueRect, f2, gfx);
                                    //
                                    if (overlayGraphs)
                                    {
                                        f2.Alignment = StringAlignment.Far;
                                    }
                                    textBrush.Color = lightRedColor;
                                    this.DrawBackgroundValues(currentSpeed.ToString("0"), labelFont, textBrush, lowerGraphValueRect, f2, gfx);
                                    //
                                }
                            }
                        }
                        //
                        Point[] elevationPoints = new Point[numberToPlot];
                        Point[] speedPoints = new Point[numberToPlot];
                        // Steps through source indices so the plotted points span from firstIndex
                        // to the newest sample. With 1000 samples and 220 points the step is about
                        // 4.545, and the last point, i = 219, reads index round(995.45) = 995; the
                        // step is at least 1, so consecutive points never read the same index.
                        float incrementInIndex =
                            Math.Max(1.0f, (float)(valuesCount - firstIndex) / numberToPlot);
                        for (int i = 0; i < numberToPlot; i++)
                        {
                            int currentIndex = (int)Math.Round(firstIndex + i * incrementInIndex);
                            GpsCycleComputer.Plot.ChartDataItem d = chartDataStore[currentIndex];
                            // A missing value or a flat range yields Point.Empty, which DrawPoints
                            // treats as a gap.
                            elevationPoints[i] =GetCoordinates( 
                                numberToPlot, 
                                iminElevation,
                                imaxElevation,
                                i, 
                                d.Z, 
                                upperGraphRect);
                            speedPoints[i] = GetCoordinates( numberToPlot,
                                iminSpeed, 
                                imaxSpeed, 
                                i, 
                                d.V, 
                                lowerGraphRect);
                        }
                        DrawPoints(numberToPlot, elevationPoints, gfx, greenPen );//elevation
                        DrawPoints(numberToPlot, speedPoints, gfx, redPen);//speed
                        gfx.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Joins consecutive non-empty points with lines. An empty point is skipped and the next
        /// real point connects back to the last real one, so gaps are bridged rather than left
        /// blank; if the first point is empty, the first real point simply starts the line.
        /// </summary>
        private static void DrawPoints(int numPoints, Point[] points, Graphics gfx, Pen pen)
        {
            if (numPoints <= 0) return;
            Point lastPoint = points[0];
            for (int i = 1; i < numPoints; i++)
            {
                Point currentPoint = points[i];
                if (!currentPoint.IsEmpty)
                {
                    if (!lastPoint.IsEmpty)
                    {
                        gfx.DrawLine(pen, currentPoint.X, currentPoint.Y, lastPoint.X, lastPoint.Y);
                    }
                    lastPoint = currentPoint;
                }
            }
        }

        /// <summary>
        /// Maps the sample index to an x spread evenly across the area and the value to a y
        /// measured up from the bottom edge. Example: area X 10, Width 220, 220 points, index 219
        /// gives x = 10 + 219*220/219 = 230; with Bottom 145, Height 135 and range 100..200, value
        /// 150 gives y = 145 - 1.35*50 = 77.5, truncated to 77.
        /// </summary>
        private static Point GetCoordinates(int numPoints, float vmin, float vmax, int index, float? value, Rectangle area)
        {
            // Point.Empty is (0,0); with the 10-pixel border a plotted x is at least 10, so a real
            // point is never mistaken for a gap.
            if (vmin == vmax || !value.HasValue) { return Point.Empty; }
            int x = area.X + index * area.Width / (numPoints - 1);
            float valueRange = vmax - vmin;
            int y = (int)(area.Bottom - area.Height / valueRange * (value.Value - vmin));
            return new Point(x, y);
        }

    }
}
