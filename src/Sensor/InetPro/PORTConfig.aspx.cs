/*
 * Edits a sensor's port-protocol settings (port number, end-of-line text, greeting and request
 * command), stored together as attributes of one XML string. Page_Load reads the query parameters
 * into fields on every request. On first display it either fills defaults for a new record or
 * parses the stored XML into the controls. On Apply, GetXmlConfig rebuilds the XML from the
 * controls and passes it to the CommonConfig1 control to create or update the record. The page
 * then records a sensor-modify notification and redirects to the monitoring info page.
 */
using System;
using System.Configuration.Provider;
using System.Data;
using System.Web;
using System.Web.Caching;
using System.Web.SessionState;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.WebControls.Adapters;
using System.Web.Profile;
using System.Xml;
using System.Data.SqlClient;

public class Sensor_InetPro_PORTConfig : System.Web.UI.Page, IRequiresSessionState
{
    protected HtmlHead Head1;
    protected Admin_WsUser_RoleManager RoleManager1;
    protected System.Web.UI.WebControls.Image Image1;
    protected Localize Localize1;
    protected Telerik.WebControls.Tab Tab1;
    protected Telerik.WebControls.Tab Tab2;
    protected Telerik.WebControls.Tab Tab3;
    protected Telerik.WebControls.RadTabStrip RadTabStrip1;
    protected Sensor_InetPro_CommonConfig CommonConfig1;
    protected Telerik.WebControls.PageView PageView1;
    protected Localize Localize2;
    protected System.Web.UI.WebControls.Image Image2;
    protected Localize Localize3;
    protected Localize Localize6;
    protected TextBox PortTextBox;
    protected RangeValidator RangeValidator1;
    protected Localize Localize9;
    protected TextBox EolTextBox;
    protected Localize Localize10;
    protected Localize Localize11;
    protected Localize Localize13;
    protected Telerik.WebControls.PageView PageView2;
    protected Localize Localize4;
    protected System.Web.UI.WebControls.Image Image3;
    protected Localize Localize5;
    protected Localize Localize18;
    protected CheckBox GreetingCheckBox;
    protected Localize Localize7;
    protected TextBox GreetingTextBox;
    protected Localize Localize8;
    protected System.Web.UI.WebControls.Image Image4;
    protected Localize Localize15;
    protected Localize Localize17;
    protected CheckBox SendCmdCheckbox;
    protected Localize Localize16;
    protected TextBox CmdTextBox;
    protected Telerik.WebControls.PageView PageView3;
    protected Telerik.WebControls.RadMultiPage RadMultiPage1;
    protected Button ApplyButton;
    protected Button ListButton;
    protected Help_HelpButtonControl HelpButtonControl1;
    protected HtmlForm form1;

    protected DefaultProfile Profile
    {
        get
        {
            return ((DefaultProfile)(this.Context.Profile));
        }
    }

    protected ASP.global_asax ApplicationInstance
    {
        get
        {
            return ((ASP.global_asax)(this.Context.ApplicationInstance));
        }
    }

    protected void Page_PreInit(object sender, EventArgs e)
    {
        // Reads the theme cookie before controls are built. A request without a "Theme" cookie
        // keeps the configured theme.
        HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
            this.Page.Theme = themeCookie.Value;
    }

    /// <summary>
    /// These are filled by Page_Load on every request, postbacks included. Because Page_Load runs
    /// before button events, ApplyButton_Click always sees the current query values.
    /// </summary>
    protected bool _new;
    protected int _sensorId;
    protected string _sensorName;
    protected int _inetpId;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Only the exact string "true" selects creation mode; any other value, or none, loads
            // an existing record by the "id" parameter.
            _new = (WebParam.GetStrParamValue("new") == "true");
            _sensorId = WebParam.GetIntParamValue("sensor");
            _sensorName = WebParam.GetStrParamValue("name", "");
            _inetpId = WebParam.GetIntParamValue("id");

            Sensor sensor = new Sensor();
            string displayName = sensor.GetDeviceDisplayName(_sensorId);
            // Both names are HTML-encoded before going into the label, so a name such as "<b>"
            // shows as literal text instead of markup.
            Localize1.Text = String.Format("{0} ({1}/{2})", (string)GetLocalResourceObject("Localize1Resource1.Text"), HttpUtility.HtmlEncode(displayName), HttpUtility.HtmlEncode(_sensorName));

            // Controls are filled only on the first GET. On a postback they already hold the
            // user's edits, and reloading here would overwrite them before Apply reads them.
            if (!this.IsPostBack)
            {
                if (_new)
                {
                    InitConfig();
                }
                else
                {
                    LoadConfig();
                }

                InitUiByRole();
            }
        }

        /// <summary>
        /// Runs only on first display. It gives RoleManager1 the sensor id and disables Apply for
        /// Viewer-role users.
        /// </summary>
        private void InitUiByRole()
        {
            RoleManager1.SensorId = _sensorId;

            if (WebUser.CurrentUser.Role == WebUser.AdminInfo.AdminRole.Viewer)
            {
                ApplyButton.Enabled = false;
            }
        }

    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        // The role is checked again here, not just through the disabled button, so a postback from
        // a Viewer saves nothing and sends no notification.
        if (WebUser.CurrentUser.Role == WebUser.AdminInfo.AdminRole.Viewer)
        {
            return;
        }

        if (_new)
        {
            CreateConfig();
        }
        else
        {
            UpdateConfig();
        }

        // The notification is inserted only after the create or update call returns; the
        // connection object is handed to StaNotifyInsert without being opened here.
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        TORVINIA.WELTENO.DataStore.Sosp.StaNotifyInsert(conn, TORVINIA.WELTENO.DataStore.Sosp.NotifyCode.SensorModify, _sensorId, WebUser.CurrentUser.Account);

        // The name is URL-encoded so a value like "A&B" stays one parameter. Passing true ends the
        // response, so nothing after this line runs.
        Response.Redirect("MonitoringInfo.aspx?id=" + _sensorId + "&name=" + HttpUtility.UrlEncode(_sensorName), true);
    }

    protected void InitConfig()
    {
        // A new configuration starts with port 9999; every other field keeps its markup default.
        PortTextBox.Text = "9999";
    }

    protected void LoadConfig()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = TORVINIA.WELTENO.DataStore.Sosp.InternetProtocolSelectById(conn, _inetpId);
        // With no matching row, the controls keep their markup defaults, as for a new record.
        if (ds.Tables[0].Rows.Count > 0)
        {
            DataRow dataRow = ds.Tables[0].Rows[0];
            string ipConfig = (string)dataRow["ip_config"];
            // If the stored text is not well-formed XML, LoadXml throws before any control is set,
            // so the exception is swallowed and the form shows its defaults.
            try {
                XmlDocument portConfig = new XmlDocument();
                portConfig.LoadXml(ipConfig);
                SensorXmlConfig config = new SensorXmlConfig(portConfig);

                XmlNode portNode = config.FindFirstChildNode("port");
                if (portNode != null)
                {
                    PortTextBox.Text = config.GetAttrValue(portNode, "number");
                }

                XmlNode eolNode = config.FindFirstChildNode("eol");
                if (eolNode != null)
                {
                    EolTextBox.Text = config.GetAttrValue(eolNode, "text");
                }

                XmlNode greetingNode = config.FindFirstChildNode("greeting");
                if (greetingNode != null)
                {
                    // The box is checked only when the attribute is exactly "yes"; "no", "YES" or
                    // any other text leaves it unchecked.
                    GreetingCheckBox.Checked = (config.GetAttrValue(greetingNode, "use") == "yes");
                    GreetingTextBox.Text = config.GetAttrValue(greetingNode, "text");
                }

                XmlNode requestNode = config.FindFirstChildNode("request");
                if (requestNode != null)
                {
                    SendCmdCheckbox.Checked = (config.GetAttrValue(requestNode, "use") == "yes");
                    CmdTextBox.Text = config.GetAttrValue(requestNode, "text");
                }
            }
            catch(XmlException)
            {}
        }
    }


    protected void CreateConfig()
    {
        // Create and update send the same XML built from the controls; CommonConfig1 does the
        // actual storage.
        CommonConfig1.CreateInetpConfig(GetXmlConfig());
    }

    protected void UpdateConfig()
    {
        CommonConfig1.UpdateInetpConfig(GetXmlConfig());
    }

    protected string GetXmlConfig()
    {
        // The template fixes the element order and attribute names; only the attribute values come
        // from the controls. The checkboxes are written as "yes" or "no", matching what LoadConfig
        // tests for.
        string content = @"<protocol name=""port""><port number=""""></port><eol text=""""></eol><greeting use="""" text=""""></greeting><request use="""" text=""""></request></protocol>";
        try
        {
            XmlDocument portConfig = new XmlDocument();
            portConfig.LoadXml(content);
            SensorXmlConfig config = new SensorXmlConfig(portConfig);
            XmlNode portNode = config.FindFirstChildNode("port");
            config.SetAttrValue(portNode, "number", PortTextBox.Text);
            XmlNode eolNode = config.FindFirstChildNode("eol");
            config.SetAttrValue(eolNode, "text", EolTextBox.Text);
            XmlNode greetingNode = config.FindFirstChildNode("greeting");
            config.SetAttrValue(greetingNode, "use", (GreetingCheckBox.Checked ? "yes":"no"));
            config.SetAttrValue(greetingNode, "text", GreetingTextBox.Text);
            XmlNode requestNode = config.FindFirstChildNode("request");
            config.SetAttrValue(requestNode, "use", (SendCmdCheckbox.Checked ? "yes":"no"));
            config.SetAttrValue(requestNode, "text", CmdTextBox.Text);

            content = portConfig.OuterXml;
        }
        catch (XmlException)
        { }

        // If an XmlException occurs, the unfilled template is returned, so every value is saved
        // empty.
        return content;
    }
}
