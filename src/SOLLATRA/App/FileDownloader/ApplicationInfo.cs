#region Using Definitions

using System;
using System.Reflection;
using DSSLogger;

#endregion

namespace SOLLATRA.App.FileDownloader
{
    public class ApplicationInfo
    {
        #region Public Methods

        public static string GetApplicationShortName()
        {
            try
            {   // Find the name of this application
                // If no managed entry assembly exists, this is null; the next line then throws,
                // and the catch returns an empty string.
                Assembly assembly = Assembly.GetEntryAssembly();
                System.Diagnostics.FileVersionInfo versionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(assembly.Location);

                return versionInfo.FileDescription;
            }
            catch (Exception ex)
            {   // Log Warning
                DebugLogWritter.Warn(MethodInfo.GetCurrentMethod(), "Exception", ex);

                // Return Empty string
                return string.Empty;
            }
        }

        public static string GetApplicationLongName()
        {
            try
            {
                return System.Windows.Forms.Application.ProductName;
            }
            catch (Exception ex)
            {   // Log Warning
                DebugLogWritter.Warn(MethodInfo.GetCurrentMethod(), "Exception", ex);

                // Return Empty string
                return string.Empty;
            }
        }

        public static string GetCopyright()
        {
            try
            {
                Assembly assembly = Assembly.GetEntryAssembly();

                // Find the copy right of this application
                object[] copyright = assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);

                // Check Copyright
                if (copyright == null) { return string.Empty; }

                // Find the copyright
                string assemblyCopyrightString = string.Empty;
                // An empty attribute array leaves the result empty; otherwise only the first
                // attribute's text is returned.
                if (copyright.Length > 0)
                {
                    assemblyCopyrightString = ((AssemblyCopyrightAttribute)copyright[0]).Copyright;
                }

                return assemblyCopyrightString;
            }
            catch (Exception ex)
            {   // Log Warning
                DebugLogWritter.Warn(MethodInfo.GetCurrentMethod(), "Exception", ex);

                // Return Empty string
                return string.Empty;
            }
        }
        #endregion
    }
}
