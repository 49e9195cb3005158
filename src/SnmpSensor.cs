/*
 * Builds the web catalog tree for an SNMP sensor, turns the nodes a user checks into stored
 * monitoring items, and removes those items again. It also holds a Unix variant of that sensor, a
 * WMI helper for listing, querying and starting or stopping Windows services, and a small SNMP
 * walk abstraction with its connection settings. The catalog tree comes from two sources: the
 * groups and items in the sensor's XML config, and instances found by walking the device over
 * SNMP. Each tree node carries a NodeInfo string, and AddItemsIntoCatalogTree reads that string to
 * tell counters, instances and groups apart. AddMonitoringItem then resolves the node back to its
 * XML item and writes database rows through Sosp.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Management;
using System.Xml;
using System.Runtime.InteropServices;
using TORVINIA.WELTENO.DataStore;
using Telerik.WebControls;
using System.Security.Principal;
using SnmpCom;
using System.Collections.Generic;

/// <summary>
/// Sensor whose catalog groups map to SNMP OID subtrees and whose items are either SNMP get
/// counters or trap filters, stored through Sosp procedures.
/// </summary>
public class SnmpSensor : Sensor
{
    /// <summary>
    /// When true, instance nodes show the walked value followed by the OID suffix in parentheses;
    /// otherwise they show the value alone. The two-argument constructor leaves it false.
    /// </summary>
    protected bool _instWithOid;

    public SnmpSensor(string pluginName, XmlDocument xmlDoc)
        : base(pluginName, xmlDoc)
    {
    }

    public SnmpSensor(string pluginName, XmlDocument xmlDoc, bool instWithOid)
        : base(pluginName, xmlDoc)
    {
        _instWithOid = instWithOid;
    }

    /// <summary>
    /// Returns the same relative page path that UnixSensor returns.
    /// </summary>
    public override string GetEditMonitoringItemPage()
    {
        return "~/Sensor/Snmp/MonitoringInfo.aspx";
    }

    /// <summary>
    /// After the base tree is built, adds a "Traps" folder with one child per trap filter already
    /// stored for this sensor. The folder is added only when at least one such row exists.
    /// </summary>
    public override void BuildCatalogTree(int sensorId, RadTreeView treeView)
    {
        base.BuildCatalogTree(sensorId, treeView);

        // get all snmptraps
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet dsTrap = Sosp.SnmpTrapFilterSelectBySensor(conn, sensorId);
        if( dsTrap.Tables[0].Rows.Count > 0 )
        {
            string groupType = "0";
            string groupImg = "";

            // Without a "Traps" group in the XML config, the folder falls back to type "0" and the
            // trap nodes get no image.
            XmlNode xmlGroup = _xmlConfig.FindFirstChildNode("group", "name", "Traps");
            if( xmlGroup != null )
            {
                groupType = _xmlConfig.GetAttrValue(xmlGroup, "type");
                groupImg = _xmlConfig.GetAttrValue(xmlGroup, "webimg");
            }

            // The folder is tagged "catalog" with id 0, so AddItemsIntoCatalogTree treats trap
            // nodes as group-level counters whose group name is "Traps".
            string nodeValue = NodeInfo.GetNodeInfoString("catalog", 0, groupType);
            RadTreeNode nodeGroup = new RadTreeNode("Traps", nodeValue);
            nodeGroup.ImageUrl = "Common/folder.gif";
            treeView.Nodes.Add(nodeGroup);
            foreach( DataRow row in dsTrap.Tables[0].Rows )
            {
                string itemName = (string) row["tf_name"];
                // The node value contains "counter" and carries the trap filter id, so a checked
                // trap is picked up by AddItemsIntoCatalogTree like any other counter.
                nodeValue = NodeInfo.GetNodeInfoString("counter", (int) row["tf_id"], "snmptrap");
                RadTreeNode nodeTrap = new RadTreeNode(itemName, nodeValue);
                nodeTrap.ImageUrl = groupImg;
                nodeGroup.Nodes.Add(nodeTrap);
            }
            nodeGroup.Expanded = true;
        }
    }

    /// <summary>
    /// Walks every checked node whose value contains "counter", works out its group and optional
    /// instance from its parents, and stores one monitoring item for each. Returns true if at least
    /// one item was added, false if none were checked.
    /// </summary>
    public override bool AddItemsIntoCatalogTree(int sensorId, RadTreeView treeView)
    {
        bool bAdded = false;
        string groupName;
        string instName;
        string counterName;

        foreach( RadTreeNode nodeCounter in treeView.CheckedNodes )
        {
            if( nodeCounter.Value.Contains("counter") )
            {
                counterName = nodeCounter.Text;
                RadTreeNode nodeInstance = nodeCounter.Parent;
                NodeInfo nodeInfo = new NodeInfo(nodeInstance.Value);
                // A counter under an instance sits two levels below its group. A counter placed
                // directly under a group, including a trap under "Traps", is one level below it.
                if( nodeInfo.Type == "instance" )
                {
                    // Packs the display text and the NodeInfo Defined value as "text|defined".
                    // AddSnmpCounter splits this back into the variable suffix and the instance
                    // OID suffix.
                    instName = string.Format("{0}|{1}", nodeInstance.Text, nodeInfo.Defined);
                    RadTreeNode nodeGroup = nodeInstance.Parent;
                    groupName = nodeGroup.Text;
                }
                else
                {
                    instName = "";
                    RadTreeNode nodeGroup = nodeCounter.Parent;
                    groupName = nodeGroup.Text;
                }
                AddMonitoringItem(sensorId, groupName, instName, counterName);
                bAdded = true;
            }
        }
        return bAdded;
    }

    /// <summary>
    /// Rebuilds the full catalog from the XML groups, walking the sensor's device over SNMP for
    /// each group that names a key. If any walk fails, it sets errorMsg and leaves the tree empty.
    /// If the sensor has no device row, nothing is added and errorMsg stays empty.
    /// </summary>
    public override void BuildCatalogTreeWithAllInstances(int sensorId, RadTreeView treeView, out string errorMsg)
    {
        errorMsg = "";

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Sosp.DeviceSelectBySensor(conn, sensorId);
        if( ds.Tables[0].Rows.Count > 0 )
        {
            // Only the first device row is used for the host name and the connection settings.
            DataRow rowDevice = ds.Tables[0].Rows[0];

            string ip = (string) rowDevice["device_hostname"];
            SnmpConnConfig connConfig = GetSnmpConnConfig(sensorId, rowDevice);

            SnmpIO snmpIo = SnmpIO.Create();
            snmpIo.Address = ip;
            snmpIo.ReadCommunity = connConfig.ReadCommunity;
            snmpIo.Retry = connConfig.Retry; 
            snmpIo.Timeout = connConfig.Timeout;
            snmpIo.Version = connConfig.Version;
            // The cast is unchecked by default, so a configured port above 32767 would wrap to a
            // negative short.
            snmpIo.Port = (short)connConfig.Port;

            bool bErrorOccurred = false;
            GetExtConfig(sensorId);

            // Once a walk has failed, the remaining groups are skipped.
            for( int i = 0; i < _xmlConfig.RootNode.ChildNodes.Count && !bErrorOccurred; ++i )
            {
                XmlNode groupNode = _xmlConfig.RootNode.ChildNodes[i];
                if( groupNode.Name == "group" )
                {
                    string groupName = _xmlConfig.GetAttrValue(groupNode, "name");
                    string ns = _xmlConfig.GetAttrValue(groupNode, "namespace");
                    string key = _xmlConfig.GetAttrValue(groupNode, "key");
                    // The walk root is namespace and key joined by a dot, for example "1.2" and
                    // "3" give "1.2.3".
                    ns = ns + "." + key;
                    string webImg = _xmlConfig.GetAttrValue(groupNode, "webimg", "folder.gif");

                    string nodeValue = NodeInfo.GetNodeInfoString("catalog");
                    RadTreeNode nodeGroup = new RadTreeNode(groupName, nodeValue);
                    nodeGroup.ImageUrl = "Common/folder.gif";
                    treeView.Nodes.Add(nodeGroup);

                    CounterItemList counterItems = GetCounterItemList(groupName);

                    // Because ns always contains at least the joining dot, the choice depends on
                    // key. A group with an empty key gets its counters directly under the group
                    // node, with no walk.
                    if( ns != "" && key != "" && !bErrorOccurred )
                    {
                        try
                        {
                            SnmpIO.MibObjects walk = snmpIo.GetWalk(ns);
                            foreach( SnmpIO.MibObject mibObj in walk )
                            {
                                if( InstanceFilter(sensorId, ns, mibObj.OID) )
                                {
                                    string instName = mibObj.OID.Substring(ns.Length + 1);
                                    nodeValue = NodeInfo.GetNodeInfoString("instance", 0, instName);
                                    string nodeText = "";
                                    if( _instWithOid )
                                    {
                                        nodeText = string.Format("{0} ({1})", mibObj.Value, instName);
                                    }
                                    else
                                    {
                                        nodeText = mibObj.Value;
                                    }
                                    RadTreeNode nodeInst = new RadTreeNode(nodeText, nodeValue);
                                    nodeInst.ImageUrl = webImg;
                                    nodeGroup.Nodes.Add(nodeInst);
                                    // Every instance receives the group's complete counter list,
                                    // so one counter name can appear under many instances.
                                    BuildCounters(counterItems, nodeInst);
                                }
                            } // for each instance
                        }
                        catch( Exception x )
                        {
                            // Records only the first failing group and its exception message.
                            errorMsg = string.Format("group({0}): {1}", groupName, x.Message);
                            bErrorOccurred = true;
                        }
                    }
                    else
                    {
                        BuildCounters(counterItems, nodeGroup);
                    }

                    nodeGroup.Expanded = true;
                }
            }

            if( bErrorOccurred )
            {
                // Clears every node in the view, including nodes added by the base tree and by
                // groups that had already succeeded.
                treeView.Nodes.Clear();
            }
        }
    }

    /// <summary>
    /// Chooses SNMP communities, version and port either from the sensor row or from the device
    /// row. Timeout and retry always come from the SnmpConnConfig defaults, which are read from
    /// appSettings. If the sensor row is missing, all values stay at those defaults.
    /// </summary>
    protected SnmpConnConfig GetSnmpConnConfig(int sensorId, DataRow rowDevice)
    {
        SnmpConnConfig connConfig = new SnmpConnConfig();
        int flag = 1; // inherit SNMP connection setting from device

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet dsSensor = Sosp.SensorSelectById(conn, sensorId);
        if( dsSensor.Tables[0].Rows.Count > 0 )
        {
            DataRow rowSensor = dsSensor.Tables[0].Rows[0];
            // Any stored value other than 1 makes the sensor's own SNMP columns take precedence
            // over the device's.
            flag = (int)rowSensor["snmp_device_flag"];

            if (flag != 1)
            {
                connConfig.ReadCommunity = (string)rowSensor["snmp_read_community"];
                connConfig.WriteCommunity = (string)rowSensor["snmp_write_community"];
                connConfig.Version = (int)rowSensor["snmp_version"];
                connConfig.Port = (int)rowSensor["snmp_port"];
            }
            else
            {
                connConfig.ReadCommunity = (string)rowDevice["snmp_read_community"];
                connConfig.WriteCommunity = (string)rowDevice["snmp_write_community"];
                connConfig.Version = (int)rowDevice["snmp_version"];
                connConfig.Port = (int)rowDevice["snmp_port"];
            }
        }

        return connConfig;
    }

    /// <summary>
    /// Adds one child node per counter item under the given group or instance node. The node values
    /// carry only the "counter" tag and no id.
    /// </summary>
    protected void BuildCounters(CounterItemList counterItemList, RadTreeNode parentNode)
    {
        foreach( CounterItem counterItem in counterItemList )
        {
            RadTreeNode nodeCounter = new RadTreeNode(counterItem.Name, NodeInfo.GetNodeInfoString("counter"));
            // Every item type, including "snmpget", gets the same counter icon.
            switch( counterItem.ItemType )
            {
                case "snmpget":
                default:
                    nodeCounter.ImageUrl = "Common/counter.gif";
                    break;
            }
            parentNode.Nodes.Add(nodeCounter);
        }
    }

    /// <summary>
    /// Builds the OID to poll from the item's "oid" attribute, which may hold several OIDs
    /// separated by ';'. Each OID gets the instance suffix, or ".0" when there is no instance.
    /// Subclasses may override this to derive OIDs differently.
    /// </summary>
    protected virtual string GetInstanceOid(int sensorId, XmlNode itemNode, string instIndex)
    {
        string oid = "";
        if( instIndex != "" )
        {
            oid = _xmlConfig.GetAttrValue(itemNode, "oid");
            if( oid.IndexOf(";") == -1 )
            {
                oid = oid + "." + instIndex;
            }
            else
            {
                // For a list, each part gets the suffix and a trailing ';'. For example, "1.2;1.3"
                // with instance "5" gives "1.2.5;1.3.5;", while a single "1.2" gives "1.2.5" with
                // no ';'.
                string[] oidArray = oid.Split(';');
                oid = "";
                foreach( string o in oidArray )
                {
                    oid = oid + o + "." + instIndex + ";";
                }
            }
        }
        else
        {
            oid = _xmlConfig.GetAttrValue(itemNode, "oid");
            if( oid.IndexOf(";") == -1 )
            {
                // An empty instance addresses the scalar instance ".0" of the OID, for example
                // "1.2" becomes "1.2.0".
                oid = oid + ".0";
            }
            else
            {
                string[] oidArray = oid.Split(';');
                oid = "";
                foreach( string o in oidArray )
                {
                    oid = oid + o + ".0;";
                }
            }
        }
        return oid;
    }

    /// <summary>
    /// Override point for skipping walked instances; this class accepts every instance.
    /// </summary>
    protected virtual bool InstanceFilter(int sensorId, string baseOid, string instOid)
    {
        return true;
    }

    /// <summary>
    /// Looks up the group and the item by name in the XML config and dispatches on the item's
    /// "type" attribute. If the group or item is missing, or the type is neither "snmpget" nor
    /// "snmptrap", nothing is stored.
    /// </summary>
    protected override void AddMonitoringItem(int sensorId, string groupName, string instanceName, string counterName)
    {
        XmlNode xmlGroup = _xmlConfig.FindFirstChildNode("group", "name", groupName);
        if( xmlGroup != null )
        {
            // The group's "type" attribute must be an integer string, or int.Parse throws before
            // anything is written.
            int groupType = int.Parse(_xmlConfig.GetAttrValue(xmlGroup, "type"));
            XmlNode xmlItem = _xmlConfig.FindFirstChildNode(xmlGroup, "item", "name", counterName);
            if( xmlItem != null )
            {
                string itemType = _xmlConfig.GetAttrValue(xmlItem, "type");
                switch( itemType )
                {
                    case "snmpget":
                        AddSnmpCounter(sensorId, groupName, groupType, xmlItem, instanceName);
                        break;
                    case "snmptrap":
                        AddSnmpTrap(sensorId, groupName, groupType, xmlItem);
                        break;
                    default:
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Deletes a stored item by id according to its type, without a transaction. Unknown types are
    /// ignored, and the connection is closed either way.
    /// </summary>
    protected override void RemoveMonitoringItem(string itemType, int itemId)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();
            switch( itemType )
            {
                case "snmpget":
                    Sosp.SnmpGetDeleteById(conn, null, itemId);
                    break;
                case "snmptrap":
                    Sosp.SnmpTrapFilterDeleteById(conn, null, itemId);
                    break;
                default:
                    break;
            }
        }
        finally
        {
            conn.Close();
        }
    }

    /// <summary>
    /// Stores one SNMP get item together with its catalog linkage. When instName is given in
    /// "text|suffix" form, the OID and variable name become instance-specific and an instance
    /// catalog row is added.
    /// </summary>
    protected void AddSnmpCounter(int sensorId, string groupName, int groupType, XmlNode xmlItemNode, string instName)
    {
        string index = "";
        string oid = "";
        string item_inst = "";
        string item_name = _xmlConfig.GetAttrValue(xmlItemNode, "name");
        string item_var = _xmlConfig.GetAttrValue(xmlItemNode, "variable");
        if( instName != "" )
        {
            // Expects exactly one '|' separator. A value without one makes s[1] throw
            // IndexOutOfRangeException.
            string[] s = instName.Split('|');
            index = s[0];
            item_inst = s[1];
            oid = GetInstanceOid(sensorId, xmlItemNode, item_inst);
            // The variable name is made unique per instance by appending the display text, for
            // example "cpu" with text "eth0" gives "cpu_eth0".
            item_var = item_var + "_" + index;
        }
        else
        {
            oid = GetInstanceOid(sensorId, xmlItemNode, "");
        }
        string oidText = _xmlConfig.GetAttrValue(xmlItemNode, "oidtext");
        // The datatype, cmpmethod and scale attributes are parsed before the connection opens, so
        // a malformed value throws without touching the database.
        int dtype = int.Parse(_xmlConfig.GetAttrValue(xmlItemNode, "datatype"));
        int cmptype = int.Parse(_xmlConfig.GetAttrValue(xmlItemNode, "cmpmethod"));
        string unit = _xmlConfig.GetAttrValue(xmlItemNode, "unit");
        double scale = double.Parse(_xmlConfig.GetAttrValue(xmlItemNode, "scale"));

        // The item row, catalog row and link row are written in one transaction. On a SqlException
        // all of them are rolled back and the error is passed on to the caller.
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        SqlTransaction tran = null;
        int newItemId = 0;
        int newCatId = 0;
        int maxType = 0;
        try
        {
            conn.Open();
            tran = conn.BeginTransaction();
            Sosp.SnmpGetInsert(conn, tran, sensorId, item_name, item_var, oid,
                oidText, index, dtype, cmptype, unit, scale, out newItemId);
            // If the insert reports no new id, no catalog rows are written, and the empty
            // transaction is still committed.
            if( newItemId > 0 )
            {
                if( instName == "" )
                {
                    Sosp.ItemCatalogInsert(conn, tran, sensorId, groupType, groupName, 0, out newCatId);
                    Sosp.ItemCatSnmpGetInsert(conn, tran, newCatId, newItemId);
                }
                else
                {
                    Sosp.ItemCatalogInsert(conn, tran, sensorId, groupType, groupName, 0, out newCatId);
                    // The instance catalog row takes the next type after the current maximum for
                    // this group type. The item is linked to that instance row (newCatId is
                    // overwritten), not to the group row inserted just before it.
                    Sosp.ItemCatalogGetMaxType(conn, tran, sensorId, groupType, out maxType);
                    // The instance suffix must parse as an integer, so a multi-part suffix such as
                    // "1.2" throws FormatException, which the SqlException handler does not catch.
                    Sosp.ItemCatalogInsertInst(conn, tran, sensorId, groupType, maxType + 1, index, int.Parse(item_inst), out newCatId);
                    Sosp.ItemCatSnmpGetInsert(conn, tran, newCatId, newItemId);
                }
            }
            tran.Commit();
        }
        catch( SqlException )
        {
            if( tran != null ) tran.Rollback();
            throw;
        }
        finally
        {
            conn.Close();
        }
    }

    /// <summary>
    /// Stores a trap filter row holding only the item's name and OID. BuildCatalogTree later lists
    /// that row under the "Traps" folder.
    /// </summary>
    protected void AddSnmpTrap(int sensorId, string groupName, int groupType, XmlNode xmlItemNode)
    {
        string item_name = _xmlConfig.GetAttrValue(xmlItemNode, "name");
        string item_oid = _xmlConfig.GetAttrValue(xmlItemNode, "oid");
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        int newItemId = 0;
        try
        {
            conn.Open();
            Sosp.SnmpTrapFilterInsert(conn, null, sensorId, item_name, item_oid, out newItemId);
        }
        finally
        {
            conn.Close();
        }
    }
}

/// <summary>
/// SNMP sensor built with instWithOid left false, so instance nodes show only the walked value.
/// </summary>
public class UnixSensor : SnmpSensor
{
    /// <summary>
    /// snmp sensor类
    /// </summary>
    /// <param name="pluginName"></param>
    /// <param name="xmlDoc"></param>
    public UnixSensor(string pluginName, XmlDocument xmlDoc)
        : base(pluginName, xmlDoc)
    {
    }

    public override string GetEditMonitoringItemPage()
    {
        return "~/Sensor/Snmp/MonitoringInfo.aspx";
    }
}

/// <summary>
/// Reads and controls Windows services on a server through WMI Win32_Service. Each operation first
/// passes the stored credentials to WMI, and if WMI rejects credentials for a local connection, it
/// retries once without them while impersonating the user through LogonUser.
/// </summary>
public class Win32Service
{
    string _domain;
    string _authority;
    string _server;
    string _user;
    string _password;

    [DllImport("advapi32.dll")]
    public static extern bool LogonUser(
        string lpszUsername,
        string lpszDomain,
        string lpszPassword,
        int dwLogonType,
        int dwLogonProvider,
        out IntPtr phToken
        );

    [DllImport("Kernel32.dll")]
    public static extern int GetLastError();

    public Win32Service(string domain, string server, string user, string password)
    {
        _domain = domain;
        // A null authority lets WMI use its default authentication; otherwise the domain is given
        // in the NTLM authority form.
        _authority = domain == "" ? null : "ntlmdomain:" + domain;
        _server = server;
        _user = user;
        _password = password;
    }

    /// <summary>
    /// Returns a table with the same four columns as GetServices but no rows.
    /// </summary>
    public DataTable GetEmptyServices()
    {
        DataTable dt = new DataTable();
        dt.Columns.Add("Name");
        dt.Columns.Add("DisplayName");
        dt.Columns.Add("Description");
        dt.Columns.Add("State");

        return dt;
    }

    /// <summary>
    /// Returns one row per Win32_Service instance with name, display name, description and state.
    /// The loop makes at most two attempts.
    /// </summary>
    public DataTable GetServices()
    {
        string authority = _authority; ;
        string user = _user;
        string password = _password;

        DataTable dt = new DataTable();
        dt.Columns.Add("Name");
        dt.Columns.Add("DisplayName");
        dt.Columns.Add("Description");
        dt.Columns.Add("State");

        int n = 1;
        while( n <= 2 )
        {
            WindowsImpersonationContext ctx = null;
            try
            {
                // user is non-null on the first attempt only when credentials were supplied. After
                // a LocalCredentials failure it is null, so the retry logs on with the stored
                // account and impersonates it.
                if( user == null )
                {
                    WindowsIdentity identity = GetAdminIdentity(_user, _password, _domain);
                    ctx = identity.Impersonate();
                }

                ManagementScope scope = GetScope(authority, _server, user, password);
                // A timeout of TimeSpan.MaxValue makes the object fetch wait without limit.
                ObjectGetOptions ops = new ObjectGetOptions(null, TimeSpan.MaxValue, true);
                ManagementClass m = new ManagementClass(scope, new ManagementPath("Win32_Service"), ops);
                ManagementObjectCollection servs = m.GetInstances();
                foreach( ManagementObject serv in servs )
                {
                    DataRow dr = dt.NewRow();
                    dr["Name"] = serv.GetPropertyValue("Name").ToString();
                    dr["DisplayName"] = serv.GetPropertyValue("DisplayName").ToString();
                    object desc = serv.GetPropertyValue("Description");
                    // Description may be null in WMI, so it is stored as an empty string.
                    dr["Description"] = (desc == null) ? "" : desc.ToString();
                    dr["State"] = serv.GetPropertyValue("State").ToString();
                    dt.Rows.Add(dr);
                }

                break;
            }
            catch( ManagementException me )
            {
                ++n;

                // LocalCredentials means WMI refuses explicit credentials on a local connection.
                // Clearing them makes the next pass connect as the impersonated identity. Any
                // other WMI error is rethrown.
                if( me.ErrorCode == ManagementStatus.LocalCredentials )
                {
                    password = null;
                    user = null;
                    authority = null;
                }
                else
                {
                    throw me;
                }
            }
            catch( Exception ex )
            {
                throw ex;
            }
            finally
            {
                // Impersonation is undone whether the attempt succeeded or threw.
                if( ctx != null ) ctx.Undo();
            }
        }
        return dt;
    }

    /// <summary>
    /// Invokes StartService or StopService on the named service and returns the method's return
    /// value as an integer. If both attempts fail with LocalCredentials, the result stays 0.
    /// </summary>
    public int ControlServices(string serviceName, bool start)
    {
        string authority = _authority; ;
        string user = _user;
        string password = _password;

        int resultCode = 0;
        int n = 1;
        while( n <= 2 )
        {
            WindowsImpersonationContext ctx = null;
            try
            {
                if( user == null )
                {
                    WindowsIdentity identity = GetAdminIdentity(_user, _password, _domain);
                    ctx = identity.Impersonate();
                }

                ManagementScope scope = GetScope(authority, _server, user, password);
                // The name is escaped because it sits inside single quotes in the WMI object path
                // key.
                ManagementPath path = new ManagementPath("Win32_Service.Name='" + EscapeWmiValue(serviceName) + "'");
                ObjectGetOptions opt = new ObjectGetOptions(null, TimeSpan.MaxValue, true);
                ManagementObject serv = new ManagementObject(scope, path, opt);
                object[] parms = new object[] { };
                object result = serv.InvokeMethod(start ? "StartService" : "StopService", parms);
                resultCode = int.Parse(result.ToString());
                break;
            }
            catch( ManagementException me )
            {
                ++n;

                if( me.ErrorCode == ManagementStatus.LocalCredentials )
                {
                    password = null;
                    user = null;
                    authority = null;
                }
                else
                {
                    throw me;
                }
            }
            catch( Exception ex )
            {
                throw ex;
            }
            finally
            {
                // Impersonation is undone whether the attempt succeeded or threw.
                if( ctx != null ) ctx.Undo();
            }
        }
        return resultCode;
    }

    /// <summary>
    /// Opens a WMI connection to root\CIMv2 with the caller's levels to check that the credentials
    /// work. No impersonation is used here. If the second attempt also reports LocalCredentials,
    /// the loop ends and the method returns without throwing.
    /// </summary>
    public void ConnectTest(string authority, string server, string account, string password,
        int imperLevel, int authLevel)
    {
        int n = 1;
        while( n <= 2 )
        {
            try
            {
                ManagementScope scope = GetManagementScope(server, @"root\CIMv2",
                    authority, account, password, authLevel, imperLevel);
                scope.Connect();
                break;
            }
            catch( ManagementException me )
            {
                ++n;

                if( me.ErrorCode == ManagementStatus.LocalCredentials )
                {
                    password = null;
                    account = null;
                    authority = null;
                }
                else
                {
                    throw me;
                }
            }
            catch( Exception ex )
            {
                throw ex;
            }
        }
    }

    /// <summary>
    /// Returns the State property of the named service, using the same two-attempt scheme as
    /// GetServices. If both attempts fail with LocalCredentials, it returns an empty string.
    /// </summary>
    public string GetServiceStatus(string serviceName)
    {
        string authority = _authority;
        string user = _user;
        string password = _password;

        string state = "";

        int n = 1;
        while( n <= 2 )
        {
            WindowsImpersonationContext ctx = null;
            try
            {
                if( user == null )
                {
                    WindowsIdentity identity = GetAdminIdentity(_user, _password, _domain);
                    ctx = identity.Impersonate();
                }

                ManagementScope scope = GetScope(authority, _server, user, password);
                ManagementPath path = new ManagementPath("Win32_Service.Name='" + EscapeWmiValue(serviceName) + "'");
                ObjectGetOptions opt = new ObjectGetOptions(null, TimeSpan.MaxValue, true);
                ManagementObject serv = new ManagementObject(scope, path, opt);

                state = serv.GetPropertyValue("State").ToString();

                break;
            }
            catch( ManagementException me )
            {
                ++n;

                if( me.ErrorCode == ManagementStatus.LocalCredentials )
                {
                    password = null;
                    user = null;
                    authority = null;
                }
                else
                {
                    throw me;
                }
            }
            catch( Exception ex )
            {
                throw ex;
            }
            finally
            {
                // Impersonation is undone whether the attempt succeeded or threw.
                if( ctx != null ) ctx.Undo();
            }
        }
        return state;
    }

    /// <summary>
    /// Doubles each backslash and then escapes each single quote, for example "a'b\c" becomes
    /// "a\'b\\c". The order matters, because escaping quotes first would have their added
    /// backslashes doubled. A null value stays null.
    /// </summary>
    private static string EscapeWmiValue(string value)
    {
        if( value == null ) return null;
        return value.Replace("\\", "\\\\").Replace("'", "\\'");
    }

    /// <summary>
    /// Builds a root\cimv2 scope with Impersonate level and default authentication for the given
    /// credentials.
    /// </summary>
    protected ManagementScope GetScope(string authority, string server, string user, string password)
    {
        ConnectionOptions options = new ConnectionOptions(
            "MS_409", user, password, authority, ImpersonationLevel.Impersonate, AuthenticationLevel.Default,
            true, null, TimeSpan.MaxValue
        );

        // The comparison ignores case, so "LocalHost" also maps to the local machine path ".".
        if( server.ToLower() == "localhost" ) server = ".";
        string url = string.Format(@"\\{0}\root\cimv2", server);
        return new ManagementScope(url, options);
    }

    /// <summary>
    /// Logs the account on through LogonUser and wraps the resulting token in a WindowsIdentity for
    /// impersonation.
    /// </summary>
    protected WindowsIdentity GetAdminIdentity(string user, string password, string domain)
    {
        IntPtr hToken;
        int iEc = 0;
        bool bLoggedOn = LogonUser(user, domain, password, 3, 0, out hToken);
        if( !bLoggedOn ) iEc = GetLastError();
        // An exception with the resource's invalid-password message is thrown only when logon
        // fails and the last error code is nonzero.
        if( iEc != 0 )
        {
            throw new Exception(Resources.Welteno.InvalidPassword);
        }
        return new WindowsIdentity(hToken);
    }

    /// <summary>
    /// Builds a scope for any namespace, casting the integer levels directly to the WMI enums, so
    /// the caller must pass values defined by those enums.
    /// </summary>
    protected ManagementScope GetManagementScope(string server, string namespacePath,
        string authority, string username, string password, int authLevel, int imperLevel)
    {
        ConnectionOptions options = new ConnectionOptions();
        options.Authority = authority;
        options.Username = username;
        options.Password = password;
        options.Authentication = (AuthenticationLevel)authLevel;
        options.Impersonation = (ImpersonationLevel)imperLevel;

        ManagementPath path = new ManagementPath(string.Format(@"\\{0}\{1}", server, namespacePath));
        return new ManagementScope(path, options);
    }
}

/// <summary>
/// Holds SNMP connection settings and performs subtree walks. The base GetWalk returns null, so a
/// usable instance must come from a subclass chosen by Create.
/// </summary>
public class SnmpIO
{
    private string _readCommunity;
    private string _writeCommunity;
    private string _address;
    private int _retry;
    private int _timeout;
    private int _version;
    private short _port;

    /// <summary>
    /// One walked variable: its full OID and its value as text.
    /// </summary>
    public class MibObject
    {
        string _oid;
        string _value;

        public MibObject(string oid, string value)
        {
            _oid = oid;
            _value = value;
        }

        public string OID { get { return _oid; } set { _oid = value; } }

        public string Value { get { return _value; } set { _value = value; } }
    }

    /// <summary>
    /// List of walk results, starting with room for 64 entries and growing as needed.
    /// </summary>
    public class MibObjects : List<MibObject>
    {
        public MibObjects()
            : base(64)
        {

        }
    }

    /// <summary>
    /// Picks the implementation from the "64bit" appSetting. Only the exact string "on" selects
    /// SnmpIOLocalServer; any other value, or a missing key, selects SnmpIOInProc.
    /// </summary>
    public static SnmpIO Create()
    {
        if( System.Configuration.ConfigurationManager.AppSettings["64bit"] == "on" )
        {
            return new SnmpIOLocalServer();
        }
        else
        {
            return new SnmpIOInProc();
        }
    }

    /// <summary>
    /// Defaults: one retry, timeout 5000, version 1 and UDP port 161, the standard SNMP agent port.
    /// </summary>
    public SnmpIO()
    {
        _retry = 1;
        _timeout = 5000;
        _version = 1;
        _port = 161;
    }

    public string ReadCommunity { get { return _readCommunity; } set { _readCommunity = value; } }
    public string WriteCommunity { get { return _writeCommunity; } set { _writeCommunity = value; } }
    public string Address { get { return _address; } set { _address = value; } }
    public int Retry { get { return _retry; } set { _retry = value; } }
    public int Timeout { get { return _timeout; } set { _timeout = value; } }
    public int Version { get { return _version; } set { _version = value; } }
    public short Port { get { return _port; } set { _port = value; } }

    public virtual MibObjects GetWalk(string oid) { return null; }

}

/// <summary>
/// Performs walks through the SnmpCom CSnmpIO component, creating a new component for each call.
/// </summary>
public class SnmpIOLocalServer : SnmpIO
{
    public SnmpIOLocalServer()
    {
    }

    public override MibObjects GetWalk(string oid)
    {
        SnmpCom.CSnmpIO snmpIo = new SnmpCom.CSnmpIO();
        snmpIo.Address = Address;
        snmpIo.ReadCommunity = ReadCommunity;
        snmpIo.Retry = Retry;
        snmpIo.Timeout = Timeout;
        snmpIo.Version = Version;
        snmpIo.Port = Port;
        MibObjects mibObjes = new MibObjects();
        // The settings are copied onto the component before the walk, and each result is converted
        // into a MibObject so callers never see SnmpCom types.
        SnmpCom.CMibObjects walk = (SnmpCom.CMibObjects)snmpIo.GetWalk(oid);
        foreach( SnmpCom.CMibObject mibObj in walk )
        {
            mibObjes.Add(new MibObject(mibObj.OID, mibObj.Value));
        }
        return mibObjes;
    }
}

/// <summary>
/// Plain settings holder that GetSnmpConnConfig fills from the sensor or device row.
/// </summary>
public class SnmpConnConfig
{
    public string ReadCommunity;
    public string WriteCommunity;
    public int Timeout;
    public int Retry;
    public int Port;
    public int Version;

    public SnmpConnConfig()
    {
        ReadCommunity = "public";
        WriteCommunity = "public";
        // Timeout and retry must exist in appSettings as integers; otherwise int.Parse throws and
        // the constructor fails.
        Timeout = int.Parse(System.Configuration.ConfigurationManager.AppSettings["SnmpTimeout"]);
        Retry = int.Parse(System.Configuration.ConfigurationManager.AppSettings["SnmpRetry"]);
        Port = 161;
        Version = 1;
    }
}
