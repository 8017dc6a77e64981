// Stand-in for WMI (System.Management), which Mono does not implement: only the members that
// Registry.If64bit calls, answering Win32_Processor's AddressWidth from this machine.
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace System.Management
{
    /// <summary>
    /// How a WMI connection authenticates.
    /// </summary>
    public enum AuthenticationLevel
    {
        Default
    }

    /// <summary>
    /// Settings of a WMI connection.
    /// </summary>
    public class ConnectionOptions
    {
        /// <summary>
        /// The account name.
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// The account's password.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// The authentication level.
        /// </summary>
        public AuthenticationLevel Authentication { get; set; }
    }

    /// <summary>
    /// A WMI namespace path such as \\.\root\cimv2.
    /// </summary>
    public class ManagementPath
    {
        /// <summary>
        /// Holds the given path.
        /// </summary>
        public ManagementPath(string path)
        {
            Path = path;
        }

        internal string Path { get; }
    }

    /// <summary>
    /// The WMI namespace that queries run in.
    /// </summary>
    public class ManagementScope
    {
        /// <summary>
        /// The namespace's path.
        /// </summary>
        public ManagementPath Path { get; set; }

        /// <summary>
        /// Connects to this machine's root\cimv2; refuses any other namespace.
        /// </summary>
        public void Connect()
        {
            if (!string.Equals(Path?.Path, @"\\.\root\cimv2", StringComparison.OrdinalIgnoreCase))
                throw new NotSupportedException("No WMI namespace " + Path?.Path + " on this machine.");
        }
    }

    /// <summary>
    /// A WQL query.
    /// </summary>
    public class ObjectQuery
    {
        /// <summary>
        /// Holds the given query text.
        /// </summary>
        public ObjectQuery(string query)
        {
            QueryString = query;
        }

        internal string QueryString { get; }
    }

    /// <summary>
    /// Runs a query in a scope.
    /// </summary>
    public class ManagementObjectSearcher
    {
        private readonly ObjectQuery query;

        /// <summary>
        /// Holds the query to run in the scope.
        /// </summary>
        public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query)
        {
            this.query = query;
        }

        /// <summary>
        /// Answers the class in the query's FROM clause; only Win32_Processor is known.
        /// </summary>
        public ManagementObject[] Get()
        {
            string wmiClass = Regex.Match(query.QueryString, @"\bFROM\s+(\w+)", RegexOptions.IgnoreCase).Groups[1].Value;
            if (!wmiClass.Equals("Win32_Processor", StringComparison.OrdinalIgnoreCase))
                throw new NotSupportedException("No WMI class " + wmiClass + " on this machine.");
            ushort addressWidth = (ushort)(Environment.Is64BitOperatingSystem ? 64 : 32);
            return new[] { new ManagementObject(new Dictionary<string, object> { { "AddressWidth", addressWidth } }) };
        }
    }

    /// <summary>
    /// One row of a query's answer.
    /// </summary>
    public class ManagementObject
    {
        private readonly Dictionary<string, object> properties;

        internal ManagementObject(Dictionary<string, object> properties)
        {
            this.properties = properties;
        }

        /// <summary>
        /// The value of the named property; an unknown name is refused.
        /// </summary>
        public object GetPropertyValue(string propertyName)
        {
            object value;
            if (!properties.TryGetValue(propertyName, out value))
                throw new NotSupportedException("No property " + propertyName + " on this row.");
            return value;
        }
    }
}
