/*
 * Resolves a sensor plugin by name or by database sensor id, using the sensor list in
 * SensorCfg/Sensor.xml, then loads that plugin's XML config and builds the plugin type through
 * reflection. The resulting object exposes the config's display data and groups, and builds
 * Telerik tree views from the catalog and counter rows stored for a sensor. Each node value is
 * written with NodeInfo as "type|id|defined" and parsed back the same way when items are removed.
 * The sensor list and config documents live in the ASP.NET cache, and a static dictionary maps
 * sensor ids to plugin names. Every path reads HttpContext.Current, so these methods need an
 * active web request.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml;
using Telerik.WebControls;
using System.Data.SqlClient;
using TORVINIA.WELTENO.DataStore;
using System.Threading;

/// <summary>
/// Sensor Class
/// </summary>
public class Sensor
{
    /// <summary>
    /// Maps a database sensor id to its plugin name for the whole application domain; nothing in
    /// this class removes entries, so an id keeps its first resolved name until the process
    /// restarts.
    /// </summary>
    private static Dictionary<int, string> _sensorNameDic = new Dictionary<int, string>();
    protected string _name;
    protected string _displayName;
    protected string _description;
    /// <summary>
    /// The enabled and disabled image file names, taken from the config root's webimg attribute or
    /// set to defaults by the constructor.
    /// </summary>
    protected string _imageEnable;
    protected string _imageDisable;
    protected SensorXmlConfig _xmlConfig;

    /// <summary>
    /// Returns a plugin instance whose type comes from the Class column of the matching Sensor.xml
    /// row. If the name, the type or a readable config is not found, it returns a plain Sensor
    /// named Invalid instead of null.
    /// </summary>
    public static Sensor Create(string sensorName)
    {
        DataView dv = Sensor.GetSensors();
        // Only an exact single match proceeds. Zero rows, or more than one, fall through to the
        // Invalid sensor.
        DataRow[] rows = dv.Table.Select(string.Format("Name='{0}'", sensorName));
        if (rows.GetLength(0) == 1)
        {
            string pluginName = (string)rows[0]["Name"];
            string pluginFullType = (string)rows[0]["Class"];
            string configFile = (string)rows[0]["Config"];

            HttpContext current = HttpContext.Current;
            // The trailing slash lets the file name be appended directly, e.g.
            // ".../SensorCfg/Disk/" + "Disk.xml".
            string filePath = string.Format("{0}/{1}/", current.Request.MapPath("~/SensorCfg"), pluginName);

            // Tries a language-specific file first, e.g. configFile "Disk" with language "en-us"
            // gives "Disk.en-us.xml". UserLanguages is null when the request sends no
            // Accept-Language header, and then the neutral file is read.
            string xmlFileName = current.Request.UserLanguages == null ? string.Format("{0}.xml", configFile)
                : string.Format("{0}.{1}.xml", configFile, current.Request.UserLanguages[0]);
            // The folder and the combined path are both resolved with GetFullPath. If the language
            // part makes the name resolve outside the plugin folder, for example a language value
            // containing "..\", the neutral "{config}.xml" name is used instead.
            if (!IsUnderFolder(filePath, filePath + xmlFileName))
                xmlFileName = string.Format("{0}.xml", configFile);
            // Type.GetType returns null for a name it cannot resolve, which leads to the Invalid
            // sensor.
            Type pluginType = Type.GetType(pluginFullType);
            if (pluginType != null)
            {
                // Two passes at most: the first may try the language file, and a
                // FileNotFoundException switches to the neutral name for the second. When both
                // passes fail, the loop ends without a return.
                for (int i = 0; i < 2; i++)
                {
                    try
                    {
                        // Keyed by the file's path, so plugins sharing a config file name keep their
                        // own documents.
                        XmlDocument xmlDoc = (XmlDocument)current.Cache[filePath + xmlFileName];
                        if (xmlDoc == null)
                        {
                            xmlDoc = new XmlDocument();
                            string fullPath = filePath + xmlFileName;
                            xmlDoc.Load(fullPath);

                            // The file dependency evicts the cached document when the XML file
                            // changes on disk, so the next call reloads it.
                            current.Cache.Insert(fullPath, xmlDoc, new System.Web.Caching.CacheDependency(fullPath));
                        }
                        // The plugin type must have a public constructor taking (string,
                        // XmlDocument), like Sensor's own. A missing constructor raises an
                        // exception that these catch blocks do not handle.
                        return (Sensor)Activator.CreateInstance(pluginType, new object[] { pluginName, xmlDoc });
                    }
                    catch (System.IO.FileNotFoundException)
                    {
                        // The second pass then reads the neutral file. If that file is missing
                        // too, the same catch runs again and the method returns the Invalid
                        // sensor.
                        xmlFileName = string.Format("{0}.xml", configFile);
                    }
                    catch (System.Xml.XmlException ex)
                    {
                        // The file name is unchanged here, so the second pass reloads the same
                        // file. A second parse failure ends in the Invalid sensor.
                        string message = ex.Message;
                    }
                }
            }
        }
        // The empty XmlDocument carries no root element, so the constructor keeps empty display
        // text and the default images when RootNode is null.
        return new Sensor("Invalid", new XmlDocument());
    }

    /// <summary>
    /// Uses a case-insensitive prefix test on resolved paths. Because the folder ends with a
    /// separator, its resolved form keeps that separator, so a sibling folder whose name starts
    /// with the same text does not match.
    /// </summary>
    private static bool IsUnderFolder(string folder, string fullPath)
    {
        string root = System.IO.Path.GetFullPath(folder);
        return System.IO.Path.GetFullPath(fullPath).StartsWith(root, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Looks up the plugin name for a database sensor id, reading the database only on the first
    /// request for that id, then defers to Create(string).
    /// </summary>
    public static Sensor Create(int sensorId)
    {
        // The dictionary is shared by all requests, so it is locked while it is read or written.
        Monitor.Enter(_sensorNameDic);
        string pluginName;
        // The lock is released before Create(string) runs, so the slower file and cache work
        // happens outside it.
        if (_sensorNameDic.TryGetValue(sensorId, out pluginName))
        {
            Monitor.Exit(_sensorNameDic);
            return Sensor.Create(pluginName);
        }
        else
        {
            // The lock is not held during the database query, so two requests missing the same id
            // may both query. The indexer assignment below then overwrites instead of throwing on
            // the duplicate key.
            Monitor.Exit(_sensorNameDic);

            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
            // Only the first returned row is used. With no rows, the method returns the Invalid
            // sensor and caches nothing.
            DataSet ds = Sosp.SensorSelectById(conn, sensorId);
            if (ds.Tables[0].Rows.Count > 0)
            {
                DataRow row = ds.Tables[0].Rows[0];
                pluginName = (string)row["ui_plugin_name"];
                Monitor.Enter(_sensorNameDic);
                _sensorNameDic[sensorId] = pluginName;
                Monitor.Exit(_sensorNameDic);
                return Sensor.Create(pluginName);
            }
        }
        return new Sensor("Invalid", new XmlDocument());
    }

    /// <summary>
    /// Returns the cached view of the Sensor.xml list, reading the file into a DataSet only when
    /// the cache entry is absent or was evicted by a change to the file.
    /// </summary>
    public static DataView GetSensors()
    {
        HttpContext current = HttpContext.Current;
        DataView dv = (DataView)current.Cache["Sensor"];
        if (dv == null)
        {
            string path = current.Request.MapPath("~/SensorCfg/Sensor.xml");
            DataSet ds = new DataSet();
            ds.ReadXml(path);
            // Only the first table of the DataSet is used, so Sensor.xml must put its sensor rows
            // in the first element type.
            DataTable dt = ds.Tables[0];
            DataColumn[] tableKey = new DataColumn[1];
            tableKey[0] = dt.Columns["Name"];
            // Making Name the primary key makes DataTable reject duplicate names when the key is
            // set, so a repeated name fails here rather than matching twice in Create.
            ds.Tables[0].PrimaryKey = tableKey;
            dv = new DataView(dt);

            current.Cache.Insert("Sensor", dv, new System.Web.Caching.CacheDependency(path));
        }
        return dv;
    }

    public Sensor() { }

    /// <summary>
    /// Reads the display name, description and images from the root element's attributes. Both text
    /// fields stay empty when the config has no root.
    /// </summary>
    public Sensor(string pluginName, XmlDocument xmlDoc)
    {
        _name = pluginName;
        _displayName = _description = "";
        _xmlConfig = new SensorXmlConfig(xmlDoc);
        string webImg = "";
        XmlNode root = _xmlConfig.RootNode;
        if (root != null)
        {
            _displayName = _xmlConfig.GetAttrValue(root, "name");
            _description = _xmlConfig.GetAttrValue(root, "desc");
            webImg = _xmlConfig.GetAttrValue(root, "webimg");
        }
        // A missing or empty webimg attribute gives the defaults sensor.gif and sensor_d.gif.
        if (webImg == "")
        {
            _imageEnable = "sensor.gif";
            _imageDisable = "sensor_d.gif";
        }
        else
        {
            // webimg must hold two comma-separated names. For example, "disk.gif,disk_d.gif" gives
            // enabled disk.gif and disabled disk_d.gif. A single name leaves imgs with one
            // element, so the read of imgs[1] fails.
            string[] imgs = webImg.Split(',');
            _imageEnable = imgs[0];
            _imageDisable = imgs[1];
        }
    }

    public string Name
    {
        get { return _name; }
    }

    public string DisplayName
    {
        get { return _displayName; }
    }

    public string Description
    {
        get { return _description; }
    }

    public SensorXmlConfig XmlConfig
    {
        get { return _xmlConfig; }
    }

    public virtual string Image
    {
        get { return GetImage(true); }
    }

    public virtual string GetImage(bool enable)
    {
        return enable ? _imageEnable : _imageDisable;
    }

    /// <summary>
    /// This is the physical plugin folder, the same one Create reads config files from, but without
    /// the trailing slash.
    /// </summary>
    public virtual string Path
    {
        get { return string.Format("{0}/{1}", HttpContext.Current.Request.MapPath("~/SensorCfg"), _name); }
    }

    /// <summary>
    /// Returns the ext_config column of the first row for the sensor id, or an empty string when
    /// the id has no row.
    /// </summary>
    protected string GetExtConfig(int sensorId)
    {
        string extConfig = "";
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Sosp.SensorSelectById(conn, sensorId);
        if (ds.Tables[0].Rows.Count > 0)
        {
            DataRow row = ds.Tables[0].Rows[0];
            extConfig = (string)row["ext_config"];
        }
        return extConfig;
    }


    #region  Catalog Related
    /// <summary>
    /// The base type has no edit page and returns an empty string.
    /// </summary>
    public virtual string GetEditMonitoringItemPage()
    {
        return "";
    }


    /// <summary>
    /// Collects every item of every group whose name attribute equals groupName, in document order.
    /// Several groups with that name all contribute their items.
    /// </summary>
    public virtual CounterItemList GetCounterItemList(string groupName)
    {
        CounterItemList cil = new CounterItemList();

        foreach (XmlNode groupNode in _xmlConfig.RootNode.ChildNodes)
        {
            if (groupNode.Name == "group" && _xmlConfig.GetAttrValue(groupNode, "name") == groupName)
            {
                foreach (XmlNode counterNode in groupNode.ChildNodes)
                {
                    if (counterNode.Name == "item")
                    {
                        string counterName = _xmlConfig.GetAttrValue(counterNode, "name");
                        string counterDesc = _xmlConfig.GetAttrValue(counterNode, "desc");
                        string counterType = _xmlConfig.GetAttrValue(counterNode, "type");
                        string counterDataType = _xmlConfig.GetAttrValue(counterNode, "datatype");
                        string counterUnit = _xmlConfig.GetAttrValue(counterNode, "unit");
                        string checkedAttr = "";
                        // Items marked default="true" get "checked", which preselects them. Any
                        // other value leaves the attribute empty.
                        if (_xmlConfig.GetAttrValue(counterNode, "default") == "true")
                            checkedAttr = "checked";
                        CounterItem item = new CounterItem(counterName, counterDesc, counterType, counterDataType,
                            counterUnit, checkedAttr, _xmlConfig.GetAttrValue(groupNode, "name"));
                        cil.Add(item);
                    }
                }
            }
        }

        return cil;
    }

    //
    // Return the counter description of the specified counter
    //
    public virtual string GetCounterDesc(string counterName)
    {
        // Searches all groups and returns the description of the first item with that name. If
        // none matches, the result is an empty string.
        foreach (XmlNode groupNode in _xmlConfig.RootNode.ChildNodes)
        {
            if (groupNode.Name == "group")
            {
                foreach (XmlNode counterNode in groupNode.ChildNodes)
                {
                    if (counterNode.Name == "item")
                    {
                        string itemName = _xmlConfig.GetAttrValue(counterNode, "name");
                        if (itemName == counterName)
                        { 
                            return _xmlConfig.GetAttrValue(counterNode, "desc");
                        }
                    }
                }
            }
        }
        return "";
    }

    //
    // Save original sensor config when a new host is added
    // Return value:  the id of the monitor
    //
    public virtual int SaveInitialConfig(int deviceId)
    {
        // Stays 0 unless SensorInsert assigns the new id.
        int monitorId = 0;
        SqlConnection sonmconn = new SqlConnection(GlobalConfig.ConnString);

        SqlTransaction updTran = null;

        TORVINIA.WELTENO.DataStore.Sosp.GlobalConfigData gcd = new TORVINIA.WELTENO.DataStore.Sosp.GlobalConfigData(sonmconn);
        try
        {
            sonmconn.Open();
            updTran = sonmconn.BeginTransaction();
            string namespaces = _xmlConfig.GetAttrValue(_xmlConfig.RootNode, "namespaces");
            // The schedule and device settings come from global configuration values and are
            // parsed as integers. A non-numeric value throws FormatException, which the
            // SqlException handler does not catch.
            int monInterval = int.Parse(gcd["sched_interval"]);
            int monDayType = int.Parse(gcd["sched_daytype"]);
            int monWeekday = int.Parse(gcd["sched_dayofweek"]);
            int monTimeType = int.Parse(gcd["sched_timetype"]);
            int monTime = int.Parse(gcd["sched_time"]);
            string monExtConfig = "";
            string monSecurityName = "public";
            string monRdCommunity = "public";
            int devTimeout = int.Parse(gcd["device_timeout"]);
            int devRetrial = int.Parse(gcd["device_retrial"]);
            // The plugin name fills both name parameters. The constant 1 values and the "public"
            // security name and community are fixed for every new sensor.
            Sosp.SensorInsert(sonmconn, updTran, deviceId, this.Name, this.Name, this.DisplayName, this.Description,
                namespaces, 1, monInterval, monDayType, monWeekday, monTimeType, monTime, monExtConfig,
                monSecurityName, monRdCommunity, 1, devTimeout, devRetrial, Sosp.SnmpPort, 1, out monitorId);
            updTran.Commit();
        }
        catch (SqlException)
        {
            // Only database errors roll back the transaction. The method then continues with
            // monitorId as it stands.
            updTran.Rollback();
        }
        finally
        {
            sonmconn.Close();
        }
        // This runs after the finally block has closed the connection. It runs whether the insert
        // committed or rolled back.
        Sosp.StaNotifyInsert(sonmconn, Sosp.NotifyCode.SensorInsert, monitorId, WebUser.CurrentUser.Account);
        return monitorId;
    }

    //
    // Build the catalog tree on the left side with monitorings, builded from database
    //
    public virtual void BuildCatalogTree(int sensorId, RadTreeView treeView)
    {
        // Retrieve catalog structure from database
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        // Catalog rows are handled in the order the query returns them. A row with cat_type above
        // 100 can attach only to a top-level node that an earlier row has already created.
        DataSet ds = Sosp.ItemCatalogSelectBySensor(conn, sensorId);
        if (ds.Tables[0].Rows.Count > 0)
        {
            // Retrieve included counter items from database
            DataSet ds2 = Sosp.ItemCatalogSelectCounterItems(conn, sensorId);
            // Holds every counter row of the sensor; AddMonitoringNode filters it per catalog with
            // DataTable.Select.
            DataTable dt2 = ds2.Tables[0];

            foreach (DataRow row in ds.Tables[0].Rows)
            {
                int catId = (int)row["cat_id"];
                int catType = (int)row["cat_type"];
                string catName = (string)row["cat_name"];

                // create item node
                if (catType > 100) // in config file, we defined that instance group names have a value great than 100
                {
                    // Integer division picks the parent catalog. For example, cat_type 205 gives
                    // 2, and the row goes under the top-level node whose value ends in "|2", i.e.
                    // a catalog row of cat_type 2.
                    int defined = catType / 100;

                    // traverse treeview nodes to add item to correct parent node
                    foreach (RadTreeNode tn in treeView.Nodes)   // has no child nodes
                    {
                        // Every top-level node value must have three '|' parts and a numeric third
                        // part. Otherwise Defined stays null and int.Parse throws.
                        NodeInfo ni = new NodeInfo(tn.Value);
                        // If no top-level node matches, the catalog row is skipped without any
                        // node being added.
                        if (defined == int.Parse(ni.Defined))
                        {
                            string value = NodeInfo.GetNodeInfoString("catalog", catId, catType.ToString());
                            RadTreeNode node = new RadTreeNode(catName, value);
                            // The group is looked up by the parent's text, so instance catalogs
                            // take the parent group's webimg. They fall back to Common/folder.gif
                            // when the attribute is missing.
                            XmlNode xnGroup = _xmlConfig.FindFirstChildNode("group", "name", tn.Text);
                            if (xnGroup != null)
                            {
                                string attr = _xmlConfig.GetAttrValue(xnGroup, "webimg", "Common/folder.gif");
                                node.ImageUrl = attr;
                            }
                            tn.Nodes.Add(node);
                            // The parent's text is passed as the group name, so counter tooltips
                            // are read from the parent group's items.
                            AddMonitoringNode(node, dt2, catId, tn.Text);
                            // Stops at the first matching parent, so a row is added to only one
                            // top-level node.
                            break;
                        }
                    }
                }
                else
                {
                    // Rows with cat_type of 100 or less become top-level nodes, and their cat_type
                    // becomes the Defined value that later instance rows match.
                    string value = NodeInfo.GetNodeInfoString("catalog", catId, catType.ToString());
                    RadTreeNode n = new RadTreeNode(catName, value);
                    n.ImageUrl = "Common/folder.gif";
                    treeView.Nodes.Add(n);
                    AddMonitoringNode(n, dt2, catId, catName);
                    n.Expanded = true;
                }
            }
        }
    }

    /// <summary>
    /// Adds a node for each counter row of the catalog, encoded as "counter|ctr_id|ctr_type", and
    /// sets tooltips from the named config group when that group exists.
    /// </summary>
    protected void AddMonitoringNode(RadTreeNode parentNode, DataTable dt, int catId, string catName)
    {
        // A catalog with no counter rows gets no children, and its parent tooltip is then never
        // set here.
        DataRow[] rows = dt.Select("cat_id = " + catId.ToString());
        foreach (DataRow row in rows)
        {
            int ctrId = (int)row["ctr_id"];
            string ctrType = (string)row["ctr_type"];
            string ctrName = (string)row["ctr_name"];
            string value = NodeInfo.GetNodeInfoString("counter", ctrId, ctrType);
            RadTreeNode node = new RadTreeNode(ctrName, value);

            // The type string picks the icon. Any value other than event or property uses the
            // counter icon.
            switch (ctrType)
            {
                case "event":
                    node.ImageUrl = "Common/event.gif";   // event monitoring item
                    break;
                case "property":
                    node.ImageUrl = "Common/property.gif"; // static property monitoring item
                    break;
                default:
                    node.ImageUrl = "Common/counter.gif";  // dynamic monitoring item
                    break;
            }

            XmlNode xnParent = _xmlConfig.FindFirstChildNode("group", "name", catName);
            if (xnParent != null)
            {
                // This runs once per counter row, writing the same group description to the parent
                // each time.
                parentNode.ToolTip = _xmlConfig.GetAttrValue(xnParent, "desc");
                XmlNode xnChild = _xmlConfig.FindFirstChildNode(xnParent, "item", "name", ctrName);
                if (xnChild != null)
                {
                    node.ToolTip = string.Format(Resources.Welteno.CounterTooltip,
                        _xmlConfig.GetAttrValue(xnChild, "desc"),  // Counter Description
                        _xmlConfig.GetAttrValue(xnChild, "unit")); // Counter's Unit
                }
            }

            // Child nodes keep the row order that Select returns.
            parentNode.Nodes.Add(node);
        }
    }

    //
    // Remove items in catalog tree under the specified node
    //
    public virtual void RemoveItemsFromCatalogTree(RadTreeNode delNode)
    {
        // first deal with children
        foreach (RadTreeNode child in delNode.Nodes)
            RemoveItemsFromCatalogTree(child);

        // after that, deal with self
        NodeInfo info = new NodeInfo(delNode.Value);
        // Children are handled before the node itself, so counter items are removed before the
        // catalog that holds them is deleted. The tree nodes themselves are left in place.
        switch (info.Type)
        {
            case "catalog":
                SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
                try
                {
                    conn.Open();
                    // Runs without a transaction, and the connection is closed even if the delete
                    // throws.
                    Sosp.ItemCatalogDelete(conn, null, info.Id);
                }
                finally
                {
                    conn.Close();
                }
                break;
            case "counter":
                // For counter nodes the third value part is the ctr_type written by
                // AddMonitoringNode, passed on as the item type.
                RemoveMonitoringItem(info.Defined, info.Id);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The base implementation builds nothing and reports an empty error message.
    /// </summary>
    public virtual void BuildCatalogTreeWithAllInstances(int sensorId, RadTreeView treeView, out string errorMsg)
    {
        errorMsg = "";
    }

    /// <summary>
    /// The base implementation adds nothing and returns false.
    /// </summary>
    public virtual bool AddItemsIntoCatalogTree(int sensorId, RadTreeView treeView)
    {
        return false;
    }

    #endregion

    #region  Counter Selection Related
    //
    // Build the counter tree showing in Counter Selection Page, control might be a RadTreeView(Page) or RadTreeNode(Node)
    //
    public virtual void BuildCounterTree(int sensorId, WebControl control, bool expanded, string imageUrlPrefix)
    {  // Prepare
        // Works on the child collection of either a whole tree or a single node. Any other control
        // type returns without changes.
        RadTreeNodeCollection nodes = null;
        if (control is RadTreeView)
            nodes = ((RadTreeView)control).Nodes;
        else if (control is RadTreeNode)
            nodes = ((RadTreeNode)control).Nodes;
        else
            return;

        // Retrieve catalog structure from database
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        // Follows the same placement rules as BuildCatalogTree, but prefixes image URLs and lets
        // the caller choose whether top-level nodes are expanded.
        DataSet ds = Sosp.ItemCatalogSelectBySensor(conn, sensorId);
        if (ds.Tables[0].Rows.Count > 0)
        {
            // Retrieve included counter items from database
            DataSet ds2 = Sosp.ItemCatalogSelectCounterItems(conn, sensorId);
            DataTable dt2 = ds2.Tables[0];

            foreach (DataRow row in ds.Tables[0].Rows)
            {
                int catId = (int)row["cat_id"];
                int catType = (int)row["cat_type"];
                string catName = (string)row["cat_name"];

                // create item node
                if (catType > 100) // in config file, we difined that instance group names have a value great than 100
                {
                    // For example, cat_type 310 gives 3 and attaches to the top-level node whose
                    // Defined part is "3".
                    int defined = catType / 100;

                    // traverse treeview nodes to add item to correct parent node
                    foreach (RadTreeNode tn in nodes)   // has no child nodes
                    {
                        NodeInfo ni = new NodeInfo(tn.Value);
                        if (defined == int.Parse(ni.Defined))
                        {
                            string value = NodeInfo.GetNodeInfoString("catalog", catId, catType.ToString());
                            RadTreeNode node = new RadTreeNode(catName, value);
                            XmlNode xnGroup = _xmlConfig.FindFirstChildNode("group", "name", tn.Text);

                            if (xnGroup != null)
                            {
                                string attr = _xmlConfig.GetAttrValue(xnGroup, "webimg", "Common/folder.gif");
                                // The prefix goes only on the config image here. When the group is
                                // not found, the node has no image.
                                node.ImageUrl = imageUrlPrefix + attr;
                            }

                            tn.Nodes.Add(node);
                            AddCounterNode(node, dt2, catId, tn.Text, imageUrlPrefix);
                            break;
                        }
                    }
                }
                else
                {
                    string value = NodeInfo.GetNodeInfoString("catalog", catId, catType.ToString());
                    RadTreeNode n = new RadTreeNode(catName, value);
                    n.ImageUrl = imageUrlPrefix + "Common/folder.gif";
                    nodes.Add(n);
                    AddCounterNode(n, dt2, catId, catName, imageUrlPrefix);
                    n.Expanded = expanded;
                }
            }

            // Remove no child nodes, tree node 遍历可能有问题，必须重复循环，直到都没有空瓶子
            for (int i = 0; i < nodes.Count; i++)
            {
                // Setting i to -1 restarts the scan at index 0 after each removal. For example,
                // with [A empty, B full, C empty], A is removed, the scan restarts, B is kept, C
                // is removed, and a final pass keeps B. Only the top level is pruned, and catalogs
                // holding only event counters are removed too because AddCounterNode skips events.
                RadTreeNode node = nodes[i];
                if (node.Nodes.Count == 0)
                {
                    node.Remove();
                    i = -1;
                }
            }
        }
    }

    /// <summary>
    /// Like AddMonitoringNode, but it skips event counters and packs type, unit and variable into
    /// the Defined part of the node value.
    /// </summary>
    protected void AddCounterNode(RadTreeNode parentNode, DataTable dt, int catId, string catName, string imageUrlPrefix)
    {
        DataRow[] rows = dt.Select("cat_id = " + catId.ToString());
        foreach (DataRow row in rows)
        {
            int ctrId = (int)row["ctr_id"];
            string ctrType = (string)row["ctr_type"];
            string ctrName = (string)row["ctr_name"];
            string ctrUnit = (string)row["ctr_unit"];
            string ctrVar = (string)row["ctr_var"];
            if (ctrType != "event")
            {
                // For example, type "property", unit "MB" and var "x" give
                // "counter|7|property:MB:x". A '|' inside any of these would give NodeInfo more
                // than three parts, so it would leave its fields unset.
                string nodeVarType = string.Format("{0}:{1}:{2}", ctrType, ctrUnit, ctrVar);
                string value = NodeInfo.GetNodeInfoString("counter", ctrId, nodeVarType);
                RadTreeNode node = new RadTreeNode(ctrName, value);
                node.ImageUrl = imageUrlPrefix + "Common/counter.gif";

                XmlNode xnParent = _xmlConfig.FindFirstChildNode("group", "name", catName);
                if (xnParent != null)
                {
                    parentNode.ToolTip = _xmlConfig.GetAttrValue(xnParent, "desc");
                    XmlNode xnChild = _xmlConfig.FindFirstChildNode(xnParent, "item", "name", ctrName);
                    if (xnChild != null)
                    {
                        node.ToolTip = string.Format(Resources.Welteno.CounterTooltip,
                            _xmlConfig.GetAttrValue(xnChild, "desc"),  // Counter Description
                            _xmlConfig.GetAttrValue(xnChild, "unit")); // Counter's Unit
                    }
                }

                parentNode.Nodes.Add(node);
            }
        }
    }
    #endregion

    #region 由子类实现的方法
    /// <summary>
    /// Add counter item to system
    /// </summary>
    /// <param name="groupName">group name</param>
    /// <param name="instanceName">instance name</param>
    /// <param name="counterName">counter name</param>
    protected virtual void AddMonitoringItem(int sensorId, string groupName, string instanceName, string counterName)
    { }

    /// <summary>
    /// Remove all counter items in catalog under specified node
    /// </summary>
    /// <param name="itemType">item type</param>
    /// <param name="itemId">item id</param>
    protected virtual void RemoveMonitoringItem(string itemType, int itemId)
    { }

    /// <summary>
    /// Builds the lookup path for an item from its datatype attribute, which must be numeric, or
    /// int.Parse throws. Unknown datatypes give an empty path.
    /// </summary>
    protected virtual string GetPropertyPath(int sensorId, XmlNode itemNode, string propInst)
    {
        string path = "";
        // get 'datatype' in 'item'
        int dataType = int.Parse(_xmlConfig.GetAttrValue(itemNode, "datatype"));
        switch (dataType)
        {
            // Types 1 to 3 build "Class.key='value'" paths. Explicit key children take priority
            // over the item's key attribute.
            case 1: // CIM_Instance
            case 2: // CIM_Instance
            case 3: // CIM_Instance
                // get 'class' of 'item'
                string classAttr = _xmlConfig.GetAttrValue(itemNode, "class");
                path = classAttr;
                // find all child nodes of 'item'
                if (itemNode.ChildNodes.Count > 0)
                {
                    // Key pairs are joined with "." before the first and "," between the rest. For
                    // example, keys Id=C and Host=h1 on class Disk give "Disk.Id='C',Host='h1'".
                    // Children with other names are ignored, so non-key children alone leave just
                    // the class name.
                    bool firstKey = true;
                    foreach (XmlNode propNode in itemNode.ChildNodes)
                    {
                        if (propNode.Name == "key")
                        {
                            if (firstKey)
                            {
                                path = path + ".";
                                firstKey = false;
                            }
                            else
                            {
                                path = path + ",";
                            }
                            string name = _xmlConfig.GetAttrValue(propNode, "name");
                            string value = _xmlConfig.GetAttrValue(propNode, "value");
                            path = path + name + "='" + value + "'";
                        }
                    }
                }
                else
                {  // path = UpTime.InstanceID="Standard Hrsystem Uptime 0"
                    // get 'key' of 'item'
                    string keyAttr = _xmlConfig.GetAttrValue(itemNode, "key");
                    // Without child nodes, propInst supplies the key value. For example, class
                    // UpTime, key InstanceID and instance "0" give "UpTime.InstanceID='0'".
                    path = string.Format("{0}.{1}='{2}'", classAttr, keyAttr, propInst);
                }
                break;
            case 4: // CIM_Query
                string clazz = _xmlConfig.GetAttrValue(itemNode, "class");
                string key = _xmlConfig.GetAttrValue(itemNode, "key");
                // The #INSTANCE# marker is left in the query text, and propInst is not used for
                // this type.
                path = string.Format("SELECT * FROM {0} WHERE {1}=\"#INSTANCE#\"", clazz, key);
                break;
            default: // SNMP-getPath_NotDefined || SNMP-getTable_NotDefined 
                break;
        }
        return path;
    }

    //
    // Get the display name of the device monitored by this sensor
    //
    public string GetDeviceDisplayName(int sensorId)
    {
        // Returns the device_name of the first row for the sensor, or an empty string when the
        // sensor has no device row.
        string name = "";
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Sosp.DeviceSelectBySensor(conn, sensorId);
        if (ds.Tables[0].Rows.Count > 0)
        {
            name = (string)ds.Tables[0].Rows[0]["device_name"];
        }
        return name;
    }
    #endregion
}
