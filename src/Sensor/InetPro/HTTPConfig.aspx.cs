/*
 * An ASP.NET page for editing one sensor's HTTP check settings, which are stored as a single XML
 * document: URL and port, a logon user and encrypted password, a cookie list, and options for
 * matching an expression in the response. On the first request it either seeds a new, empty
 * configuration or parses the saved XML into the form controls. On Apply, GetXmlConfig builds the
 * XML back from the controls and hands it to CommonConfig1 to create or update the record. The
 * page then records a sensor-modify notification and redirects. Between postbacks, the encrypted
 * password is kept in ViewState and the cookie list lives in CookieTree.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Telerik.WebControls;
using TORVINIA.WELTENO.Crypt;
using TORVINIA.WELTENO.DataStore;

public partial class Sensor_InetPro_HTTPConfig : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
	protected Admin_WsUser_RoleManager RoleManager1;
	protected System.Web.UI.WebControls.Image Image1;
	protected Localize Localize1;
	protected Tab Tab1;
	protected Tab Tab2;
	protected Tab Tab3;
	protected Tab Tab4;
	protected Tab Tab5;
	protected RadTabStrip RadTabStrip1;
	protected Sensor_InetPro_CommonConfig CommonConfig1;
	protected PageView PageView1;
	protected Localize Localize2;
	protected System.Web.UI.WebControls.Image Image2;
	protected Localize Localize3;
	protected Localize Localize4;
	protected Localize Localize8;
	protected TextBox UrlTextBox;
	protected Localize Localize9;
	protected TextBox PortTextBox;
	protected RangeValidator RangeValidator1;
	protected PageView PageView2;
	protected Localize Localize5;
	protected System.Web.UI.WebControls.Image Image3;
	protected Localize Localize6;
	protected Localize Localize10;
	protected TextBox UserTextBox;
	protected Localize Localize11;
	protected TextBox PwdTextBox;
	protected Label PwdLabel;
	protected PageView PageView3;
	protected Localize Localize12;
	protected System.Web.UI.WebControls.Image Image4;
	protected Localize Localize14;
	protected Localize Localize15;
	protected TextBox CookieTextBox;
	protected Button AddCookieButton;
	protected Localize Localize16;
	protected RadTreeView CookieTree;
	protected Button DelCookieButton;
	protected RadAjaxPanel RadAjaxPanel1;
	protected PageView PageView4;
	protected Localize Localize17;
	protected System.Web.UI.WebControls.Image Image5;
	protected Localize Localize18;
	protected Localize Localize19;
	protected CheckBox ConsistCheckBox;
	protected CheckBox ReCheckBox;
	protected TextBox ReTextBox;
	protected RadioButtonList ReContainList;
	protected CheckBox CaseCheckBox;
	protected PageView PageView5;
	protected RadMultiPage RadMultiPage1;
	protected Button ApplyButton;
	protected Button ListButton;
	protected Help_HelpButtonControl HelpButtonControl1;
	protected HtmlForm form1;

	protected DefaultProfile Profile
	{
		get { return (DefaultProfile)Context.Profile; }
	}

	protected ASP.global_asax ApplicationInstance
	{
		get { return (ASP.global_asax)Context.ApplicationInstance; }
	}

	/// <summary>
	/// The theme has to be applied in PreInit, because ASP.NET rejects changes to Page.Theme in
	/// later stages.
	/// </summary>
	protected void  Page_PreInit(object sender, EventArgs e)
	{
		HttpCookie themeCookie = Request.Cookies["Theme"];
		if (themeCookie != null)
			this.Page.Theme = themeCookie.Value;
	}

	protected void Page_Load(object sender, EventArgs e)
	{
		// Query parameters are read on every request, postbacks included, because these fields are
		// not persisted and the Apply handler depends on them.
		_new        = WebParam.GetStrParamValue("new") == "true";
		_sensorId   = WebParam.GetIntParamValue("sensor", 0);
		_sensorName = WebParam.GetStrParamValue("name", "");
		
		_inetpId    = WebParam.GetIntParamValue("id");
		
		Sensor sensor = new Sensor();
		string deviceDisplayName = sensor.GetDeviceDisplayName(_sensorId);
		Localize1.Text = string.Format("{0} ({1}/{2})", (string)GetLocalResourceObject("Localize1Resource1.Text"), HttpUtility.HtmlEncode(deviceDisplayName), HttpUtility.HtmlEncode(_sensorName));
		
		// Controls are filled only on the first request, so a postback keeps what the user has
		// typed instead of overwriting it with stored values.
		if(!IsPostBack)
		{
			if(_new)
				InitConfig();
			else
				LoadConfig();
			//===============根据角色调整界面===================
		    InitUiByRole();
		}
	}

    private void InitUiByRole()
    {
        RoleManager1.SensorId = _sensorId;


        //主管无权配置网络协议
        if (WebUser.CurrentUser.Role == WebUser.AdminInfo.AdminRole.Manager)
        {
            ApplyButton.Enabled = false;
        }
    }
	
	/// <summary>
	/// The record is saved before the notification is inserted. The redirect passes true, which
	/// ends the response, so nothing after it runs.
	/// </summary>
	protected void ApplyButton_Click(object sender, EventArgs e)
	{
		if(_new)
			CreateConfig();
		else
			UpdateConfig();
			
		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        Sosp.StaNotifyInsert(conn, Sosp.NotifyCode.SensorModify, _sensorId, WebUser.CurrentUser.Account);
		
        Response.Redirect("MonitoringInfo.aspx?id=" + _sensorId + "&name=" + Server.UrlEncode(_sensorName), true);
	}
	
	protected void InitConfig()
	{
		// This gives GetXmlConfig a stored password to fall back on when a new configuration is
		// saved with the password box left empty.
		this.ViewState["password"] = CryptPassword.Encrypt("");
		PwdLabel.Visible = false;
	}
	
	protected void LoadConfig()
	{
		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Sosp.InternetProtocolSelectById(conn, _inetpId);
		// If no row matches _inetpId, the form keeps its default control values.
		if(ds.Tables[0].Rows.Count > 0)
		{
			DataRow dr = ds.Tables[0].Rows[0];
			string xml = (string)dr["ip_config"];
			
			// Only XmlException is caught. An element or attribute missing from well-formed XML
			// still throws past this handler. When the handler does catch, controls filled before
			// the error keep their values.
			try
            {
                System.Xml.XmlDocument xd = new System.Xml.XmlDocument();
                xd.LoadXml(xml);
                
                SensorXmlConfig config = new SensorXmlConfig(xd);
                foreach(System.Xml.XmlNode node in config.RootNode.ChildNodes)
				{
					if(node.Name == "requests")
					{
						System.Xml.XmlNode request = config.FindFirstChildNode(node, "request");
						UrlTextBox.Text = request.Attributes["url" ].Value;
						PortTextBox.Text = request.Attributes["port"].Value;
						
						System.Xml.XmlNode cookies = config.FindFirstChildNode(request, "cookies");
						foreach(System.Xml.XmlNode cookie in cookies.ChildNodes)
						{
							string name  = cookie.Attributes["name"].Value;
							string value = cookie.Attributes["value"].Value;
							// Each cookie is shown as "name=value". GetXmlConfig later splits this
							// text back into its two parts.
							CookieTree.Nodes.Add(new RadTreeNode(name + "=" + value));
						}
					}
					else if(node.Name == "logon")
					{
						UserTextBox.Text = node.Attributes["user"].Value;
                        string _encPwd = node.Attributes["pass"].Value;
                        // The decrypted password only decides whether PwdLabel shows that one is
                        // set. The plain text is never placed in a control, and the encrypted form
                        // is kept for the save.
                        string _pwd = CryptPassword.Decrypt(_encPwd);
						PwdLabel.Visible = _pwd != "";
						this.ViewState["password"] = _encPwd;
					}
					else if(node.Name == "expressions")
					{
						System.Xml.XmlNode exp = config.FindFirstChildNode(node, "expression");
						ConsistCheckBox.Checked      = exp.Attributes["constant"].Value == "yes";
						
						ReCheckBox.Checked           = exp.Attributes["use"     ].Value == "yes";
						ReTextBox.Text               = exp.Attributes["text"    ].Value;
						// Index 0 stands for "contain = yes" and any other value selects index 1.
						// On save, the chosen item's value is written back, not its index.
						ReContainList.SelectedIndex  = exp.Attributes["contain" ].Value == "yes" ? 0 : 1;
						CaseCheckBox.Checked         = exp.Attributes["case"    ].Value == "yes";
					}
                }
            }
            catch(System.Xml.XmlException)
            {
                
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
		// This template supplies every element and attribute that the steps below look up or
		// overwrite, so each of those lookups finds its node.
		string xml = "<protocol name=\"http\"><logon user=\"\" pass=\"\"></logon><requests><request url=\"\" port=\"\"><cookies></cookies></request></requests><expressions><expression use=\"\" case=\"\" constant=\"\" text=\"\" contain=\"\"></expression></expressions></protocol>";
		try
		{
			System.Xml.XmlDocument xd = new System.Xml.XmlDocument();
			xd.LoadXml(xml);
			
			SensorXmlConfig config = new SensorXmlConfig(xd);
			
			System.Xml.XmlNode logon = config.FindFirstChildNode(xd.DocumentElement, "logon");
			config.SetAttrValue(logon, "user", UserTextBox.Text);
			// An empty password box keeps the previously stored encrypted password, so the user
			// only types a password when changing it.
			string encPwd = PwdTextBox.Text.Length > 0 ? CryptPassword.Encrypt(PwdTextBox.Text) : (string)this.ViewState["password"];
			config.SetAttrValue(logon, "pass", encPwd);
			
			System.Xml.XmlNode requests = config.FindFirstChildNode("requests");
			System.Xml.XmlNode request = config.FindFirstChildNode(requests, "request");
			config.SetAttrValue(request, "url",  UrlTextBox.Text);
			config.SetAttrValue(request, "port", PortTextBox.Text);

			System.Xml.XmlNode cookies = config.FindFirstChildNode(request, "cookies");
			foreach(RadTreeNode treeNode in CookieTree.GetAllNodes())
			{
				// The split is limited to two parts, so only the first '=' separates name from
				// value. For example, "sid=a=b" gives name "sid" and value "a=b". Text with no '='
				// gives one part and is skipped silently.
				string[] strs = treeNode.Text.Split(new char[] { '=' }, 2);
				if(strs.GetLength(0) == 2)
				{
					System.Xml.XmlNode cookie = xd.CreateElement("cookie");
                    cookie.InnerText = " ";

					System.Xml.XmlAttribute name = xd.CreateAttribute("name");
					name.Value = strs[0];
					System.Xml.XmlAttribute value = xd.CreateAttribute("value");
					value.Value = strs[1];
                    cookie.Attributes.Append(name);
					cookie.Attributes.Append(value);
					cookies.AppendChild(cookie);
				}
			}
				
			System.Xml.XmlNode expressions = config.FindFirstChildNode("expressions");
			System.Xml.XmlNode expression = config.FindFirstChildNode(expressions, "expression");
			expression.Attributes["constant"].Value = ConsistCheckBox.Checked ? "yes" : "no";
			
			expression.Attributes["use"     ].Value = ReCheckBox.Checked ? "yes" : "no";
			expression.Attributes["text"    ].Value = ReTextBox.Text;
			expression.Attributes["contain" ].Value = ReContainList.SelectedValue;
			expression.Attributes["case"    ].Value = CaseCheckBox.Checked ? "yes" : "no";
			
			// xml is replaced only after every step succeeds. If an XmlException is thrown
			// earlier, the unfilled template is returned instead.
			xml = xd.OuterXml;
		}
		catch(System.Xml.XmlException)
		{	
			
		}
		
		return xml;
	}

	protected void AddCookieButton_Click(object sender, EventArgs e)
	{
		// Text is added as typed. Whether it has the name=value form is checked only when saving.
		if(CookieTextBox.Text != "")
		{
			CookieTree.Nodes.Add(new RadTreeNode(CookieTextBox.Text));
		}
	}
	protected void DelCookieButton_Click(object sender, EventArgs e)
	{		
		// Nothing happens when no cookie node is selected.
		if(CookieTree.SelectedNode != null)
		{
			CookieTree.SelectedNode.Remove();
		}
	}
	protected bool _new;
	protected int _sensorId;
	protected string _sensorName;
	protected int _inetpId;
}
