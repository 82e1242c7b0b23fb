using System;
using System.Runtime.InteropServices;

namespace GpsCycleComputer.Utils
{
    /// <summary>
    /// Dials a number through the native PhoneMakeCall in phone.dll; only the destination and flags
    /// are filled in.
    /// </summary>
    internal static class PhoneCallStarter
    {
        private static long PMCF_DEFAULT = 0x00000001;
        private static long PMCF_PROMPTBEFORECALLING = 0x00000002;

        /// <summary>   
        /// Implements PHONEMAKECALLINFO structure   
        /// </summary>   
        private struct PhoneMakeCallInfo
        {
            /// <summary>
            /// Every field is pointer-sized, so on a 32-bit device the structure is 6 × 4 = 24
            /// bytes, the value placed in cbSize.
            /// </summary>
            public IntPtr cbSize;
            public IntPtr dwFlags;//PMCF_ values   
            public IntPtr pszDestAddress;
            public IntPtr pszAppName;
            public IntPtr pszCalledParty;
            public IntPtr pszComment;
        }


        /// <summary>   
        /// Implements PhoneMakeCall function   
        /// </summary>   
        /// <param name="ppmci">Structure that provides the calling application the flexibility of specifying a contact to lookup,
        /// or multiple calling parameters.</param>   
        [DllImport("phone.dll", EntryPoint = "PhoneMakeCall")]
        static extern IntPtr PhoneMakeCall(ref PhoneMakeCallInfo ppmci);

        /// <summary>   
        /// Should be self-explanatory   
        /// </summary>   
        /// <param name="PhoneNumber">Phone number to be called</param>   
        public static void MakeCall(string PhoneNumber)
        {
            // The one-argument overload always asks the user before dialing.
            MakeCall(PhoneNumber, true);
        }


        /// <summary>   
        /// Should be self-explanatory   
        /// </summary>   
        /// <param name="PhoneNumber">Phone number to be called</param>   
        /// <param name="PromptBeforeCall">Should the system prompt before making the call or not?</param>   
        unsafe public static void MakeCall(string PhoneNumber, bool PromptBeforeCall)
        {
            // The native side reads the destination as a null-terminated string, so the terminator
            // must be appended before the characters are pinned.
            PhoneNumber += '\0';
            // The array stays pinned only inside this block, so the pointer in pszDestAddress is
            // valid only until the block ends; the native call has to happen here.
            fixed (char* pPhoneNumber = PhoneNumber.ToCharArray())
            {
                PhoneMakeCallInfo pInfo = new PhoneMakeCallInfo();
                pInfo.cbSize = (IntPtr)Marshal.SizeOf(pInfo);
                pInfo.pszDestAddress = (IntPtr)pPhoneNumber;
                if (PromptBeforeCall)
                    pInfo.dwFlags = (IntPtr)PMCF_PROMPTBEFORECALLING;
                else
                    pInfo.dwFlags = (IntPtr)PMCF_DEFAULT;
                PhoneMakeCall(ref pInfo);
            }
        }

        /// <summary>   
        /// Parameter for the PhoneNumber parameter of PHONEMAKECALLINFO structure for MakeCall   
        /// </summary>   
        public struct PhoneAddress
        {
            public AddressType AddressType;//Address type   
            public string Address; //Phone number to be called   
        }


        /// <summary>   
        /// Address Type   
        /// </summary>   
        public enum AddressType
        {
            Unknown = 0x00000000,
            International = 0x00000001,
            National = 0x00000002,
            NetworkSpecific = 0x00000003,
            Subscriber = 0x00000004,
            Alphanumeric = 0x00000005,
            Abbreviated = 0x00000006
        }
    }
}
