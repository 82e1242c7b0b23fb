/*
 * Collects a user name and password and checks them with GalmeVexSubstitute.ValidatePassword under
 * a wait cursor. A false result shows the refused-account text. An exception is logged and shows
 * the unreachable-service text instead. The UserName and Password properties let a caller prefill
 * the boxes and read them back.
 */
using System;
using System.Windows.Forms;
using GpsCycleComputer.Language;
using GpsCycleComputer.UtilForm;
using GpsCycleComputer.Utils;

namespace GpsCycleComputer.OptionsForms
{
    /// <summary>
    /// Links an existing upload account: the tick checks the user name and password with the
    /// service and closes only when it accepts them.
    /// </summary>
    public class GalmeVexForm : DialogFormBase
    {
        private readonly TextBox textBoxUserName;
        private readonly TextBox textBoxPassword;

        public GalmeVexForm()
        {
            Title.Text = LocalText.Get("LinkAnExistingAccount");
            Title.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            textBoxUserName = AddTextBox(LocalText.Get("UserName"), false);
            textBoxPassword = AddTextBox(LocalText.Get("Password"), true);
            FinishLayout();
        }

        public string UserName
        {
            get { return textBoxUserName.Text; }
            set { textBoxUserName.Text = value; }
        }

        public string Password
        {
            get { return textBoxPassword.Text; }
            set { textBoxPassword.Text = value; }
        }

        protected override bool Accept()
        {
            // Null means the service accepted the account; any other value is the message to show.
            string refusal;
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                refusal = GalmeVexSubstitute.ValidatePassword(UserName, Password) ? null : LocalText.Get("AccountRefused");
            }
            catch (Exception e)
            {
                GpsUtils.Utils.log.Error("failed to validate account", e);
                refusal = LocalText.Get("ServiceUnreachable");
            }
            // Reached after both outcomes, because the catch handles any exception from the check.
            Cursor.Current = Cursors.Default;
            if (refusal != null)
            {
                ErrorForm.ShowError(this, refusal);
            }
            // True lets the dialog close; after an error message it stays open so the entries can
            // be corrected.
            return refusal == null;
        }
    }
}
