using System.Windows.Forms;
using GpsCycleComputer.UtilForm;

namespace GpsCycleComputer.OptionsForms
{
    /// <summary>
    /// A question answered Yes with the tick or No with the cross.
    /// </summary>
    public class YesNoForm : DialogFormBase
    {
        private readonly Label labelMessage;

        public YesNoForm()
        {
            YesResult = DialogResult.Yes;
            NoResult = DialogResult.No;
            labelMessage = AddMessage();
            FinishLayout();
        }

        public string MessageText
        {
            set { labelMessage.Text = value; }
        }
    }
}
