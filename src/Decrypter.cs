/*
 * Tests whether a password decrypts a file by calling a native DssFormat.dll export and turning
 * its header result into true or false, logging failures.
 */
namespace DSS.App.FileDownloader
{
    using DSS.DssFormat;
    using DSSLogger;
    using System;
    using System.Reflection;
    using System.Runtime.InteropServices;

    internal class Decrypter
    {
        /// <summary>
        /// Bound by ordinal rather than by name; both strings go in as UTF-16.
        /// </summary>
        [DllImport("DssFormat.dll", EntryPoint="#71", CharSet=CharSet.Unicode)]
        internal static extern DssHeaderResult DssDecryptTestW([In, MarshalAs(UnmanagedType.LPWStr)] string source, [In, MarshalAs(UnmanagedType.LPWStr)] string password);
        public bool DecryptTest(string filePath, string decryptionPassword)
        {
            // Preset to Error so an exception from the native call falls through to false.
            DssHeaderResult result = DssHeaderResult.Error;
            try
            {
                result = DssDecryptTestW(filePath, decryptionPassword);
            }
            catch (Exception exception)
            {
                DebugLogWritter.Error(MethodBase.GetCurrentMethod(), "Exception", exception);
            }
            if (result == DssHeaderResult.Success)
            {
                return true;
            }
            // Also logs the preset Error left after an exception.
            DebugLogWritter.Error(MethodBase.GetCurrentMethod(), "result=[{0}]", new object[] { result.ToString() });
            return false;
        }
    }
}
