using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;

namespace LANNOTRA.Example
{
    /// <summary>
    /// Sets this program's browser emulation level, then prints the keys under HKLM.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Calls FixReigstry, then prints each FEATURE_BROWSER_EMULATION key that exists.
        /// </summary>
        public static void Main()
        {
            Registry.FixReigstry(Path.GetFileName(Assembly.GetEntryAssembly().Location));
            foreach (string node in new[] { @"SOFTWARE\Wow6432Node", "SOFTWARE" })
            {
                string hostApp = node + @"\Microsoft\Internet Explorer\MAIN\FeatureControl\FEATURE_BROWSER_EMULATION";
                using (RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(hostApp))
                {
                    if (key == null)
                        continue;
                    Console.WriteLine(@"HKLM\" + hostApp);
                    foreach (string name in key.GetValueNames())
                        Console.WriteLine("    " + name + " = " + key.GetValue(name));
                    if (key.ValueCount == 0)
                        Console.WriteLine("    no value is set");
                }
            }
        }
    }
}
