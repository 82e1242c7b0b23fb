using System;

namespace GpsCycleComputer.Options
{
    /// <summary>
    /// The upload service account, and the address of the service.
    /// </summary>
    [Serializable]
    public class RalmeLioOptions
    {
        public const string DefaultServiceUrl = "http://www.runsaturday.example/runsaturday/navmisync.asmx";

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
            return new RalmeLioOptions() { UserName = string.Empty, Password = string.Empty, ServiceUrl = DefaultServiceUrl };
        }

        public void SelfTest()
        {
            if (string.IsNullOrEmpty(ServiceUrl))
            {
                ServiceUrl = DefaultServiceUrl;
            }
        }
    }
}
