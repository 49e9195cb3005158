/*
 * An ASP.NET page that edits a sensor's DNS monitoring settings as two editable lists, one for A
 * entries and one for MX entries, each shown in a tree view. On the first request, Page_Load
 * either leaves the lists empty for a new configuration or fills them from the stored protocol
 * XML. The add and delete handlers change the lists on later postbacks. Apply turns the lists back
 * into XML, creates or updates the stored configuration, records a sensor-modified notification
 * and redirects to the monitoring page.
 */
using System;
using System.Web;
using System.Web.UI;

using System.Data;
using System.Data.SqlClient;
using System.Xml;


using Telerik.WebControls;

using TORVINIA.WELTENO;
using DataStore = TORVINIA.WELTENO.DataStore;

public partial class Sensor_InetPro_DnsConfig : System.Web.UI.Page
{
    /// <summary>
    /// These fields are read from the query string on every request, postbacks included, because
    /// the button handlers run after Page_Load and depend on them.
    /// </summary>
    protected bool _new;
    protected int _sensorId;
    protected string _sensorName;   
    protected int _inetpId;

    protected void Page_PreInit(Object sender, EventArgs e)
    {
        // A theme can only be assigned during PreInit, so the cookie is applied here rather than
        // in Page_Load.
        HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
            Page.Theme = themeCookie.Value;
    }


    protected void Page_Load(object sender, EventArgs e)
    {
		// Any value other than exactly "true" means an existing configuration, looked up by the id
		// parameter.
		_new = WebParam.GetStrParamValue("new") == "true";
		_sensorId = WebParam.GetIntParamValue("sensor");
		_sensorName = WebParam.GetStrParamValue("name","");
		_inetpId = WebParam.GetIntParamValue("id");
	
		Sensor st = new Sensor();
        string strDeviceName = st.GetDeviceDisplayName(_sensorId);
		
		// Both names are HTML-encoded before they are placed in the heading.
		Localize1.Text = (string)GetLocalResourceObject("Localize1Resource1.Text")  + " (" + HttpUtility.HtmlEncode(strDeviceName) +"/" + HttpUtility.HtmlEncode(_sensorName) + ")";
	
		// Filling the lists only on the first request keeps the user's unsaved list edits from
		// being overwritten on postback.
		if (!IsPostBack)
		{
			if (_new == true)
			{
				InitConfig();
			}
			else
			{
				LoadConfig();
			}		
            
            //user role
			InitUiByRole();
		}
    }

	private void InitUiByRole()
	{
		RoleManager1.SensorId = _sensorId;

		// Viewers can see the page but cannot save.
		if (WebUser.CurrentUser.Role == WebUser.AdminInfo.AdminRole.Viewer)
		{
			ApplyButton.Enabled = false;
		}
	}
	
    protected void ApplyButton_Click(object sender, EventArgs e)
    {
		if (_new == true)
		{
			CreateConfig();
		}
		else
		{
			UpdateConfig();		
		}

		System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(GlobalConfig.ConnString);           
		// The notification uses the modify code whether a configuration was created or updated.
		DataStore.Sosp.StaNotifyInsert(conn,DataStore.Sosp.NotifyCode.SensorModify,_sensorId,WebUser.CurrentUser.Account);

		Response.Redirect("MonitoringInfo.aspx?id="+_sensorId+"&name="+_sensorName,true);
    }

	protected void InitConfig()
	{
	}

	protected void LoadConfig()
    {
		// parse existent configurations
		System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(GlobalConfig.ConnString);           
		DataSet ds = DataStore.Sosp.InternetProtocolSelectById(conn,_inetpId);
		// If no row is found, the lists stay empty.
		if (ds.Tables[0].Rows.Count>0)
		{
			System.Data.DataRow dr = ds.Tables[0].Rows[0];
			String strConfig = (string)dr["ip_config"];
		
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			
			try
			{
				doc.LoadXml(strConfig);
				
				// protocol 
				XmlNode protoNode = doc.DocumentElement;
				// Child elements other than dnsa and dnsmx are ignored. A list value such as
				// "a;b;" splits into "a", "b" and a trailing empty piece, which is skipped.
				foreach (XmlNode n in protoNode.ChildNodes)
				{
					if (n.Name == "dnsa")
					{
						string lst = n.Attributes["list"].Value;
						string[] ip = lst.Split(';');
						foreach (string i in ip)
						{
							if (i!="")
							{
							((ATreeView.Nodes)).Add(new RadTreeNode(i));
							}
						}
					}

					if (n.Name == "dnsmx")
					{
						string lst = n.Attributes["list"].Value;
						string[] ip = lst.Split(';');
						foreach (string i in ip)
						{
							if (i!="")
							{
							((MxTreeView.Nodes)).Add(new RadTreeNode(i));
							}
						}
					}
				}		
			}
			catch (XmlException)
			{
				// Malformed XML ends loading without an error, keeping any entries already added.
				return;
			}
		}
	}

	protected void CreateConfig()
	{
		CommonConfig1.CreateInetpConfig(GetXmlConfig());
	}

	protected void UpdateConfig()
	{
		CommonConfig1.UpdateInetpConfig(GetXmlConfig());	
	}

	protected string GetXmlConfig()
	{
		// This template has empty lists. If parsing fails, it is returned unchanged.
		string strOutput = "<protocol name=\"dns\"><dnsa list=\"\"></dnsa><dnsmx list=\"\"></dnsmx></protocol>";
		
		

		try
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(strOutput);
			SensorXmlConfig nConfig = new SensorXmlConfig(doc);
			
			XmlNode n = nConfig.FindFirstChildNode("dnsa");
			string strList="";
			foreach (RadTreeNode item in (ATreeView.Nodes))
			{
				// Every entry is followed by ';', so entries x and y give "x;y;", the form
				// LoadConfig splits.
				strList += item.Text + ";";
			}
			n.Attributes["list"].Value = strList;

			n = nConfig.FindFirstChildNode("dnsmx");
			strList="";
			foreach (RadTreeNode item in (MxTreeView.Nodes))
			{
				strList += item.Text + ";";
			}
			n.Attributes["list"].Value = strList;

			
			strOutput = doc.OuterXml;
		}
		catch(XmlException)
		{
		}
		return strOutput;
	}

	protected void AAddButton_Click(object sender, System.EventArgs e)
	{
		// Empty input is ignored. Duplicate entries are not checked.
		if (ATextBox.Text != "")
		{
		((ATreeView.Nodes)).Add(new RadTreeNode(ATextBox.Text));
		ATextBox.Text = "";
		}
	}

	protected void ADelButton_Click(object sender, System.EventArgs e)
	{
		// Only the selected entry is removed. If nothing is selected, nothing happens.
		RadTreeNode node = ((ATreeView.SelectedNode));
		if (node != null)
			node.Remove();		
	}

	protected void MxAddButton_Click(object sender, System.EventArgs e)
	{
		if (MxTextBox.Text != "")
		{
		((MxTreeView.Nodes)).Add(new RadTreeNode(MxTextBox.Text));
		MxTextBox.Text = "";
		}
	}

	protected void MxDelButton_Click(object sender, System.EventArgs e)
	{
		RadTreeNode node = ((MxTreeView.SelectedNode));
		if (node != null)
			node.Remove();		
	}
}
