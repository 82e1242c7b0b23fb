/*
 * Reads a whole file and returns its bytes as a Base64 string.
 */
using System;
using System.IO;
using System.Text;

namespace GpsCycleComputer.Utils
{
    class BinaryLoader
    {

        /// <summary>
        /// Any failure, such as a missing file, yields an empty string instead of an exception.
        /// </summary>
        public static string SafeLoadBase64(string filename)
        {
            try
            {
                return LoadBase64(filename);
            }
            catch (Exception )
            {
                return string.Empty;
            }

        }

        public static string LoadBase64(string filename)
        {
	    // FileShare.ReadWrite lets the file be read while another handle has it open for writing.
	    using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))			
            {
                using (BinaryReader br = new BinaryReader(fs, Encoding.ASCII))
                {
                
                    byte[] readBinary = br.ReadBytes((int)fs.Length);
                    return Convert.ToBase64String(readBinary);
                }
            }

        }
    }
}
