/*
 * Lets a user choose counters for one sensor from a catalogue tree, inspect a chosen counter's
 * properties and add the checked ones to the sensor. Page_Load reads the sensor id and name on
 * every request, so each handler below can use them. The tree is filled by an AJAX request with
 * the argument "LoadCatalog". Clicking a node rebinds the property grid, which finds the counter's
 * item element in the sensor's XML configuration by group name and counter name. OK adds the
 * checked items, records a notify row if anything was added, and redirects back.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml;

using Telerik.WebControls;

using TORVINIA.WELTENO.DataStore;

public partial class Sensor_Wmi_AddCounters : System.Web.UI.Page
{
    /// <summary>
    /// Set in Page_Load, which ASP.NET runs before postback and AJAX event handlers, so every
    /// handler sees the current request's value.
    /// </summary>
    protected int _sensorId;
    /// <summary>
    /// Shown HTML-encoded in the label, and passed on unchanged in the redirect query string.
    /// </summary>
    protected string _sensorName;

    protected void Page_PreInit(object sender, EventArgs e)
    {
        // Theme must be set in PreInit, when the Theme cookie is present.
        HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
            Page.Theme = themeCookie.Value;
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        _sensorId = WebParam.GetIntParamValue("id", 0);
        _sensorName = WebParam.GetStrParamValue("name", "");

        // Image and label are set only on the first load; on postbacks their values come back from
        // view state.
        if (!IsPostBack)
        {
            Sensor sensor = Sensor.Create(_sensorId);
            SensorImage.ImageUrl = "~/Images/Sensor/" + sensor.Image;

            string deviceName = sensor.GetDeviceDisplayName(_sensorId);
            SensorLabel.Text = string.Format("{0}/{1}", HttpUtility.HtmlEncode(deviceName), HttpUtility.HtmlEncode(_sensorName));
        }
    }

    protected void RadAjaxManager1_AjaxRequest(object sender, AjaxRequestEventArgs e)
    {
        string error;

        // Only the "LoadCatalog" argument does anything; any other argument is ignored.
        if (e.Argument == "LoadCatalog")
        {
            Sensor sensor = Sensor.Create(_sensorId);
            sensor.BuildCatalogTreeWithAllInstances(_sensorId, CatalogTreeView, out error);

            // On failure the error text becomes a single node without a checkbox. OK is enabled
            // only when the tree loaded cleanly.
            if (error != "")
            {
                CatalogTreeView.CheckBoxes = false;
                CatalogTreeView.Nodes.Add(new RadTreeNode(error));
            }
            else
            {
                OKButton.Enabled = true;
            }
        }
    }

    protected void OKButton_Click(object sender, EventArgs e)
    {
        Sensor sensor = Sensor.Create(_sensorId);

        // A SensorModify notify row is written only when items were actually added, which is when
        // the call returns true.
        if (sensor.AddItemsIntoCatalogTree(_sensorId, CatalogTreeView))
        {
            SqlConnection sqlConn = new SqlConnection(GlobalConfig.ConnString);
            Sosp.StaNotifyInsert(sqlConn, Sosp.NotifyCode.SensorModify, _sensorId, WebUser.CurrentUser.Account);
        }

        // The redirect always happens, whether or not anything was added; passing true ends the
        // response here. Sensor/MonitoringInfo.aspx sends each sensor kind to its own catalogue.
        Response.Redirect("../MonitoringInfo.aspx?id=" + _sensorId.ToString() +
            "&name=" + _sensorName, true);
    }

    protected void CatalogTreeView_NodeClick(object o, RadTreeNodeEventArgs e)
    {
        if (CatalogTreeView.SelectedNode != null)
        {
            PropGrid.Rebind();
        }
    }

    protected void PropGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
    {
        DataTable propDataTable = new DataTable("Properties");

        propDataTable.Columns.Add("Name");
        propDataTable.Columns.Add("Value");

        RadTreeNode counterNode = CatalogTreeView.SelectedNode;

        if (counterNode != null)
        {
            Sensor sensor = Sensor.Create(_sensorId);
            NodeInfo info = new NodeInfo(counterNode.Value);

            // A node counts as a counter if its parsed type is "counter" or its raw value is
            // exactly "counter". Four rows follow in a fixed order: name, description, unit and
            // scale.
            if (info.Type == "counter" || counterNode.Value == "counter")
            {
                XmlNode itemConfig = GetXmlItemNode(sensor, counterNode);

                DataRow row = propDataTable.NewRow();
                row["Name"] = (string)GetLocalResourceObject("PropCounter");
                row["Value"] = sensor.XmlConfig.GetAttrValue(itemConfig, "name");
                propDataTable.Rows.Add(row);

                row = propDataTable.NewRow();
                row["Name"] = (string)GetLocalResourceObject("PropDesc");
                row["Value"] = sensor.XmlConfig.GetAttrValue(itemConfig, "desc");
                propDataTable.Rows.Add(row);

                row = propDataTable.NewRow();
                row["Name"] = (string)GetLocalResourceObject("PropUnit");
                row["Value"] = sensor.XmlConfig.GetAttrValue(itemConfig, "unit");
                propDataTable.Rows.Add(row);

                row = propDataTable.NewRow();
                row["Name"] = (string)GetLocalResourceObject("PropScale");
                row["Value"] = sensor.XmlConfig.GetAttrValue(itemConfig, "scale");
                propDataTable.Rows.Add(row);
            }
        }

        // With no counter selected, the grid binds to an empty table that still has the Name and
        // Value columns.
        PropGrid.DataSource = propDataTable;
    }

    private XmlNode GetXmlItemNode(Sensor sensor, RadTreeNode counterNode)
    {
        string counterName = counterNode.Text;
        string groupName;

        // The group is found past an optional instance level. For Group > Instance > Counter, the
        // parent is an instance, so the grandparent "Group" is used. For Group > Counter, the
        // parent "Group" is used directly.
        NodeInfo info = new NodeInfo(counterNode.Parent.Value);

        if (info.Type == "instance" || counterNode.Parent.Value == "instance")
        {
            RadTreeNode instanceNode = counterNode.Parent;
            groupName = instanceNode.Parent.Text;
        }
        else
        {
            groupName = counterNode.Parent.Text;
        }

        // <group:- ~> <item:- ~>
        XmlNode groupConfig = sensor.XmlConfig.FindFirstChildNode("group", "name", groupName);

        // Returns null when no group element matches groupName.
        if (groupConfig != null)
        {
            return sensor.XmlConfig.FindFirstChildNode(groupConfig, "item", "name", counterName);
        }

        return null;
    }
}
