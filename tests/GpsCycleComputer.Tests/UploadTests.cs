/*
 * Tests uploading an activity and linking an account against a SyncServer. Each test's constructor
 * starts the server on a free loopback port, with one account and its own uploads folder, and
 * points the options' ServiceUrl at it. The messages list collects the text of every ErrorForm so
 * the tests can check what the user was told. The first test uploads from ToolsForm without and
 * then with an account. The second links accounts through GalmeVexForm on the profile page while
 * the server refuses, accepts, and then is gone.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using GpsCycleComputer.Language;
using GpsCycleComputer.Log;
using GpsCycleComputer.LogForm;
using GpsCycleComputer.Options;
using GpsCycleComputer.OptionsForms;
using GpsCycleComputer.UtilForm;
using StandInServer;
using Xunit;

namespace GpsCycleComputer.Tests
{
    public class UploadTests : TestBase
    {
        private readonly SyncServer server;
        private readonly string uploads;
        private readonly List<string> messages = new List<string>();

        public UploadTests()
        {
            File.WriteAllText(Path.Combine(Folder, "accounts.txt"), "rider:secret\n");
            uploads = Path.Combine(Folder, "uploads");
            server = new SyncServer(FreePort(), Path.Combine(Folder, "accounts.txt"), uploads);
            server.Start();
            AllOptions.Instance.RalmeLioOptions.ServiceUrl = "http://127.0.0.1:" + server.Port + "/sync.asmx";
        }

        /// <summary>
        /// Opens ToolsForm on the activity, taps its upload button and records any message dialog.
        /// </summary>
        private void UploadFromTheTools(ActivityDetails details)
        {
            using (ToolsForm tools = new ToolsForm() { ActivityDetails = details })
            using (Answer<ErrorForm>(f => { messages.Add(Message(f)); f.Close(); }))
            {
                tools.Show();
                Click(Field<Control>(tools, "pictureButtonUpload"));
            }
        }

        [Fact]
        public void TheToolsUploadTheActivityFileAndMarkItSentOnlyWithAnAccount()
        {
            // Four points in a straight line, no lap names.
            ActivityDetails details = RecordActivity("ride", 4, null);
            UploadFromTheTools(details);
            // With no name or password the only message is Noprofileconfigured, and nothing is
            // marked sent or stored.
            Assert.Equal(new[] { LocalText.Get("Noprofileconfigured") }, messages);
            Assert.False(details.SentToServer);
            // The uploads folder may not exist at all when nothing was sent.
            Assert.False(Directory.Exists(uploads) && Directory.GetFiles(uploads).Length > 0);

            AllOptions.Instance.RalmeLioOptions.UserName = "rider";
            AllOptions.Instance.RalmeLioOptions.Password = "secret";
            // The file is sent while another reader holds it open.
            using (File.Open(details.LanratraPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                UploadFromTheTools(details);
            // The first message came from the earlier attempt, so the upload message is the
            // second.
            Assert.Equal(LocalText.Get("Activityuploaded"), messages[1]);
            Assert.True(details.SentToServer);
            // The first upload on this server gets ID 1, matching the stored file name 1.lanratra.
            Assert.Equal(1, details.ServerID);
            Assert.Equal(File.ReadAllBytes(details.LanratraPath), File.ReadAllBytes(Path.Combine(uploads, "1.lanratra")));
        }

        [Fact]
        public void LinkingAnAccountKeepsItOnlyWhenTheServiceAcceptsIt()
        {
            // Three tries in order: wrong password, right account, then another name.
            Queue<string[]> tries = new Queue<string[]>(new[] { new[] { "rider", "wrong" }, new[] { "rider", "secret" }, new[] { "other", "secret" } });
            using (MainOptionsForm form = new MainOptionsForm())
            using (Answer<ErrorForm>(f => { messages.Add(Message(f)); f.Close(); }))
            using (Answer<GalmeVexForm>(f =>
            {
                string[] account = tries.Dequeue();
                f.UserName = account[0];
                f.Password = account[1];
                // Yes tries the account; if the dialog is still open, its DialogResult is None and
                // No closes it.
                Click(Field<Control>(f, "ButtonYes"));
                if (f.DialogResult == DialogResult.None)
                    Click(Field<Control>(f, "ButtonNo"));
            }))
            {
                form.Show();
                form.ShowOption(OptionPage.Profile);
                Control link = Field<Control>(Find<ProfileOptionPanel>(form), "linkLabelChange");
                // This reference is taken once, so the checks below rely on linking updating this
                // object in place.
                RalmeLioOptions account = AllOptions.Instance.RalmeLioOptions;

                Click(link);
                // A refused account gives AccountRefused and stores nothing.
                Assert.Equal(new[] { LocalText.Get("AccountRefused") }, messages);
                Assert.False(account.HasSettings);

                Click(link);
                Assert.Equal("rider", account.UserName);
                Assert.Equal("secret", account.Password);

                // With the server gone the third try cannot connect, so ServiceUnreachable is
                // shown and the linked rider account is kept.
                server.Dispose();
                Click(link);
                Assert.Equal(LocalText.Get("ServiceUnreachable"), messages[1]);
                Assert.Equal("rider", account.UserName);
            }
        }
    }
}
