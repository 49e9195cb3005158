/*
 * Shows one sensor's catalog tree and, for the node picked in it, a Name/Value property grid read
 * from the data store, and lets users delete catalog items. On the first request Page_Load sets
 * the title and builds the tree. A node click calls PropGrid.Rebind, which leads to
 * PropGrid_NeedDataSource; that method reads the node's NodeInfo and fills the table through the
 * snmpget or snmptrap loader. The Ajax "DeleteItem" request removes the selected node's items from
 * the sensor and then from the tree, checking role and license again first.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Drawing;

using TORVINIA.WELTENO.DataStore;

public partial class Sensor_Snmp_MonitoringInfo : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
	/// <summary>
	/// Read from the request on every load, postbacks included, so the click and Ajax handlers that
	/// run after Page_Load can use it; a missing "id" gives 0.
	/// </summary>
	protected int _sensorId;
	protected string _sensorName;

	protected new System.Web.Profile.DefaultProfile Profile
	{
		get { return (System.Web.Profile.DefaultProfile)this.Context.Profile; }
	}

	protected new ASP.global_asax ApplicationInstance
	{
		get { return (ASP.global_asax)this.Context.ApplicationInstance; }
	}

	protected void Page_PreInit(object sender, System.EventArgs e)
	{
		// set theme
		HttpCookie themeCookie = Request.Cookies["Theme"];
		if (themeCookie != null)
			this.Page.Theme = themeCookie.Value;

	}

	protected void Page_Load(object sender, System.EventArgs e)
	{
		// get parameters
		_sensorId = WebParam.GetIntParamValue("id", 0);
		_sensorName = WebParam.GetStrParamValue("name", "");

		// The title, tree and button states are set only on the first request; RefreshButton_Click
		// rebuilds the tree on demand by clearing it first.
		if (!IsPostBack)
		{
			// sensor
			Sensor sensor = Sensor.Create(_sensorId);

			// sensor title
			SensorImage.ImageUrl = "~/Images/Sensor/" + sensor.Image;
			string devName = sensor.GetDeviceDisplayName(_sensorId);
			// Encoding follows formatting, so both parts are escaped in the joined text, e.g.
			// device "dev" and name "cpu" give "dev/cpu".
			SensorLabel.Text = HttpUtility.HtmlEncode(string.Format("{0}/{1}", devName, _sensorName));

			// build catalog tree
			sensor.BuildCatalogTree(_sensorId, CatalogTreeView);

			InitUiByRole();

			// The license check uses the sensor's own Name, not the name passed in the request.
			InitUiByLicense(sensor.Name);
		}
	}

	private void InitUiByRole()
	{
		// RoleManager
		RoleManager1.SensorId = _sensorId;

		// Viewer权限只允许查看，不允许进行修改操作
		if (WebUser.CurrentUser.Role == WebUser.AdminInfo.AdminRole.Viewer)
		{
			AddButton.Enabled = false;
			DelButton.Enabled = false;
		}
	}

	/// <summary>
	/// Neither this method nor InitUiByRole re-enables a button, so when either one disables it, it
	/// stays disabled.
	/// </summary>
	private void InitUiByLicense(string sensorName)
	{
		License license = new License();
		if (!license.IsValidSensorLicense(sensorName))	// 如License不允许，则禁止对指标的动态添加删除操作
		{
			LicenseErrorLabel.Visible = true;
			AddButton.Enabled = false;
			DelButton.Enabled = false;
		}
	}


	/// <summary>
	/// Repeats the role and license checks at the moment of deletion, so the delete handler does
	/// not rely on the buttons being disabled.
	/// </summary>
	private bool CanModifyCatalog(string sensorName)
	{
		if (WebUser.CurrentUser.Role == WebUser.AdminInfo.AdminRole.Viewer)
			return false;

		License license = new License();
		return license.IsValidSensorLicense(sensorName);
	}

	protected void RefreshButton_Click(object sender, System.EventArgs e)
	{
		Sensor sensor = Sensor.Create(_sensorId);

		// clear catalog tree
		CatalogTreeView.Nodes.Clear();

		// build catalog tree
		sensor.BuildCatalogTree(_sensorId, CatalogTreeView);
	}

	protected void RadAjaxManager1_AjaxRequest(object sender, Telerik.WebControls.AjaxRequestEventArgs e)
	{
		// Any other argument is ignored.
		if (e.Argument == "DeleteItem")
		{
			// get selected node of catalog tree view
			Telerik.WebControls.RadTreeNode curr = this.CatalogTreeView.SelectedNode;
			if (curr != null)
			{
				// delete items of the node from the sensor's catalog
				Sensor sensor = Sensor.Create(_sensorId);
				// Returning here leaves both the store and the tree unchanged.
				if (!CanModifyCatalog(sensor.Name))
					return;
				// Items are removed from the sensor before the node leaves the tree, so if this
				// call throws, the node stays visible.
				sensor.RemoveItemsFromCatalogTree(curr);

				// delete from catalog tree
				curr.Remove();
			}
		}
	}

	protected void CatalogTreeView_NodeClick(object o, Telerik.WebControls.RadTreeNodeEventArgs e)
	{
		// get selected node of catalog tree view
		if (this.CatalogTreeView.SelectedNode != null)
		{
			// rebind property grid
			PropGrid.Rebind();	// PropGrid_NeedDataSource will be invoked
		}
	}

	/// <summary>
	/// The table always gets both columns; with no selected node, or a Defined value other than the
	/// two cases, the grid binds to an empty table.
	/// </summary>
	protected void PropGrid_NeedDataSource(object source, Telerik.WebControls.GridNeedDataSourceEventArgs e)
	{
		// original data table
		DataTable dt = new DataTable("Properties");
		dt.Columns.Add("Name");
		dt.Columns.Add("Value");

		// get selected node of catalog tree view
		Telerik.WebControls.RadTreeNode curr = this.CatalogTreeView.SelectedNode;
		if (curr != null)
		{
			// sensor
			Sensor sensor = Sensor.Create(_sensorId);

			// node type and id
			NodeInfo ni = new NodeInfo(curr.Value);

			switch (ni.Defined)
			{
				case "snmpget":
					GetSnmpgetProperties(dt, ni.Id, sensor);
					break;

				case "snmptrap":
					GetTrapProperties(dt, ni.Id, sensor);
					break;
			}
		}

		// bind data
		PropGrid.DataSource = dt;
	}

	private void GetSnmpgetProperties(DataTable dt, int id, Sensor sensor)
	{
		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

		DataSet ds = TORVINIA.WELTENO.DataStore.Sosp.SnmpGetSelectById(conn, id);
		// An unknown id adds no rows.
		if (ds.Tables[0].Rows.Count > 0)
		{
			DataRow srcRow = ds.Tables[0].Rows[0];

			// counter
			string counter = (string)srcRow["snmp_name"];

			// base
			DataRow dr = dt.NewRow();
			dr["Name"] = (string)this.GetLocalResourceObject("PropCounter");
			dr["Value"] = counter;
			dt.Rows.Add(dr);

			// varbind
			dr = dt.NewRow();
			dr["Name"] = (string)this.GetLocalResourceObject("PropVar");
			dr["Value"] = (string)srcRow["snmp_var"];
			dt.Rows.Add(dr);

			// desc
			dr = dt.NewRow();
			dr["Name"] = (string)this.GetLocalResourceObject("PropDesc");
			dr["Value"] = sensor.GetCounterDesc(counter);
			dt.Rows.Add(dr);

			// snmp get
			dr = dt.NewRow();
			dr["Name"] = (string)this.GetLocalResourceObject("PropOID");
			string oid = (string)srcRow["snmp_oidtext"];
			// A space follows each dot, e.g. "1.3.6" is shown as "1. 3. 6".
			dr["Value"] = oid.Replace(".", ". ");
			dt.Rows.Add(dr);

			// unit
			dr = dt.NewRow();
			dr["Name"] = (string)this.GetLocalResourceObject("PropUnit");
			dr["Value"] = (string)srcRow["snmp_unit"];
			dt.Rows.Add(dr);

			// scale
			dr = dt.NewRow();
			dr["Name"] = (string)this.GetLocalResourceObject("PropScale");
			// At least one decimal and up to seven, e.g. 2 shows as "2.0" and 0.125 as "0.125".
			dr["Value"] = string.Format("{0:0.0######}", (double)srcRow["snmp_scale"]);
			dt.Rows.Add(dr);
		}
	}

	/// <summary>
	/// Trap filters produce three rows: name, description and notification OID. The description is
	/// looked up by tf_name through sensor.GetCounterDesc.
	/// </summary>
	private void GetTrapProperties(DataTable dt, int id, Sensor sensor)
	{
		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

		DataSet ds = TORVINIA.WELTENO.DataStore.Sosp.SnmpTrapFilterSelectById(conn, id);
		if (ds.Tables[0].Rows.Count > 0)
		{
			DataRow srcRow = ds.Tables[0].Rows[0];

			// counter
			string counter = (string)srcRow["tf_name"];

			// base
			DataRow dr = dt.NewRow();
			dr["Name"] = (string)this.GetLocalResourceObject("PropName");
			dr["Value"] = counter;
			dt.Rows.Add(dr);

			// desc
			dr = dt.NewRow();
			dr["Name"] = (string)this.GetLocalResourceObject("PropDesc");
			dr["Value"] = sensor.GetCounterDesc(counter);
			dt.Rows.Add(dr);

			// trap
			dr = dt.NewRow();
			dr["Name"] = (string)this.GetLocalResourceObject("PropTrapOID");
			dr["Value"] = (string)srcRow["tf_notify_id"];
			dt.Rows.Add(dr);
		}
	}
}
