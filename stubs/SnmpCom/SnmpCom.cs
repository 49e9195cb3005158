// Stand-in for the two COM SNMP type libraries the code uses: SnmpCom (out-of-process server) and
// SnmpComIn (in-process server). Only the walk is called. It hands on to net-snmp's snmpwalk
// (Debian package snmp) and returns each variable as its numeric OID without a leading dot
// ("1.3.6.1.2.1.2.2.1.2.1") and its bare value (strings unquoted, enums and time ticks as numbers).
// A walk that gets no answer (timeout, wrong community, unknown host) throws a COMException with
// snmpwalk's message, as a failed COM call does; an empty subtree gives an empty collection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;

namespace SnmpCom
{
    public class CSnmpIO
    {
        public string Address { get; set; }
        public string ReadCommunity { get; set; }
        public int Retry { get; set; }
        public int Timeout { get; set; }
        public int Version { get; set; }
        public short Port { get; set; }

        public CSnmpIO()
        {
            ReadCommunity = "public";
            Retry = 1;
            Timeout = 5000;
            Version = 1;
            Port = 161;
        }

        public object GetWalk(string oid)
        {
            return SnmpWalker.Walk(Address, ReadCommunity, Retry, Timeout, Version, Port, oid);
        }
    }

    public class CMibObject : SnmpComIn.IMibObject
    {
        public CMibObject(string oid, string value)
        {
            OID = oid;
            Value = value;
        }

        public string OID { get; private set; }
        public string Value { get; private set; }
    }

    public class CMibObjects : SnmpComIn.IMibObjects
    {
        readonly List<CMibObject> _items = new List<CMibObject>();

        internal void Add(CMibObject item)
        {
            _items.Add(item);
        }

        public IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }
    }

    // Runs snmpwalk once and parses its "-On -Oq" output: one "<.oid> <value>" line per variable.
    internal static class SnmpWalker
    {
        static readonly string[] NoValueTexts =
        {
            "No Such Object available",
            "No Such Instance currently exists",
            "No more variables left in this MIB View",
        };

        public static CMibObjects Walk(string address, string community, int retry, int timeoutMs,
            int version, short port, string oid)
        {
            if (string.IsNullOrEmpty(address))
                throw new COMException("SNMP agent address is empty.", unchecked((int)0x80004005));

            double seconds = (timeoutMs > 0 ? timeoutMs : 5000) / 1000.0;
            StringBuilder args = new StringBuilder();
            args.Append("-v ").Append(version == 2 ? "2c" : "1");
            args.Append(" -c ").Append(Quote(community ?? ""));
            args.Append(" -r ").Append(Math.Max(retry, 0).ToString(CultureInfo.InvariantCulture));
            args.Append(" -t ").Append(seconds.ToString("0.###", CultureInfo.InvariantCulture));
            args.Append(" -On -Oq -Oe -Ot -CI ");
            args.Append(Quote(string.Format("{0}:{1}", address, (ushort)port)));
            args.Append(' ').Append(Quote(oid ?? ""));

            ProcessStartInfo psi = new ProcessStartInfo("snmpwalk", args.ToString());
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            psi.RedirectStandardError = true;
            psi.StandardOutputEncoding = Encoding.UTF8;
            psi.EnvironmentVariables["MIBS"] = "";

            string output, error;
            int exitCode;
            using (Process p = Process.Start(psi))
            {
                var errorTask = p.StandardError.ReadToEndAsync();
                output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                error = errorTask.Result.Trim();
                exitCode = p.ExitCode;
            }

            if (exitCode != 0)
            {
                if (error == "")
                    error = "snmpwalk failed with exit code " + exitCode;
                throw new COMException(error.Split('\n')[0].Trim(), unchecked((int)0x80004005));
            }

            return Parse(output);
        }

        static CMibObjects Parse(string output)
        {
            CMibObjects result = new CMibObjects();
            string oid = null;
            string value = null;
            foreach (string raw in output.Split('\n'))
            {
                string line = raw.TrimEnd('\r');
                if (oid != null && IsOpenQuote(value))
                {
                    value = value + "\n" + line;
                    continue;
                }
                if (line.Length > 1 && line[0] == '.' && char.IsDigit(line[1]))
                {
                    Add(result, oid, value);
                    int space = line.IndexOf(' ');
                    oid = space < 0 ? line : line.Substring(0, space);
                    value = space < 0 ? "" : line.Substring(space + 1);
                }
                // Other lines (e.g. "End of MIB") carry no variable.
            }
            Add(result, oid, value);
            return result;
        }

        static void Add(CMibObjects result, string oid, string value)
        {
            if (oid == null)
                return;
            foreach (string text in NoValueTexts)
            {
                if (value.StartsWith(text, StringComparison.Ordinal))
                    return;
            }
            if (value.Length >= 2 && value[0] == '"' && value[value.Length - 1] == '"')
                value = value.Substring(1, value.Length - 2).Replace("\\\"", "\"").Replace("\\\\", "\\");
            result.Add(new CMibObject(oid.TrimStart('.'), value));
        }

        // True while a quoted value has not reached its closing quote (a string holding newlines).
        static bool IsOpenQuote(string value)
        {
            if (value.Length == 0 || value[0] != '"')
                return false;
            if (value.Length == 1)
                return true;
            int backslashes = 0;
            for (int i = value.Length - 2; i > 0 && value[i] == '\\'; i--)
                backslashes++;
            return !(value[value.Length - 1] == '"' && backslashes % 2 == 0);
        }

        static string Quote(string arg)
        {
            StringBuilder sb = new StringBuilder("\"");
            foreach (char c in arg)
            {
                if (c == '"' || c == '\\')
                    sb.Append('\\');
                sb.Append(c);
            }
            return sb.Append('"').ToString();
        }
    }
}

namespace SnmpComIn
{
    public interface ISnmpIO
    {
        string Address { get; set; }
        string ReadCommunity { get; set; }
        int Retry { get; set; }
        int Timeout { get; set; }
        int Version { get; set; }
        short Port { get; set; }
        IMibObjects GetWalk(string oid);
    }

    public interface IMibObjects : IEnumerable
    {
    }

    public interface IMibObject
    {
        string OID { get; }
        string Value { get; }
    }

    public class CSnmpIO : ISnmpIO
    {
        readonly SnmpCom.CSnmpIO _io = new SnmpCom.CSnmpIO();

        public string Address { get { return _io.Address; } set { _io.Address = value; } }
        public string ReadCommunity { get { return _io.ReadCommunity; } set { _io.ReadCommunity = value; } }
        public int Retry { get { return _io.Retry; } set { _io.Retry = value; } }
        public int Timeout { get { return _io.Timeout; } set { _io.Timeout = value; } }
        public int Version { get { return _io.Version; } set { _io.Version = value; } }
        public short Port { get { return _io.Port; } set { _io.Port = value; } }

        public IMibObjects GetWalk(string oid)
        {
            return (SnmpCom.CMibObjects)_io.GetWalk(oid);
        }
    }
}
