using System;

namespace GpsCycleComputer.Options
{
    /// <summary>
    /// The upload service account, and the address of the service; an empty address leaves the
    /// service proxy's own.
    /// </summary>
    [Serializable]
    public class RalmeLioOptions
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public bool AutoUpload { get; set; }
        public string ServiceUrl { get; set; }

        public bool HasSettings
        {
            get { return !string.IsNullOrEmpty(UserName) && !string.IsNullOrEmpty(Password); }
        }

        public static RalmeLioOptions Default()
        {
            return new RalmeLioOptions() { UserName = string.Empty, Password = string.Empty, ServiceUrl = string.Empty };
        }

        public void SelfTest()
        {
            if (ServiceUrl == null)
            {
                ServiceUrl = string.Empty;
            }
        }
    }
}
