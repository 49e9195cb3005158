/*
 * Wraps a tree of one sensor's counters as a reusable control. Refresh clears the tree and has
 * Sensor fill it from SensorName or SensorID, so set those before calling it. NodeInfo parses each
 * node's Value into a type, an id and a colon-separated definition whose first three fields give
 * the counter type, unit and variable. SelectedCounterTable turns the checked counter nodes into
 * rows with chart colours, SelectedCounter turns the single selected node into a string
 * dictionary, and SelectNode selects a node by its variable. Width, Height, CheckBoxes and
 * BeforeClientClick pass straight through to the tree.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Telerik.WebControls;

public class Common_SelectCounterControl : System.Web.UI.UserControl
{
    protected RadTreeView CounterTree;

    private string _sensorName = "";
    private int _sensorId = 0;

    protected DefaultProfile Profile { get { return (DefaultProfile)this.Context.Profile; } }
    protected ASP.global_asax ApplicationInstance { get { return (ASP.global_asax)this.Context.ApplicationInstance; } }

    /// <summary>
    /// String-keyed dictionary returned by SelectedCounter, holding the same keys as the table
    /// columns except counter_color and sensor_id.
    /// </summary>
    public class CounterInfo : Dictionary<string, string>
    {
        public CounterInfo()
        {
        }
    }

    #region Public

    protected void Page_PreInit(object sender, EventArgs e)
    {
        Page.Theme = Request.Cookies["Theme"].Value;
    }

    protected void Page_Load(object sender, EventArgs e)
    {
    }

    public Unit Width { get { return CounterTree.Width; } set { CounterTree.Width = value; } }
    public Unit Height { get { return CounterTree.Height; } set { CounterTree.Height = value; } }
    public int SensorID { get { return _sensorId; } set { _sensorId = value; } }
    public string SensorName { get { return _sensorName; } set { _sensorName = value; } }
    public bool CheckBoxes { get { return CounterTree.CheckBoxes; } set { CounterTree.CheckBoxes = value; } }
    public string BeforeClientClick { get { return CounterTree.BeforeClientClick; } set { CounterTree.BeforeClientClick = value; } }

    /// <summary>
    /// Builds a new table on every read, so the result reflects the tree's checked state at that
    /// moment.
    /// </summary>
    public DataTable SelectedCounterTable
    {
        get
        {
            DataTable dt = new DataTable("Counter");

            dt.Columns.Add("counter_type", typeof(string));
            dt.Columns.Add("counter_id", typeof(int));
            dt.Columns.Add("counter_name", typeof(string));
            dt.Columns.Add("counter_color", typeof(int));
            dt.Columns.Add("counter_unit", typeof(string));
            dt.Columns.Add("counter_var", typeof(string));
            dt.Columns.Add("sensor_id", typeof(int));

            // Counts only rows actually added, so the first checked counter gets colour 0 and the
            // second gets colour 1, whatever else is checked between them.
            int colorIndex = 0;
            ArrayList nodes = CounterTree.CheckedNodes;
            foreach (RadTreeNode node in nodes)
            {
                NodeInfo info = new NodeInfo(node.Value);
                // Checked catalog or group nodes are skipped; only counter leaves become rows.
                if (info.Type == "counter")
                {
                    DataRow dr = dt.NewRow();

                    RadTreeNode groupNode = node.Parent;
                    NodeInfo groupInfo = new NodeInfo(groupNode.Value);
                    // Under a catalog parent whose definition is longer than two characters, the
                    // parent's text is appended, e.g. node "Load" under "Disk" gives "Load
                    // (Disk)".
                    if (groupInfo.Type == "catalog" && groupInfo.Defined.Length > 2)
                    {
                        dr["counter_name"] = string.Format("{0} ({1})", node.Text, groupNode.Text);
                    }
                    else
                    {
                        dr["counter_name"] = node.Text;
                    }

                    // The definition must hold at least three colon-separated fields, or the
                    // indexing below throws.
                    string[] arr = info.Defined.Split(':');

                    dr["counter_type"] = arr[0];
                    dr["counter_id"] = info.Id;
                    dr["counter_color"] = ChartUtil.GetColorRgb(colorIndex++);
                    dr["counter_unit"] = arr[1];
                    dr["counter_var"] = arr[2];
                    // Every row carries the control's SensorID, even when the tree was built from
                    // SensorName.
                    dr["sensor_id"] = _sensorId;

                    dt.Rows.Add(dr);
                }
            }

            return dt;
        }
    }

    /// <summary>
    /// Returns null when nothing is selected; unlike the table, the node's type is not checked.
    /// </summary>
    public CounterInfo SelectedCounter
    {
        get
        {
            RadTreeNode node = CounterTree.SelectedNode;
            if (node != null)
            {
                CounterInfo dict = new CounterInfo();

                NodeInfo info = new NodeInfo(node.Value);
                string[] arr = info.Defined.Split(':');
                dict.Add("counter_type", arr[0]);
                dict.Add("counter_id", info.Id.ToString());
                dict.Add("counter_name", node.Text);
                dict.Add("counter_unit", arr[1]);
                dict.Add("counter_var", arr[2]);

                return dict;
            }

            return null;
        }
    }

    public RadTreeNode SelectedNode { get { return CounterTree.SelectedNode; } }
    
    #endregion
    #region Methods

    public void Refresh()
    {
        // Clearing first keeps repeated calls from adding duplicate nodes.
        CounterTree.Nodes.Clear();
        
        BuildTreeView();
    }

    /// <summary>
    /// Selects the first node, in GetAllNodes order, whose Value contains counterVar after its
    /// first character, and expands its parent so it is visible; returns false if none matches.
    /// </summary>
    public bool SelectNode(string counterVar)
    {
        ArrayList nodes = CounterTree.GetAllNodes();
        foreach (RadTreeNode node in nodes)
        {
            if(node.Value.IndexOf(counterVar) > 0)
            {
                node.Selected = true;
                node.Parent.Expanded = true;
                return true;
            }
        }
        return false;
    }

    void BuildTreeView()
    {
        Sensor sensor;
        // A non-empty SensorName takes priority over SensorID when choosing the sensor.
        if (_sensorName != "")
        {
            sensor = Sensor.Create(_sensorName);
        }
        else
        {
            sensor = Sensor.Create(_sensorId);
        }
        sensor.BuildCounterTree(_sensorId, CounterTree, true, "");
    }

    #endregion
}
