/*
 * Opens the Windows Mobile camera dialog for one high-quality still photo, suggesting filePath's
 * directory and file name. It returns the file path the dialog reports, or an empty string for any
 * result other than OK.
 */
using System.Windows.Forms;
using System.IO;
using Microsoft.WindowsMobile.Forms;

namespace GpsCycleComputer.Utils
{
    public static class LightsCameraAction
    {
        public static string TakePhoto(Form parentForm, string filePath)
        {
            using (CameraCaptureDialog dialog = new CameraCaptureDialog())
            {
                dialog.InitialDirectory = Path.GetDirectoryName(filePath);
                dialog.DefaultFileName = Path.GetFileName(filePath);
                dialog.Mode = CameraCaptureMode.Still;
                dialog.StillQuality = CameraCaptureStillQuality.High;

                // The parent form is hidden while the dialog is open, and finally shows it again
                // even if ShowDialog throws.
                parentForm.Visible = false;
                try
                {
                    var result = dialog.ShowDialog();
                    if (result == DialogResult.OK)
                    {
                        return dialog.FileName;
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
                finally
                {
                    parentForm.Visible = true;
                }
            }
        }
    }
}
