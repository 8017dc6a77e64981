/*
 * Writes a browser emulation DWORD for a fixed executable name under the local machine's
 * FEATURE_BROWSER_EMULATION key. FixReigstry first calls If64bit, which uses WMI, to pick the
 * Wow6432Node path or the plain path. It then opens or creates that key and writes a value only
 * when none exists yet for the file name, choosing the number from the OS major and minor version.
 * Exceptions raised while working with the key are printed to the console, not rethrown.
 */
using System;
using System.Linq;
using Microsoft.Win32;
using System.Security.AccessControl;
using System.Management;
using System.IO;

namespace LANNOTRA
{
    /// <summary>
    /// Summary description for Registry.
    /// </summary>
    public static class Registry
    {
        public static void FixReigstry(string name)
        {
            #region Set Web Control WebBrowser

            string hostApp = "";
            // This call sits outside the try block, so a WMI failure in If64bit propagates to the
            // caller.
            if (If64bit())
            {
                hostApp = @"SOFTWARE\Wow6432Node\Microsoft\Internet Explorer\MAIN\FeatureControl\FEATURE_BROWSER_EMULATION";
            }
            else
            { hostApp = @"SOFTWARE\Microsoft\Internet Explorer\MAIN\FeatureControl\FEATURE_BROWSER_EMULATION"; }

            string userName = Environment.UserDomainName + "\\" + Environment.UserName;

            RegistrySecurity rs = new RegistrySecurity();//create a new instance of a security object deriving from ObjectSecurity
            RegistryAccessRule rar = new RegistryAccessRule(userName, RegistryRights.SetValue | RegistryRights.CreateSubKey |
                    RegistryRights.ReadPermissions | RegistryRights.ChangePermissions, InheritanceFlags.None,
                    PropagationFlags.None, AccessControlType.Allow);//create the ACE abstraction
   
            rs.AddAccessRule(rar);//add the abstract ACE to the security object

            RegistryKey key = null;
            try
            {
                // Opens read-only; when the key is missing this returns null and CreateSubKey
                // creates it.
                key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(hostApp, false);
                if (key == null)
                    key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(hostApp);

                if (key != null)
                {
                    object keyValue;
                    String file = "DCON_Utility_Pro_PC.exe";
                    string fileName = Path.GetFileName(file);
                    // GetValue returns null when no value exists, so an existing setting for this
                    // file is never overwritten.
                    keyValue = key.GetValue(fileName);
                    if (keyValue == null)
                    {
                        key.Close();
                        // The key is reopened because the handle from the read-only open cannot be
                        // written with SetValue.
                        key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(hostApp, RegistryKeyPermissionCheck.ReadWriteSubTree);
                        keyValue = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(hostApp, RegistryKeyPermissionCheck.ReadWriteSubTree);

                        Version ver = Environment.OSVersion.Version;
                        // For example, version 6.1 matches this branch and writes 9000, while a
                        // version matching no branch writes nothing; the non-short-circuit & gives
                        // the same result as && here.
                        if (ver.Major == 6 & ver.Minor == 1)
                        {
                            key.SetValue(fileName, 9000, RegistryValueKind.DWord);
                        }
                        else if (ver.Major == 6 & ver.Minor == 2)
                        {
                            key.SetValue(fileName, 10000, RegistryValueKind.DWord);
                        }
                        else if (ver.Major == 5 & ver.Minor == 1) //WinXP OS
                        {
                            key.SetValue(fileName, 8000, RegistryValueKind.DWord);
                        }

                        ((RegistryKey)keyValue).Close();
                    }
                }
            }
            catch (Exception e)
            { Console.WriteLine(e); }
            finally
            {
                // Closes whichever handle key holds at this point, including when an exception was
                // caught.
                if (key != null)
                    key.Close();
            }

            #endregion
        }

        //Boolean To Check Whether it is running 64bit or not
        static Boolean If64bit()
        {
            //WMI Connection Properties
            ConnectionOptions oConn = new ConnectionOptions();
            oConn.Username = "";
            oConn.Password = "";
            oConn.Authentication = AuthenticationLevel.Default;

            ManagementScope scope;
            // New Managemnet Scope and Proces Level
            scope = new ManagementScope();
            scope.Path = new ManagementPath(@"\\.\root\cimv2");
            // Connects to the local cimv2 namespace; a failure here is not caught in this method.
            scope.Connect();
            ObjectQuery oQuery = new ObjectQuery("SELECT * FROM Win32_Processor");
            ManagementObjectSearcher oSearcher = new ManagementObjectSearcher(scope, oQuery);

            bool f64bit = false;
            // Stops at the first processor reporting an AddressWidth of 64, and returns false if
            // none does or the query yields no rows.
            foreach (ManagementObject oReturn in oSearcher.Get())
            {
                //Address Width property will show 64 if 64 bit OS is running
                if (oReturn.GetPropertyValue("AddressWidth").ToString().Trim() == "64")
                {
                    f64bit = true;
                    break;
                }
            }
            return f64bit;
        }
    }
}
