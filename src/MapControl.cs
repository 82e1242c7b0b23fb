/*
 * Draws a pannable, zoomable map with the current track and a course track, using an off-screen
 * bitmap. The constructor loads map files and colors from the options and listens for downloaded
 * tiles; each tile triggers a repaint on the UI thread. Shutdown detaches that listener and frees
 * the buffer and the map memory. A full paint renders the maps and both tracks into the back
 * buffer, then copies it to the screen. While the user drags, the map shift follows the pointer
 * and paint takes a quicker path that redraws from the existing buffer.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Microsoft.WindowsCE.Forms;

using GpsCycleComputer.Language;
using GpsCycleComputer.Options;
using GpsCycleComputer.Plot;
using GpsCycleComputer.Utils;

namespace GpsCycleComputer
{
    /// <summary>
    /// Shows the map with the current and the course track.
    /// </summary>
    public class MapControl : UserControl
    {
        #region storage

		/// <summary>
		/// Off-screen bitmap reused across paints and rebuilt only when the control size changes;
		/// its Graphics object is kept and replaced with it.
		/// </summary>
		private System.Drawing.Bitmap BackBuffer = null;
		private System.Drawing.Graphics BackBufferGraphics = null;

		/// <summary>
		/// True only while the pointer moves with a button held; it selects the quick drawing path
		/// in paint.
		/// </summary>
		private bool MouseMoving = false;
		/// <summary>
		/// Pointer position at button down, the origin for drag offsets.
		/// </summary>
		private int MousePosX, MousePosY;

        /// <summary>
        /// Holds the loaded maps, the zoom and the screen shift, and does all the drawing for this
        /// control.
        /// </summary>
        GpsUtils.MapUtil mapUtil = new GpsUtils.MapUtil();


        /// <summary>
        /// Setting a store does not repaint; the new data appears at the next paint, and a null
        /// store is passed through to the map drawing as is.
        /// </summary>
        DataStore currentDataStore = null;
        public DataStore CurrentDataStore
        {
            get { return currentDataStore; }
            set { currentDataStore = value; }
        }

        DataStore courseDataStore = null;
        public DataStore CourseDataStore
        {
            get { return courseDataStore; }
            set { courseDataStore = value; }
        }
        #endregion

        #region Setup and shutdown

        /// <summary>
        /// Constructor
        /// </summary>
        public MapControl()
        {
            // Call the UserControl constructor
            InitializeComponent();

            mapUtil.LoadMaps(Options.AllOptions.Instance.FileLocations.MapsFilesDirectory);
            // Starts at zoom 1 with no shift, so the first paint shows the unshifted view.
            mapUtil.ZoomValue = 1;
            mapUtil.ScreenShiftX = 0;
            mapUtil.ScreenShiftY = 0;

            Color foreColor = Options.AllOptions.Instance.AppearanceOptions.ForeColor;
            Color backColor = Options.AllOptions.Instance.AppearanceOptions.BackColor;
            mapUtil.Back_Color = backColor;
            mapUtil.Fore_Color = foreColor;

            // Subscribing to the shared downloader keeps this control reachable from it until
            // Shutdown removes the handler.
            Utils.OSMTileDownloader.Instance.TileDownloaded += new EventHandler(MapControl_TileDownloaded);
        }

		/// <summary>
		/// Shutdown the dlgs and close for application exit
		/// </summary>
		public void Shutdown()
		{
            // Removing a new delegate for the same method and target detaches the handler added in
            // the constructor, because delegates compare by target and method.
            Utils.OSMTileDownloader.Instance.TileDownloaded -= new EventHandler(MapControl_TileDownloaded);

			if ( BackBufferGraphics != null )
			{
				BackBufferGraphics.Dispose();
				BackBufferGraphics = null;
			}

			if ( BackBuffer != null )
			{
				BackBuffer.Dispose();
				BackBuffer = null;
			}

            //release internal memory
            mapUtil.ClearMemory();
		}
        #endregion

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            //stop Microsoft trying to paint the background
            //keep here to show that it's deliberate
            //avoids flicker
        }

        void MapControl_TileDownloaded(object sender, EventArgs e)
        {
            // When raised on another thread, Invoke re-enters this handler on the UI thread and
            // blocks the caller until it returns.
            if (this.InvokeRequired)
            {
                //running in the wrong thread
                this.Invoke(new EventHandler(MapControl_TileDownloaded), new object[] { sender, e });
                return;
            }
            this.Invalidate();
        }
        #region paint and resize

        private void PrepareBackBuffer()
        {
            // The old bitmap and its Graphics are disposed before replacement, so a resize frees
            // the previous buffer.
            if (BackBuffer == null ||
                BackBuffer.Width != this.Width ||
                BackBuffer.Height != this.Height)
            {
                if (BackBuffer != null)
                {
                    BackBuffer.Dispose();
                    BackBuffer = null;
                }

                if (BackBufferGraphics != null)
                {
                    BackBufferGraphics.Dispose();
                    BackBufferGraphics = null;
                }

                // 32-bit RGB: Mono's GDI+ cannot draw into a 16-bit RGB565 bitmap.
                BackBuffer = new Bitmap(this.Width, this.Height, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
                BackBufferGraphics = Graphics.FromImage(BackBuffer);
            }
        }

        public void ZoomIn()
        {
            mapUtil.ZoomIn();
            this.Invalidate();
        }

        public void ZoomOut()
        {
            mapUtil.ZoomOut();
            this.Invalidate();
        }

        private void MapControl_Paint(object sender, PaintEventArgs e)
        {
            PrepareBackBuffer();

            #region draw into back buffer

            if (MouseMoving)
            {
                // During a drag, the map is drawn from the existing back buffer straight onto the
                // screen, and the final copy below is skipped.
                mapUtil.DrawMovingImage(e.Graphics, BackBuffer);
                return;
            }
            else
            {
                mapUtil.DrawMaps(BackBuffer, BackBufferGraphics, false, Options.AllOptions.Instance.PlotOptions.MapTileServer, null,
                    Options.AllOptions.Instance.DistanceOptions.UnitsConversionCoeff, " " + Options.AllOptions.Instance.DistanceOptions.UnitsText,
                    CurrentDataStore,
                    Options.AllOptions.Instance.PlotOptions.Current.Color,
                    Options.AllOptions.Instance.PlotOptions.Current.Width,
                    Options.AllOptions.Instance.PlotOptions.Current.Style == Options.LineDrawingOptions.PlotStyle.Dots,
                    CourseDataStore,
                    Options.AllOptions.Instance.PlotOptions.Course.Color,
                    Options.AllOptions.Instance.PlotOptions.Course.Width,
                    Options.AllOptions.Instance.PlotOptions.Course.Style == Options.LineDrawingOptions.PlotStyle.Dots
                    );
            }
            #endregion

            // One copy of the finished frame to the screen.
            e.Graphics.DrawImage(BackBuffer, 0, 0);
        }

        private void MapControl_MouseDown(object sender, MouseEventArgs e)
        {
            MouseMoving = false;
            MousePosX = e.X;
            MousePosY = e.Y;
            // Saving the shift at button down lets each move compute the shift from that base plus
            // the total pointer offset.
            mapUtil.ScreenShiftSaveX = mapUtil.ScreenShiftX;
            mapUtil.ScreenShiftSaveY = mapUtil.ScreenShiftY;
        }

        private void MapControl_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.None)
            {
                // The shift is the base plus the total offset, not a per-event increment: down at
                // 100,50 with base 0,0 and a move to 130,40 gives shift 30,-10.
                mapUtil.ScreenShiftX = mapUtil.ScreenShiftSaveX + (e.X - MousePosX);
                mapUtil.ScreenShiftY = mapUtil.ScreenShiftSaveY + (e.Y - MousePosY);
                MouseMoving = true;
                Invalidate();
                return;
            }
            // Movement without a button held is not a drag.
            MouseMoving = false;
        }

        private void MapControl_MouseUp(object sender, MouseEventArgs e)
        {
            // Clearing MouseMoving before Invalidate makes the next paint a full render at the
            // final shift.
            MouseMoving = false;
            mapUtil.ScreenShiftSaveX = 0;
            mapUtil.ScreenShiftSaveY = 0;
            Invalidate();
        }

        #endregion

        #region form mechanics
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();


            // 
            // MapControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Name = "MapControl";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.MapControl_Paint);

            this.MouseMove += new MouseEventHandler(MapControl_MouseMove);
            this.MouseDown += new MouseEventHandler(MapControl_MouseDown);
            this.MouseUp += new MouseEventHandler(MapControl_MouseUp);

            this.ResumeLayout(false);
        }
        #endregion
        #endregion
    }
}
