/*
 * Owner-drawn button that draws a stretched image, or fills with a plain color when no image is
 * set, and shows its text on top. Mouse down and mouse up flip a pressed flag and repaint, so the
 * pressed look shows only while the button is held. Each release also triggers a short vibration.
 */
using System.Drawing;
using System.Windows.Forms;

namespace GpsCycleComputer
{
    public class PictureButton : System.Windows.Forms.Control
    {
        Image backgroundImage;
        Image pressedImage;
        bool pressed = false;
        public int align; //1 left 2 center 3 right

        #region Properties
        public System.Drawing.Image BackgroundImage { get { return backgroundImage; } set { backgroundImage = value; } }
        public System.Drawing.Image PressedImage { get { return pressedImage; } set { pressedImage = value; } }
        #endregion
        
        private void TriggerHaptics()
        {
            GpsCycleComputer.Utils.Vibrator.DoShortVibrate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            pressed = true;
            Invalidate();
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            pressed = false;
            Invalidate();
            base.OnMouseUp(e);

            TriggerHaptics();
        }

        /// <summary>
        /// Left empty because OnPaint fills the whole client area itself, either with the image or
        /// with Clear.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (backgroundImage != null)
            {
                // The whole image is scaled to the control's size, so images of any size fit.
                Rectangle sourceRectangle = new Rectangle(0, 0, backgroundImage.Width, backgroundImage.Height);
                Rectangle destinationRectangle = new Rectangle(0, 0, this.Width, this.Height);
                if (pressed && pressedImage != null)
                {
                    e.Graphics.DrawImage(this.pressedImage, destinationRectangle, sourceRectangle, GraphicsUnit.Pixel);
                }
                else
                {
                    e.Graphics.DrawImage(this.backgroundImage, destinationRectangle, sourceRectangle, GraphicsUnit.Pixel);
                }
            }
            else
            {
                // Without an image, pressing swaps the roles of ForeColor and BackColor, and the
                // text below swaps them too.
                if (pressed)
                {
                    e.Graphics.Clear(this.ForeColor);
                }
                else
                {
                    e.Graphics.Clear(this.BackColor);
                }
            }
            if (this.Text.Length > 0)
            {
                SizeF sz = e.Graphics.MeasureString(this.Text, this.Font);
                int x = 1;
                // Example: a client width of 100 and a text width of 40 give x = 30 when centered
                // and x = 59 when right-aligned; any other align value keeps x = 1.
                if (align == 2) { x = (int)((this.ClientSize.Width - sz.Width) / 2); }
                else if (align == 3) { x = (int)(this.ClientSize.Width - sz.Width - 1);  }
                if (pressed)
                {
                    using (SolidBrush brush = new SolidBrush(this.BackColor))
                        e.Graphics.DrawString(this.Text, this.Font, brush, x, (this.ClientSize.Height - sz.Height) / 2);
                }
                else
                {
                    using (SolidBrush brush = new SolidBrush(this.ForeColor))
                        e.Graphics.DrawString(this.Text, this.Font, brush, x, (this.ClientSize.Height - sz.Height) / 2);
                }
            }
            base.OnPaint(e);
        }
    }
}
