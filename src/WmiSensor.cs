/*
 * Builds a checkable tree of WMI groups, instances and counters for a sensor's device, and stores
 * the counters a user checks as monitoring rows. BuildCatalogTreeWithAllInstances reads the
 * device's host and WMI credentials from the database and walks the "group" nodes of the plugin
 * XML config. For each group that names a class, it queries WMI for instances and hangs counter
 * nodes under each one through BuildCounters. AddItemsIntoCatalogTree reads checked "counter"
 * nodes back, taking group and instance from their parent nodes, and AddMonitoringItem sends each
 * item by its XML "type" to one of three insert methods. The node values "catalog", "instance" and
 * "counter" form the contract between building the tree and reading it back.
 */
using System;
using System.Collections;
using System.Data;
using System.Xml;
using System.Data.SqlClient;
using System.Management;        // for WMI
using TORVINIA.WELTENO.DataStore;
using TORVINIA.WELTENO.Crypt;
using Telerik.WebControls;

/// <summary>
/// Relies on the inherited _xmlConfig, GetExtConfig and GetCounterItemList, and overrides the base
/// hooks for adding, removing and resolving items.
/// </summary>
public class WmiSensor : Sensor
{
	public WmiSensor(string pluginName, XmlDocument xmlDoc)
        : base(pluginName, xmlDoc)
    {
    }
    
    public override string GetEditMonitoringItemPage()
    {
        return "~/Sensor/Wmi/MonitoringInfo.aspx";
    }
    
    public override bool AddItemsIntoCatalogTree(int sensorId, RadTreeView treeView)
    {
        bool ret = false;
        
        // Only nodes whose Value is "counter" are used; checked catalog or instance nodes are
        // skipped, because each counter node's ancestors already identify its group and instance.
        foreach (RadTreeNode node in treeView.CheckedNodes)
        {
            if (node.Value == "counter")
            {
                string counterName = node.Text;
                string groupName, instanceName;
                // A counter under an instance has the group as its grandparent; a counter placed
                // straight under a group gets an empty instance name.
                if (node.Parent.Value == "instance")
                {
                    // instance item
                    RadTreeNode instanceNode = node.Parent;
                    instanceName = instanceNode.Text;
                    RadTreeNode groupNode = instanceNode.Parent;
                    groupName = groupNode.Text;
                }
                else
                {
                    instanceName = "";
                    RadTreeNode groupNode = node.Parent;
                    groupName = groupNode.Text;
                }
                AddMonitoringItem(sensorId, groupName, instanceName, counterName);
                // Becomes true once any counter is passed on, whether or not AddMonitoringItem
                // finds it in the config and writes rows.
                ret = true;
            }
        }
        
        return ret;
    }
    
    public override void BuildCatalogTreeWithAllInstances(int sensorId, RadTreeView treeView, out string errorMsg)
    {
        errorMsg = "";
        
        using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
        {
            DataSet dsDevice = Sosp.DeviceSelectBySensor(conn, sensorId);
            // Only the first device row for the sensor is used; with no row the tree stays
            // untouched and errorMsg stays empty.
            if (dsDevice.Tables[0].Rows.Count > 0)
            {
                DataRow drow = dsDevice.Tables[0].Rows[0];
                string server = (string)drow["device_hostname"];
                string authority = (string)drow["wmi_authority"];
                string username = (string)drow["wmi_user_name"];
                // The password is stored encrypted and is decrypted here before it is handed to
                // WMI.
                string password = CryptPassword.Decrypt((string)drow["wmi_user_pwd"]);
                int authLevel = (int)drow["wmi_auth_level"];
                int imperLevel = (int)drow["wmi_imper_level"];

                // Read once and passed to every GetInstances call, so overrides can narrow the
                // instance query.
                string extConfig = GetExtConfig(sensorId);
                
                XmlNode nodeConfig = _xmlConfig.RootNode;
                for (int i=0; i<nodeConfig.ChildNodes.Count; i++)
                {
                    XmlNode nodeGroup = nodeConfig.ChildNodes[i];
                    // Child nodes other than "group" elements, such as comments, are skipped.
                    if (nodeGroup.Name == "group")
                    {
                        string groupName = _xmlConfig.GetAttrValue(nodeGroup, "name");
                        string npSpace = _xmlConfig.GetAttrValue(nodeGroup, "namespace");
                        string className = _xmlConfig.GetAttrValue(nodeGroup, "class");
                        string keyName = _xmlConfig.GetAttrValue(nodeGroup, "key");
                        // Falls back to "folder.gif" when the attribute is absent. It applies to
                        // instance nodes only; the catalog node always uses Common/folder.gif.
                        string webimg = _xmlConfig.GetAttrValue(nodeGroup, "webimg", "folder.gif");
                        string typeStr = _xmlConfig.GetAttrValue(nodeGroup, "type");
                        
                        RadTreeNode nodeCatalog = new RadTreeNode(groupName, "catalog");
                        nodeCatalog.ImageUrl = @"Common/folder.gif";
                        // The catalog node is added before WMI is queried, so a failing group
                        // still appears unless the whole tree is cleared at the end.
                        treeView.Nodes.Add(nodeCatalog);
                        
                        CounterItemList itemList = GetCounterItemList(groupName);
                        
                        // A group with no class has no instances, and its counters go straight
                        // under the catalog node.
                        if (className != "")
                        {
                            // At most two tries, and setting attempt to 3 exits the loop. If the
                            // first try fails with LocalCredentials, the credentials are cleared
                            // and attempt 2 runs; any error on attempt 2 ends the loop.
                            int attempt = 1;
                            while (attempt <= 2)
                            {
                                try
                                {
                                    // The scope is rebuilt on every try so that a retry picks up
                                    // the cleared credentials.
                                    ManagementScope scope = GetManagementScope(server, npSpace, authority, username, 
                                        password, authLevel, imperLevel);
                                    ManagementObjectCollection instances = GetInstances(sensorId, scope, className, extConfig);
                                    ArrayList instanceNames = new ArrayList();
                                    foreach (ManagementObject obj in instances)
                                    {
                                        // The group's key property names each instance and is cast
                                        // to string.
                                        instanceNames.Add((string)obj[keyName]);
                                    }
                                    
                                    IComparer comparer = new myStringCompClass();
                                    // Sorted with myStringCompClass before nodes are added, so
                                    // tree order follows that comparer and not the order WMI
                                    // returns.
                                    instanceNames.Sort(comparer);
                                    foreach (string name in instanceNames)
                                    {
                                        string instName = name;
                                        // Groups of type "5" skip the two named system entries,
                                        // and groups of type "6" skip the loopback interface by
                                        // name.
                                        if (typeStr == "5")
                                        {
                                            // skip system pseudo processes
                                            if (instName == "System Idle Process" || instName == "System")
                                            {
                                                continue;
                                            }
                                        }
                                        else if (typeStr == "6" && instName == "MS TCP Loopback interface")
                                        {
                                            continue;
                                        }
                                        
                                        RadTreeNode instanceNode = new RadTreeNode(instName, "instance");
                                        instanceNode.ImageUrl = webimg;
                                        nodeCatalog.Nodes.Add(instanceNode);
                                        // Each instance node gets its own set of counter nodes,
                                        // built from the same item list.
                                        BuildCounters(itemList, instanceNode);
                                    }
                                    attempt = 3;
                                }
                                catch (ManagementException mex)
                                {
                                    // Only attempt 1 retries. A second LocalCredentials error
                                    // falls through to the final branch and is reported as an
                                    // error.
                                    if (mex.ErrorCode == ManagementStatus.LocalCredentials && attempt == 1)
                                    {
                                        // local connection does not accept credentials, retry without them
                                        password = null;
                                        username = null;
                                        authority = null;
                                        attempt++;
                                    }
                                    else if (mex.ErrorCode == ManagementStatus.NotFound)
                                    {
                                        // NotFound ends the group silently; any instance nodes
                                        // already added stay, and no error is recorded.
                                        attempt = 3;
                                    }
                                    else
                                    {
                                        // Carries the group name and the WMI status code so the
                                        // caller can tell which group failed.
                                        errorMsg = string.Format("group({0}): {1}({2})", groupName, mex.Message, mex.ErrorCode);
                                        attempt = 3;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    errorMsg = string.Format("group({0}): {1}", groupName, ex.Message);
                                    attempt = 3;
                                }
                            }
                            
                            if (errorMsg != "")
                            {
                                // The first failing group stops processing of every later group.
                                break;
                            }
                        }
                        else
                        {
                            BuildCounters(itemList, nodeCatalog);
                        }
                        
                        // Expanded so the group's instances or counters show when the tree is
                        // first rendered.
                        nodeCatalog.Expanded = true;
                    }
                }
                
                // On any error the whole tree is cleared, including groups built before the
                // failure, so the caller gets only errorMsg.
                if (errorMsg != "")
                {
                    // failded to query the instances
                    treeView.Nodes.Clear();
                }
            }
        }
    }
    
    /// <summary>
    /// Adds one "counter"-valued node per item under parentNode; the icon follows ItemType, and any
    /// type other than "property" or "event" gets the counter icon.
    /// </summary>
    protected void BuildCounters(CounterItemList counterItemList, RadTreeNode parentNode)
    {
        foreach (CounterItem itemInfo in counterItemList)
        {
            RadTreeNode itemNode = new RadTreeNode(itemInfo.Name, "counter");
            switch (itemInfo.ItemType)
            {
            case "property":
                itemNode.ImageUrl = @"Common/property.gif";
                break;
            case "event":
                itemNode.ImageUrl = @"Common/event.gif";
                break;
            default:
                itemNode.ImageUrl = @"Common/counter.gif";
                break;
            }
            parentNode.Nodes.Add(itemNode);
        }
    }
    
    protected ManagementScope GetManagementScope(string server, string namespacePath, string authority, string username, 
        string password, int authLevel, int imperLevel)
    {
        ConnectionOptions connOptions = new ConnectionOptions();
        connOptions.Authority = authority;
        connOptions.Username = username;
        connOptions.Password = password;
        // Both levels are cast straight to the System.Management enums, so the stored integers
        // must match those enum values.
        connOptions.Authentication = (AuthenticationLevel)authLevel;
        connOptions.Impersonation = (ImpersonationLevel)imperLevel;
        
        // Forms a UNC-style WMI path; for example, host "srv1" with namespace root\cimv2 gives
        // \\srv1\root\cimv2.
        ManagementPath managementPath = new ManagementPath(string.Format(@"\\{0}\{1}", server, namespacePath));
        return new ManagementScope(managementPath, connOptions);
    }
    
    protected virtual ManagementObjectCollection GetInstances(int sensorId, ManagementScope scope, string className, 
        string extConfig)
    {
        // This changes the scope's own path, which is safe here because callers build a fresh
        // scope for every query.
        scope.Path.ClassName = className;
        ManagementClass wmiClass = new ManagementClass(scope, scope.Path, 
            new ObjectGetOptions(null, new System.TimeSpan(0,0,0,5), true));
        return wmiClass.GetInstances();
    }
    
    /// <summary>
    /// Hook for subclasses to map the configured performance class; the base returns it unchanged,
    /// and AddPerfCounter stores whatever it returns.
    /// </summary>
    protected virtual string GetHighPerfClassName(int sensorId, string perfClass)
    {
        return perfClass;
    }
    
    protected override string GetPropertyPath(int sensorId, XmlNode itemNode, string propInst)
    {
        string propPath = "";
        
        // int.Parse throws if the item's datatype attribute is missing or not numeric.
        int dataType = int.Parse(_xmlConfig.GetAttrValue(itemNode, "datatype"));
        // Only service-status items have the #INSTANCE# placeholder in the base path replaced. The
        // raw propInst is used, so an ".exe" suffix is kept; other data types return the base path
        // unchanged.
        if (dataType == PLUGIN_DATA_SERVICESTATUS)
        {
            string itemName = _xmlConfig.GetAttrValue(itemNode, "name");
            if (itemName.ToLower() == "is process running")
            {
                string s_propInst = propInst.ToLower();
                propPath = base.GetPropertyPath(sensorId, itemNode, propInst);
                propPath = propPath.Replace(@"#INSTANCE#", propInst);
            }
            else
            {
                propPath = base.GetPropertyPath(sensorId, itemNode, propInst);
                propPath = propPath.Replace(@"#INSTANCE#", propInst);
            }
        }
        else
        {
            propPath = base.GetPropertyPath(sensorId, itemNode, propInst);
        }
        
        return propPath;
    }
    
    /// <summary>
    /// Hook for subclasses; the base returns the item's "source" attribute as the event source.
    /// </summary>
    protected virtual string GetEventSourceName(int sensorId, XmlNode xmlItemNode)
    {
        return _xmlConfig.GetAttrValue(xmlItemNode, "source");
    }
    
    protected override void AddMonitoringItem(int sensorId, string groupName, string instanceName, string counterName)
    {
        // An unknown group or item name silently adds nothing, as does an item type outside the
        // three handled cases.
        XmlNode nodeGroup = _xmlConfig.FindFirstChildNode("group", "name", groupName);
        if (nodeGroup != null)
        {
            // The group's numeric type is parsed once and passed on as the catalog group type.
            int groupType = int.Parse(_xmlConfig.GetAttrValue(nodeGroup, "type"));
            XmlNode nodeCounter = _xmlConfig.FindFirstChildNode(nodeGroup, "item", "name", counterName);
            if (nodeCounter != null)
            {
                string sType = _xmlConfig.GetAttrValue(nodeCounter, "type");
                switch (sType)
                {
                case "highperf":
                    AddPerfCounter(sensorId, groupName, groupType, nodeCounter, instanceName);
                    break;
                
                case "property":
                    AddPropertyCounter(sensorId, groupName, groupType, nodeCounter, instanceName);
                    break;
                
                case "event":
                    // Event items take no instance, so any instance name from the tree is dropped
                    // here.
                    AddEventCounter(sensorId, groupName, groupType, nodeCounter);
                    break;
                }
            }
        }
    }
    
    /// <summary>
    /// Uses no transaction. An unrecognised itemType opens and closes the connection without
    /// deleting anything.
    /// </summary>
    protected override void RemoveMonitoringItem(string itemType, int itemId)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();
            switch (itemType)
            {
            case @"highperf":
                Sosp.WmiHighPerfDeleteById(conn, null, itemId);
                break;
            case @"property":
                Sosp.WmiPropertyDeleteById(conn, null, itemId);
                break;
            case @"event":
                Sosp.WmiEventDeleteById(conn, null, itemId);
                break;
            }
        }
        finally
        {
            conn.Close();
        }
    }
    
    protected void AddPerfCounter(int sensorId, string groupName, int groupType, XmlNode xmlItemNode, string instanceName)
    {
        // If ".exe" appears anywhere in the name, the last four characters are dropped;
        // "notepad.exe" becomes "notepad".
        int pos = instanceName.IndexOf(@".exe", 0);
        string instance = instanceName;
        if (pos >= 0)
        {
            instance = instanceName.Substring(0, instanceName.Length - 4);
        }

        string itemName = _xmlConfig.GetAttrValue(xmlItemNode, "name");
        string itemVariable = _xmlConfig.GetAttrValue(xmlItemNode, "variable");
        if (instance != "")
        {
            // Makes the variable unique per instance; variable "cpu" with instance "notepad"
            // becomes "cpu_notepad".
            itemVariable = itemVariable + "_" + instance;
        }
        string className = _xmlConfig.GetAttrValue(xmlItemNode, "class");
        string keyName = _xmlConfig.GetAttrValue(xmlItemNode, "key");
        // The stored key value is the name with ".exe" removed, while the catalog instance row
        // below keeps the full instanceName.
        string keyValue = instance;
        string property = _xmlConfig.GetAttrValue(xmlItemNode, "property");
        string unit = _xmlConfig.GetAttrValue(xmlItemNode, "unit");
        // double.Parse uses the current culture and throws if the scale attribute is missing.
        double scale = double.Parse(_xmlConfig.GetAttrValue(xmlItemNode, "scale"));
        string sDataType = _xmlConfig.GetAttrValue(xmlItemNode, "datatype");
        
        // Passed through the subclass hook before it is stored.
        className = GetHighPerfClassName(sensorId, className);
        
        using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
        {
            SqlTransaction trans = null;
            try
            {
                conn.Open();
                // One transaction covers the counter row and its catalog rows, so they are written
                // together or not at all.
                trans = conn.BeginTransaction();
                
                int wmiHighPerfId;
                Sosp.WmiHighPerfInsert(conn, trans, sensorId, itemName, itemVariable, className, keyName, keyValue, 
                    property, unit, scale, sDataType, out wmiHighPerfId);
                
                // A non-positive id means no counter row was created; no catalog rows are added,
                // but the transaction is still committed.
                if (wmiHighPerfId > 0)
                {
                    int itemId;
                    if (instanceName == "")
                    {
                        Sosp.ItemCatalogInsert(conn, trans, sensorId, groupType, groupName, 0, out itemId);
                        Sosp.ItemCatWmiPerfInsert(conn, trans, itemId, wmiHighPerfId);
                    }
                    else
                    {
                        // With an instance, a group catalog row is written first, then the highest
                        // item type for the sensor and group is read. The instance row takes that
                        // value plus one, and itemId is overwritten so the counter links to the
                        // instance row.
                        Sosp.ItemCatalogInsert(conn, trans, sensorId, groupType, groupName, 0, out itemId);
                        int maxItemType;
                        Sosp.ItemCatalogGetMaxType(conn, trans, sensorId, groupType, out maxItemType);
                        Sosp.ItemCatalogInsertInst(conn, trans, sensorId, groupType, maxItemType+1, instanceName, 0, out itemId);
                        Sosp.ItemCatWmiPerfInsert(conn, trans, itemId, wmiHighPerfId);
                    }
                }
                
                trans.Commit();
            }
            catch (System.Data.SqlClient.SqlException sqlEx)
            {
                // Only SqlException is caught; the work is rolled back and the original exception
                // is rethrown to the caller.
                if (trans != null)
                    trans.Rollback();
                throw;
            }
        }
    }
    
    protected void AddPropertyCounter(int sensorId, string groupName, int groupType, XmlNode xmlItemNode, string instanceName)
    {
        int pos = instanceName.IndexOf(@".exe", 0);
        string instance = instanceName;
        if (pos >= 0)
        {
            instance = instanceName.Substring(0, instanceName.Length - 4);
        }

        string itemName = _xmlConfig.GetAttrValue(xmlItemNode, "name");
        string itemVariable = _xmlConfig.GetAttrValue(xmlItemNode, "variable");
        if (instance != "")
        {
            itemVariable = itemVariable + "_" + instance;
        }
        int dataType = int.Parse(_xmlConfig.GetAttrValue(xmlItemNode, "datatype"));
        string unit = _xmlConfig.GetAttrValue(xmlItemNode, "unit");
        double scale = double.Parse(_xmlConfig.GetAttrValue(xmlItemNode, "scale"));
        string property = _xmlConfig.GetAttrValue(xmlItemNode, "property");
        string npSpace = _xmlConfig.GetAttrValue(xmlItemNode, "namespace");
        // The alias uses the stripped name, while the property path below is resolved from the
        // original instanceName.
        string wmiAlias = instance;
        string propPath = GetPropertyPath(sensorId, xmlItemNode, instanceName);
        // If the resolved path is empty, nothing is written and the caller is not told.
        if (propPath != "")
        {
            using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
            {
                SqlTransaction trans = null;
                try
                {
                    conn.Open();
                    trans = conn.BeginTransaction();
                    
                    int wmiPropId;
                    Sosp.WmiPropertyInsert(conn, trans, sensorId, itemName, itemVariable, dataType, unit, scale, propPath, property, npSpace, wmiAlias, out wmiPropId);
                    
                    // Follows the same catalog linking as AddPerfCounter, but uses the property
                    // link table.
                    if (wmiPropId > 0)
                    {
                        int itemId;
                        if (instanceName == "")
                        {
                            Sosp.ItemCatalogInsert(conn, trans, sensorId, groupType, groupName, 0, out itemId);
                            Sosp.ItemCatWmiPropInsert(conn, trans, itemId, wmiPropId);
                        }
                        else
                        {
                            Sosp.ItemCatalogInsert(conn, trans, sensorId, groupType, groupName, 0, out itemId);
                            int maxItemType;
                            Sosp.ItemCatalogGetMaxType(conn, trans, sensorId, groupType, out maxItemType);
                            Sosp.ItemCatalogInsertInst(conn, trans, sensorId, groupType, maxItemType+1, instanceName, 0, out itemId);
                            Sosp.ItemCatWmiPropInsert(conn, trans, itemId, wmiPropId);
                        }
                    }
                    
                    trans.Commit();
                }
                catch (System.Data.SqlClient.SqlException sqlEx)
                {
                    if (trans != null)
                        trans.Rollback();
                    throw;
                }
            }
        }
    }
    
    /// <summary>
    /// Event items have no instance, so only one group catalog row is linked to the event row.
    /// </summary>
    protected void AddEventCounter(int sensorId, string groupName, int groupType, XmlNode xmlItemNode)
    {
        string itemName = _xmlConfig.GetAttrValue(xmlItemNode, "name");
        string itemVariable = _xmlConfig.GetAttrValue(xmlItemNode, "variable");
        string logFile = _xmlConfig.GetAttrValue(xmlItemNode, "logfile");
        // The source comes through a virtual hook, so subclasses can supply it from elsewhere.
        string sourceName = GetEventSourceName(sensorId, xmlItemNode);
        
        using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
        {
            SqlTransaction trans = null;
            try
            {
                conn.Open();
                trans = conn.BeginTransaction();
                
                int wmiEventId;
                Sosp.WmiEventInsert(conn, trans, sensorId, itemName, itemVariable, logFile, 
                    sourceName, out wmiEventId);
                
                if (wmiEventId > 0)
                {
                    int itemId;
                    Sosp.ItemCatalogInsert(conn, trans, sensorId, groupType, groupName, 0, out itemId);
                    Sosp.ItemCatWmiEventInsert(conn, trans, itemId, wmiEventId);
                }
                
                trans.Commit();
            }
            catch (System.Data.SqlClient.SqlException sqlEx)
            {
                // Rollback is guarded because the transaction is still null if opening the
                // connection failed.
                if (trans != null)
                    trans.Rollback();
                throw;
            }
        }
    }
    
    // Wmi data type defined in plugin
    const int PLUGIN_DATA_SERVICESTATUS = 4;
}
