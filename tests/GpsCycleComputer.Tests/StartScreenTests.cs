using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GpsCycleComputer.Options;
using GpsCycleComputer.UtilForm;
using Xunit;

namespace GpsCycleComputer.Tests
{
    public class StartScreenTests : TestBase
    {
        [Fact]
        public void TheStartScreenShowsTheSportAndItsIconsAfterTheOneTimeWarning()
        {
            typeof(StartForm).Assembly.GetType("GpsCycleComputer.Program")
                .GetMethod("LoadSettings", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            AllOptions.Instance.HasDownloadWarningBeenIssued = false;
            int warnings = 0;
            using (Timer answer = new Timer() { Interval = 200 })
            {
                answer.Tick += delegate
                {
                    ErrorForm warning = Application.OpenForms.OfType<ErrorForm>().FirstOrDefault();
                    if (warning != null)
                    {
                        warnings++;
                        warning.Close();
                    }
                };
                answer.Start();
                using (StartForm form = new StartForm())
                {
                    answer.Stop();
                    form.Show();
                    Assert.Equal(1, warnings);
                    Assert.True(AllOptions.Instance.HasDownloadWarningBeenIssued);
                    foreach (string name in new[] { "pictureBoxMain", "pictureBox1", "pictureBoxSettings", "pictureBoxExit", "pictureBoxLog" })
                    {
                        PictureBox box = (PictureBox)typeof(StartForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                        Assert.NotNull(box.Image);
                        Assert.True(box.Visible);
                    }
                }
            }
        }
    }
}
