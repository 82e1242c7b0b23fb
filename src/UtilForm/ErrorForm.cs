/*
 * Shows a modal message whose only visible button is the tick, which closes it with OK. ShowOK and
 * ShowError each build a form, show it through ShowDialogChild, return what that gives, and
 * dispose the form.
 */
using System.Drawing;
using System.Windows.Forms;
using GpsCycleComputer.Language;

namespace GpsCycleComputer.UtilForm
{
    /// <summary>
    /// A message with an OK tick; an error is titled as one and shown in red.
    /// </summary>
    public class ErrorForm : DialogFormBase
    {
        private ErrorForm(string message, bool isError)
        {
            ButtonNo.Visible = false;
            Label label = AddMessage();
            label.Text = message;
            FinishLayout();
            // The red is set after FinishLayout, whose ApplyColors call colours the whole form
            // white on black, so the red is applied last.
            if (isError)
            {
                Title.Text = LocalText.Get("Error");
                Title.ForeColor = Color.Red;
                label.ForeColor = Color.Red;
            }
        }

        public static DialogResult ShowOK(Form owner, string message)
        {
            using (ErrorForm form = new ErrorForm(message, false))
            {
                return Utils.FormTools.ShowDialogChild(owner, form);
            }
        }

        public static DialogResult ShowError(Form owner, string message)
        {
            using (ErrorForm form = new ErrorForm(message, true))
            {
                return Utils.FormTools.ShowDialogChild(owner, form);
            }
        }
    }
}
