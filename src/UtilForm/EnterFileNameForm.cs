/*
 * A dialog asking for a file name: AddTextBox puts a captioned text box in the contents, FileName
 * reads and sets its text, and the tick always accepts because Accept is not overridden.
 */
using System.Windows.Forms;
using GpsCycleComputer.Language;

namespace GpsCycleComputer.UtilForm
{
    public class EnterFileNameForm : DialogFormBase
    {
        private readonly TextBox textBoxName;

        public EnterFileNameForm()
        {
            textBoxName = AddTextBox(LocalText.Get("EnterName"), false);
            FinishLayout();
        }

        public string FileName
        {
            get { return textBoxName.Text; }
            set { textBoxName.Text = value; }
        }
    }
}
