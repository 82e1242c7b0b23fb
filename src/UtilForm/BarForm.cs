using System;
using System.Drawing;
using System.Windows.Forms;
using GpsCycleComputer.OptionsForms;
using GpsCycleComputer.Utils;

namespace GpsCycleComputer.UtilForm
{
    /// <summary>
    /// The look the program's screens share: 240×320, black, a 40-pixel top bar holding picture
    /// buttons and a title, a white rule under it, and the contents below.
    /// </summary>
    public class BarForm : Form
    {
        private readonly Panel bar;
        private readonly Panel separator;
        protected readonly Label Title;
        protected readonly Panel Contents;
        protected static readonly Font TextFont = new Font("Tahoma", 14F, FontStyle.Regular);

        public BarForm()
        {
            SuspendLayout();
            Contents = new Panel() { Dock = DockStyle.Fill };
            separator = new Panel() { Dock = DockStyle.Top, Height = 1 };
            bar = new Panel() { Dock = DockStyle.Top, Height = 40 };
            Title = new Label() { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft, Font = TextFont };
            bar.Controls.Add(Title);
            Controls.Add(Contents);
            Controls.Add(separator);
            Controls.Add(bar);
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new Size(240, 320);
            Location = new Point(0, 0);
            ControlBox = false;
            MinimizeBox = false;
            ResumeLayout(false);
        }

        /// <summary>
        /// Adds a 40×40 bar button showing the named embedded image, or the text when image is
        /// null. Of the buttons docked on one side, the one added last sits outermost.
        /// </summary>
        protected PictureButton AddBarButton(string image, string text, DockStyle dock, EventHandler click)
        {
            PictureButton button = new PictureButton();
            button.Size = new Size(40, 40);
            button.Dock = dock;
            button.align = 2;
            button.Font = new Font("Tahoma", 14F, FontStyle.Bold);
            button.Text = text;
            if (image != null)
            {
                button.BackgroundImage = ImageLoader.LoadImage("GpsCycleComputer.Graphics." + image);
            }
            button.Click += click;
            bar.Controls.Add(button);
            return button;
        }

        /// <summary>
        /// Colours the screen white on black and wires it up; call at the end of the constructor.
        /// </summary>
        protected void FinishLayout()
        {
            ApplyColors(Color.White, Color.Black);
            LanratraFormCommon.WireUpLanratraForm(this);
        }

        protected void ApplyColors(Color fore, Color back)
        {
            PanelUtils.ColorAll(this, fore, back);
            separator.BackColor = fore;
        }
    }

    /// <summary>
    /// A BarForm dialog with tick and cross buttons; the tick closes it with YesResult when
    /// Accept agrees, the cross with NoResult.
    /// </summary>
    public class DialogFormBase : BarForm
    {
        protected DialogResult YesResult = DialogResult.OK;
        protected DialogResult NoResult = DialogResult.Cancel;
        protected readonly PictureButton ButtonNo;
        protected readonly PictureButton ButtonYes;

        public DialogFormBase()
        {
            ButtonNo = AddBarButton("cross.png", string.Empty, DockStyle.Left, delegate { DialogResult = NoResult; Close(); });
            ButtonYes = AddBarButton("tick.png", string.Empty, DockStyle.Left, delegate
            {
                if (Accept())
                {
                    DialogResult = YesResult;
                    Close();
                }
            });
        }

        protected virtual bool Accept()
        {
            return true;
        }

        /// <summary>
        /// A label filling the contents, for a dialog's message.
        /// </summary>
        protected Label AddMessage()
        {
            Label message = new Label() { Dock = DockStyle.Fill, Padding = new Padding(4), Font = TextFont };
            Contents.Controls.Add(message);
            return message;
        }

        /// <summary>
        /// A caption and a text box under the controls already in the contents.
        /// </summary>
        protected TextBox AddTextBox(string caption, bool password)
        {
            int top = 4;
            foreach (Control c in Contents.Controls)
            {
                top = Math.Max(top, c.Bottom + 4);
            }
            Label label = new Label() { Text = caption, Location = new Point(4, top), Size = new Size(232, 27), Font = TextFont };
            TextBox box = new TextBox() { Location = new Point(4, top + 28), Width = 232, Font = TextFont };
            if (password)
            {
                box.PasswordChar = '*';
            }
            Contents.Controls.Add(label);
            Contents.Controls.Add(box);
            return box;
        }
    }
}
