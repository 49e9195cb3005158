// Stand-in for System.Management (WMI), which Mono does not implement and which needs a Windows
// host. It answers for the hosts described in App_Data/wmihost.xml under the application's base
// directory (the site root): their names, namespaces, classes and instances (one attribute per
// property). Any credentials are accepted. A host the file does not name fails as an unreachable
// one does (COMException "The RPC server is unavailable"); an unknown namespace, class, instance,
// property or method gives the ManagementException WMI gives. Win32_Service.StartService and
// StopService change the instance's State in memory. Only the members the code calls are here.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;

namespace System.Management
{
    public enum AuthenticationLevel
    {
        Default = 0,
    }

    public enum ImpersonationLevel
    {
        Default = 0,
        Impersonate = 3,
    }

    public enum ManagementStatus
    {
        NotFound = unchecked((int)0x80041002),
        InvalidNamespace = unchecked((int)0x8004100E),
        InvalidClass = unchecked((int)0x80041010),
        InvalidObjectPath = unchecked((int)0x8004103A),
        InvalidMethod = unchecked((int)0x80041055),
        LocalCredentials = unchecked((int)0x80041064),
    }

    public class ManagementException : SystemException
    {
        internal ManagementException(ManagementStatus errorCode, string message)
            : base(message)
        {
            ErrorCode = errorCode;
        }

        public ManagementStatus ErrorCode { get; private set; }
    }

    // Only ever passed as null.
    public class ManagementNamedValueCollection
    {
    }

    public class ConnectionOptions
    {
        public ConnectionOptions()
        {
        }

        /// <summary>
        /// The locale, enablePrivileges, context and timeout arguments are dropped here, whereas
        /// System.Management keeps them in the Locale, EnablePrivileges, Context and Timeout
        /// properties.
        /// </summary>
        public ConnectionOptions(string locale, string username, string password, string authority,
            ImpersonationLevel impersonation, AuthenticationLevel authentication, bool enablePrivileges,
            ManagementNamedValueCollection context, TimeSpan timeout)
        {
            Username = username;
            Password = password;
            Authority = authority;
            Impersonation = impersonation;
            Authentication = authentication;
        }

        public string Authority { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public AuthenticationLevel Authentication { get; set; }
        public ImpersonationLevel Impersonation { get; set; }
    }

    public class ObjectGetOptions
    {
        /// <summary>
        /// All three arguments are dropped here, whereas System.Management keeps them as Context,
        /// Timeout and UseAmendedQualifiers.
        /// </summary>
        public ObjectGetOptions(ManagementNamedValueCollection context, TimeSpan timeout, bool useAmendedQualifiers)
        {
        }
    }

    // Paths as WMI writes them: "\\server\namespace[:Class[.Key='value',...]]" or "Class[.Key='value']".
    public class ManagementPath
    {
        string _className = "";
        internal string Server;
        internal string NamespacePath;
        internal readonly List<KeyValuePair<string, string>> Keys = new List<KeyValuePair<string, string>>();

        public ManagementPath(string path)
        {
            string rest = path ?? "";
            if (rest.StartsWith(@"\\") || rest.StartsWith("//"))
            {
                rest = rest.Substring(2);
                int slash = rest.IndexOfAny(new[] { '\\', '/' });
                Server = slash < 0 ? rest : rest.Substring(0, slash);
                rest = slash < 0 ? "" : rest.Substring(slash + 1);
                int colon = rest.IndexOf(':');
                NamespacePath = colon < 0 ? rest : rest.Substring(0, colon);
                rest = colon < 0 ? "" : rest.Substring(colon + 1);
            }
            else
            {
                // A colon before the class name ends a namespace; one inside a key value does not.
                int colon = rest.IndexOf(':');
                int dot = rest.IndexOf('.');
                if (colon >= 0 && (dot < 0 || colon < dot))
                {
                    NamespacePath = rest.Substring(0, colon);
                    rest = rest.Substring(colon + 1);
                }
            }
            ParseRelativePath(rest);
        }

        public string ClassName
        {
            get { return _className; }
            set
            {
                _className = value ?? "";
                Keys.Clear();
            }
        }

        void ParseRelativePath(string relPath)
        {
            int dot = relPath.IndexOf('.');
            _className = (dot < 0 ? relPath : relPath.Substring(0, dot)).Trim();
            int i = dot + 1;
            while (dot >= 0 && i < relPath.Length)
            {
                int eq = relPath.IndexOf('=', i);
                if (eq < 0)
                    throw new ManagementException(ManagementStatus.InvalidObjectPath, "Invalid object path");
                string name = relPath.Substring(i, eq - i).Trim();
                i = eq + 1;
                StringBuilder value = new StringBuilder();
                if (i < relPath.Length && (relPath[i] == '\'' || relPath[i] == '"'))
                {
                    char quote = relPath[i++];
                    while (i < relPath.Length && relPath[i] != quote)
                    {
                        if (relPath[i] == '\\' && i + 1 < relPath.Length)
                            i++;
                        value.Append(relPath[i++]);
                    }
                    i++;
                }
                else
                {
                    while (i < relPath.Length && relPath[i] != ',')
                        value.Append(relPath[i++]);
                }
                Keys.Add(new KeyValuePair<string, string>(name, value.ToString().Trim()));
                while (i < relPath.Length && (relPath[i] == ',' || relPath[i] == ' '))
                    i++;
            }
        }
    }

    public class ManagementScope
    {
        public ManagementScope(string path, ConnectionOptions options)
            : this(new ManagementPath(path), options)
        {
        }

        public ManagementScope(ManagementPath path, ConnectionOptions options)
        {
            Path = path;
            Options = options;
        }

        public ManagementPath Path { get; private set; }

        internal ConnectionOptions Options { get; private set; }

        /// <summary>
        /// Options is never read, so no user name or password fails here. WMI rejects a wrong
        /// password with UnauthorizedAccessException, and credentials on a local connection with a
        /// ManagementException whose ErrorCode is LocalCredentials.
        /// </summary>
        public void Connect()
        {
            lock (WmiHost.Sync)
            {
                WmiHost.FindNamespace(Path.Server, Path.NamespacePath);
            }
        }
    }

    public class ManagementClass
    {
        readonly ManagementScope _scope;
        readonly ManagementPath _path;

        public ManagementClass(ManagementScope scope, ManagementPath path, ObjectGetOptions options)
        {
            _scope = scope;
            _path = path;
        }

        public ManagementObjectCollection GetInstances()
        {
            List<ManagementObject> list = new List<ManagementObject>();
            lock (WmiHost.Sync)
            {
                XmlElement cls = WmiHost.FindClass(_scope, _path);
                foreach (XmlNode node in cls.ChildNodes)
                {
                    if (node is XmlElement && node.Name == "instance")
                        list.Add(new ManagementObject((XmlElement)node));
                }
            }
            return new ManagementObjectCollection(list);
        }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        readonly List<ManagementObject> _items;

        internal ManagementObjectCollection(List<ManagementObject> items)
        {
            _items = items;
        }

        public IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }
    }

    public class ManagementObject
    {
        XmlElement _instance;
        readonly ManagementScope _scope;
        readonly ManagementPath _path;

        internal ManagementObject(XmlElement instance)
        {
            _instance = instance;
        }

        // Binds on first use, as WMI does.
        public ManagementObject(ManagementScope scope, ManagementPath path, ObjectGetOptions options)
        {
            _scope = scope;
            _path = path;
        }

        public object this[string propertyName]
        {
            get { return GetPropertyValue(propertyName); }
        }

        /// <summary>
        /// Each value found comes back as the attribute's string, where WMI gives the property's
        /// CIM type, such as a UInt32, a Boolean or an array. A cast of the result that works
        /// against WMI therefore fails here.
        /// </summary>
        public object GetPropertyValue(string propertyName)
        {
            lock (WmiHost.Sync)
            {
                XmlElement instance = Bind();
                XmlAttribute attr = WmiHost.FindAttribute(instance, propertyName);
                if (attr != null)
                    return attr.Value;
                // A property some instance of the class has is null here; one none has is unknown.
                foreach (XmlNode sibling in instance.ParentNode.ChildNodes)
                {
                    if (sibling is XmlElement && WmiHost.FindAttribute((XmlElement)sibling, propertyName) != null)
                        return null;
                }
                throw new ManagementException(ManagementStatus.NotFound, "Not found");
            }
        }

        public object InvokeMethod(string methodName, object[] args)
        {
            lock (WmiHost.Sync)
            {
                XmlElement instance = Bind();
                string className = ((XmlElement)instance.ParentNode).GetAttribute("name");
                if (string.Equals(className, "Win32_Service", StringComparison.OrdinalIgnoreCase))
                {
                    string state = instance.GetAttribute("State");
                    // Method names match only case-sensitively here, and args is ignored. WMI
                    // matches method names in any case, and other methods such as Win32_Service's
                    // PauseService run in WMI but throw InvalidMethod here.
                    if (methodName == "StartService")
                    {
                        if (state == "Running")
                            return 10u;     // service already running
                        instance.SetAttribute("State", "Running");
                        return 0u;
                    }
                    if (methodName == "StopService")
                    {
                        if (state == "Stopped")
                            return 6u;      // service not active
                        instance.SetAttribute("State", "Stopped");
                        return 0u;
                    }
                }
                throw new ManagementException(ManagementStatus.InvalidMethod, "Invalid method");
            }
        }

        XmlElement Bind()
        {
            if (_instance == null)
            {
                XmlElement cls = WmiHost.FindClass(_scope, _path);
                foreach (XmlNode node in cls.ChildNodes)
                {
                    // A path with no keys binds to no instance and throws NotFound here, where WMI
                    // binds it to the class definition itself.
                    if (node is XmlElement && node.Name == "instance" && _path.Keys.Count > 0
                        && MatchesKeys((XmlElement)node))
                    {
                        _instance = (XmlElement)node;
                        break;
                    }
                }
                if (_instance == null)
                    throw new ManagementException(ManagementStatus.NotFound, "Not found");
            }
            return _instance;
        }

        bool MatchesKeys(XmlElement instance)
        {
            foreach (KeyValuePair<string, string> key in _path.Keys)
            {
                XmlAttribute attr = WmiHost.FindAttribute(instance, key.Key);
                if (attr == null || !string.Equals(attr.Value, key.Value, StringComparison.OrdinalIgnoreCase))
                    return false;
            }
            return true;
        }
    }

    // The host description, read once from App_Data/wmihost.xml:
    // <wmihost><host names="..."><namespace name="root\cimv2"><class name="..."><instance Prop="value" .../>
    internal static class WmiHost
    {
        internal static readonly object Sync = new object();
        static XmlDocument _doc;

        static XmlDocument Document
        {
            get
            {
                if (_doc == null)
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data"), "wmihost.xml"));
                    _doc = doc;
                }
                return _doc;
            }
        }

        internal static XmlElement FindNamespace(string server, string namespacePath)
        {
            string name = string.IsNullOrEmpty(server) ? "." : server;
            string ns = string.IsNullOrEmpty(namespacePath) ? @"root\cimv2" : namespacePath.Replace('/', '\\');
            foreach (XmlElement host in Document.DocumentElement.GetElementsByTagName("host"))
            {
                if (!HasName(host, name))
                    continue;
                foreach (XmlNode node in host.ChildNodes)
                {
                    if (node is XmlElement && node.Name == "namespace"
                        && string.Equals(((XmlElement)node).GetAttribute("name"), ns, StringComparison.OrdinalIgnoreCase))
                        return (XmlElement)node;
                }
                throw new ManagementException(ManagementStatus.InvalidNamespace, "Invalid namespace");
            }
            throw new COMException("The RPC server is unavailable. (Exception from HRESULT: 0x800706BA)",
                unchecked((int)0x800706BA));
        }

        internal static XmlElement FindClass(ManagementScope scope, ManagementPath path)
        {
            string server = path.Server ?? scope.Path.Server;
            string ns = path.NamespacePath ?? scope.Path.NamespacePath;
            XmlElement nsNode = FindNamespace(server, ns);
            foreach (XmlNode node in nsNode.ChildNodes)
            {
                if (node is XmlElement && node.Name == "class"
                    && string.Equals(((XmlElement)node).GetAttribute("name"), path.ClassName, StringComparison.OrdinalIgnoreCase))
                    return (XmlElement)node;
            }
            throw new ManagementException(ManagementStatus.InvalidClass, "Invalid class");
        }

        // WMI property names are case-insensitive.
        internal static XmlAttribute FindAttribute(XmlElement element, string name)
        {
            foreach (XmlAttribute attr in element.Attributes)
            {
                if (string.Equals(attr.Name, name, StringComparison.OrdinalIgnoreCase))
                    return attr;
            }
            return null;
        }

        // names: space-separated; %COMPUTERNAME% stands for this machine's name.
        static bool HasName(XmlElement host, string name)
        {
            foreach (string entry in host.GetAttribute("names").Split(new[] { ' ', '\t', '\r', '\n' },
                StringSplitOptions.RemoveEmptyEntries))
            {
                string hostName = entry == "%COMPUTERNAME%" ? Environment.MachineName : entry;
                if (string.Equals(hostName, name, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }
    }
}
