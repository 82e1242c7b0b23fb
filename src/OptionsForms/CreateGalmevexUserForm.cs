using System.Windows.Forms;
using GpsCycleComputer.Language;
using GpsCycleComputer.Options;
using GpsCycleComputer.UtilForm;

namespace GpsCycleComputer.OptionsForms
{
    /// <summary>
    /// The service has no sign-up call: this says the account is made on its web site, and keeps
    /// the new account's user name and password in the account options when the tick confirms.
    /// </summary>
    public class CreateGalmevexUserForm : DialogFormBase
    {
        private readonly TextBox textBoxUserName;
        private readonly TextBox textBoxPassword;

        public CreateGalmevexUserForm()
        {
            Title.Text = LocalText.Get("CreateNewAccount");
            Title.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            Label info = new Label() { Text = LocalText.Get("CreateAccountInfo"), Location = new System.Drawing.Point(4, 4), Size = new System.Drawing.Size(232, 110) };
            info.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
            Contents.Controls.Add(info);
            textBoxUserName = AddTextBox(LocalText.Get("UserName"), false);
            textBoxPassword = AddTextBox(LocalText.Get("Password"), true);
            FinishLayout();
        }

        protected override bool Accept()
        {
            if (textBoxUserName.Text.Length == 0 || textBoxPassword.Text.Length == 0)
            {
                return false;
            }
            AllOptions.Instance.RalmeLioOptions.UserName = textBoxUserName.Text;
            AllOptions.Instance.RalmeLioOptions.Password = textBoxPassword.Text;
            return true;
        }
    }
}
