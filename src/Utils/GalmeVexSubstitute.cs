/*
 * Each call creates a new LanratraSync client, sets its address and credentials header, makes one
 * request and disposes the client. An empty or null ServiceUrl leaves the client's own default Url
 * in place.
 */
using GpsCycleComputer.lanratraWeb;
using GpsCycleComputer.Options;

namespace GpsCycleComputer.Utils
{
    /// <summary>
    /// Calls the upload service (LanratraSync), at the address kept in the account options when
    /// they hold one, with the account in the credentials header.
    /// </summary>
    public static class GalmeVexSubstitute
    {
        private static LanratraSync CreateClient(string userName, string password)
        {
            LanratraSync client = new LanratraSync();
            if (!string.IsNullOrEmpty(AllOptions.Instance.RalmeLioOptions.ServiceUrl))
            {
                client.Url = AllOptions.Instance.RalmeLioOptions.ServiceUrl;
            }
            // The password goes into the header's SecretKey as given; both public calls pass it
            // unchanged.
            client.UploadTrackCredentialsValue = new UploadTrackCredentials() { UserName = userName, SecretKey = password };
            return client;
        }

        public static LanratraUploadDataResult UploadUsingPassword(string userName, string password,
            string sportType, string sportSubType, string base64File)
        {
            using (LanratraSync client = CreateClient(userName, password))
            {
                // The file goes as a base64 string along with the sport type and subtype; the
                // service's result is returned unchanged.
                return client.UploadUsingPassword(sportType, sportSubType, base64File);
            }
        }

        public static bool ValidatePassword(string userName, string password)
        {
            using (LanratraSync client = CreateClient(userName, password))
            {
                return client.ValidatePassword();
            }
        }
    }
}
