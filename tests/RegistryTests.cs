/*
 * Tests FixReigstry by faking the reported OS version through Environment's private os field, then
 * reading back the FEATURE_BROWSER_EMULATION value under HKLM. Each test starts with that key
 * deleted and ends with the real version restored.
 */
using System;
using System.Collections;
using System.Reflection;
using Microsoft.Win32;
using Xunit;

namespace LANNOTRA.Tests
{
    public class RegistryTests : IDisposable
    {
        const string File = "DCON_Utility_Pro_PC.exe";
        /// <summary>
        /// The static field that Environment.OSVersion reports, so tests can swap it.
        /// </summary>
        static readonly FieldInfo Os = typeof(Environment).GetField("os", BindingFlags.NonPublic | BindingFlags.Static);
        /// <summary>
        /// Table of open registry key handles. Comparing its count before and after a call shows
        /// whether any key was left open.
        /// </summary>
        static readonly ICollection Open = (ICollection)typeof(RegistryKey).Assembly.GetType("Microsoft.Win32.KeyHandler")
            .GetField("key_to_handler", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        readonly object reported = Os.GetValue(null);
        readonly string hostApp = (Environment.Is64BitOperatingSystem ? @"SOFTWARE\Wow6432Node" : "SOFTWARE")
            + @"\Microsoft\Internet Explorer\MAIN\FeatureControl\FEATURE_BROWSER_EMULATION";

        public RegistryTests()
        {
            // With false, the delete also passes when the key is already absent.
            Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(hostApp, false);
        }

        public void Dispose()
        {
            Os.SetValue(null, reported);
        }

        object FixOn(int major, int minor)
        {
            Os.SetValue(null, new OperatingSystem(PlatformID.Win32NT, new Version(major, minor)));
            int open = Open.Count;
            Registry.FixReigstry("x");
            // An equal count means FixReigstry closed every key it opened.
            Assert.Equal(open, Open.Count);
            using (RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(hostApp))
            {
                return key.GetValue(File);
            }
        }

        [Theory]
        [InlineData(6, 1, 9000)]
        [InlineData(6, 2, 10000)]
        [InlineData(5, 1, 8000)]
        [InlineData(10, 0, null)]
        public void WritesTheLevelForTheOsVersion(int major, int minor, int? level)
        {
            // The 10.0 row expects null, meaning no value is written for that version.
            Assert.Equal(level, (int?)FixOn(major, minor));
        }

        [Fact]
        public void KeepsAValueAlreadyThere()
        {
            Microsoft.Win32.Registry.LocalMachine.CreateSubKey(hostApp).SetValue(File, 11001, RegistryValueKind.DWord);
            // 6.1 would otherwise give 9000, so 11001 shows that a value already there is kept.
            Assert.Equal(11001, FixOn(6, 1));
        }
    }
}
