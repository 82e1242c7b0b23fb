using System;
using System.IO;
using GpsCycleComputer.lanratraWeb;
using GpsCycleComputer.Options;
using GpsCycleComputer.Utils;
using StandInServer;
using Xunit;

namespace GpsCycleComputer.Tests
{
    public class UploadTests : TestBase
    {
        private readonly SyncServer server;
        private readonly string uploads;

        public UploadTests()
        {
            File.WriteAllText(Path.Combine(Folder, "accounts.txt"), "rider:secret\n");
            uploads = Path.Combine(Folder, "uploads");
            server = new SyncServer(FreePort(), Path.Combine(Folder, "accounts.txt"), uploads);
            server.Start();
            AllOptions.Instance.RalmeLioOptions.ServiceUrl = "http://127.0.0.1:" + server.Port + "/sync.asmx";
        }

        [Fact]
        public void AGoodAccountUploadsTheFileAndARefusedOneDoesNot()
        {
            byte[] file = { 1, 2, 3, 250 };
            LanratraUploadDataResult result = GalmeVexSubstitute.UploadUsingPassword("rider", "secret", "Cycling", "Road", Convert.ToBase64String(file));
            Assert.True(result.Success);
            Assert.Equal(1, result.NumUploaded);
            Assert.Equal(new[] { 1 }, result.UploadedIds);
            Assert.Equal(file, File.ReadAllBytes(Path.Combine(uploads, "1.lanratra")));

            LanratraUploadDataResult refused = GalmeVexSubstitute.UploadUsingPassword("rider", "wrong", "Cycling", "Road", Convert.ToBase64String(file));
            Assert.False(refused.Success);
            Assert.False(string.IsNullOrEmpty(refused.ErrorMessage));
            Assert.Single(Directory.GetFiles(uploads));
        }

        [Fact]
        public void ValidatePasswordAsksTheService()
        {
            Assert.True(GalmeVexSubstitute.ValidatePassword("rider", "secret"));
            Assert.False(GalmeVexSubstitute.ValidatePassword("rider", "wrong"));
            server.Dispose();
            Assert.ThrowsAny<Exception>(() => GalmeVexSubstitute.ValidatePassword("rider", "secret"));
        }
    }
}
