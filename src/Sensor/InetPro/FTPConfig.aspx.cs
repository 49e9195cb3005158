/*
 * Edits the FTP logon settings (site, port, user and password) of one sensor's internet-protocol
 * entry. On the first request it either seeds an empty password or loads the stored XML config
 * into the text boxes. On Apply it rebuilds the XML from the boxes and passes it to CommonConfig1
 * to create or update the entry. It then records a sensor-modify notification and redirects to the
 * monitoring page. The encrypted password is carried between requests in ViewState.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Xml;

using TORVINIA.WELTENO;
using TORVINIA.WELTENO.Crypt;
using TORVINIA.WELTENO.DataStore;

public partial class Sensor_InetPro_FTPConfig : System.Web.UI.Page
{
    /// <summary>
    /// These are read from the query string on every request, postbacks included, so
    /// ApplyButton_Click sees the same mode and ids as the first load.
    /// </summary>
    protected bool _new;
    protected int _sensorId;
    protected string _sensorName;
    protected int _inetpId;

    protected void Page_PreInit(object sender, EventArgs e)
    {
        HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
            Page.Theme = themeCookie.Value;
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Only the exact value "true" selects create mode; any other value edits the entry named
        // by id.
        _new = (WebParam.GetStrParamValue("new")=="true");
        _sensorId = WebParam.GetIntParamValue("sensor");
        _sensorName = WebParam.GetStrParamValue("name","");
        _inetpId = WebParam.GetIntParamValue("id");
        Sensor objSensor = new Sensor(); 
        string deviceName = objSensor.GetDeviceDisplayName(_sensorId);

        Localize1.Text = string.Format("{0} ({1}/{2})", GetLocalResourceObject("Localize1Resource1.Text"), HttpUtility.HtmlEncode(deviceName), HttpUtility.HtmlEncode(_sensorName));
        // Fields are filled only on the first request so that postbacks keep the user's edits.
        if(!IsPostBack)
        {
            if (_new)
                InitConfig();
            else
                LoadConfig();
            InitUiByRole();
        }       
    }

    private void InitUiByRole()
    {
        RoleManager1.SensorId = _sensorId;
        // Viewers can open the page, but with Apply disabled they cannot save changes.
        if (WebUser.CurrentUser.Role == WebUser.AdminInfo.AdminRole.Viewer)
        {
            ApplyButton.Enabled = false;
        }
    }

    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        if (_new)
            CreateConfig();
        else
            UpdateConfig();
        SqlConnection cnn = new SqlConnection(GlobalConfig.ConnString);
        // The notification is written only after the create or update call has returned.
        Sosp.StaNotifyInsert(cnn, Sosp.NotifyCode.SensorModify, _sensorId, WebUser.CurrentUser.Account);
        // Passing true ends the response here, so nothing after the redirect runs.
        Response.Redirect("MonitoringInfo.aspx?id=" + _sensorId + "&name=" + Server.UrlEncode(_sensorName),true);
    }

    protected void InitConfig()
    {
        // This gives GetXmlConfig a stored value to fall back on when a new entry is applied with
        // the password box left blank.
        ViewState["password"] = CryptPassword.Encrypt("");
        PwdLabel.Visible = false;
    }

    protected void LoadConfig()
    {
        SqlConnection cnn = new SqlConnection(GlobalConfig.ConnString);
        DataSet dst = Sosp.InternetProtocolSelectById(cnn, _inetpId);

        // If no row matches the id, every field stays blank.
        if (dst.Tables[0].Rows.Count > 0)
        {
            DataRow drow = dst.Tables[0].Rows[0];
            string ipConfig = (string)drow["ip_config"];
            try
            {
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.LoadXml(ipConfig);
                SensorXmlConfig config = new SensorXmlConfig(xmldoc);
                XmlNode logonnode = config.FindFirstChildNode("logon");
                if(logonnode != null)
                {
                    SiteTextBox.Text = config.GetAttrValue(logonnode, "site");
                    PortTextBox.Text = config.GetAttrValue(logonnode, "port");
                    UserTextBox.Text = config.GetAttrValue(logonnode, "user");
                    string encpass = config.GetAttrValue(logonnode, "pass");
                    string password = CryptPassword.Decrypt(encpass);
                    // The label shows only when a password is stored, and ViewState keeps the
                    // encrypted form rather than the plain text.
                    PwdLabel.Visible = (password != "");
                    ViewState["password"] = encpass;
                }
            }
            catch (XmlException)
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
        string xmlconfig = "<protocol name=\"ftp\"><logon site=\"\" user=\"\" pass=\"\" port=\"\"></logon></protocol>";
        try
        {
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.LoadXml(xmlconfig);
            SensorXmlConfig config = new SensorXmlConfig(xmldoc);
            XmlNode logonnode = config.FindFirstChildNode("logon");

            config.SetAttrValue(logonnode, "site", SiteTextBox.Text);
            config.SetAttrValue(logonnode, "port", PortTextBox.Text);
            config.SetAttrValue(logonnode, "user", UserTextBox.Text);
            // An empty box reuses the ViewState value that was loaded or seeded earlier, so the
            // stored password is kept; any typed text is encrypted and replaces it.
            string encpass = (PwdTextBox.Text.Length > 0)?CryptPassword.Encrypt(PwdTextBox.Text):(string)ViewState["password"];
            config.SetAttrValue(logonnode, "pass", encpass);
            xmlconfig = xmldoc.OuterXml;
        }
        catch (XmlException)
        {
        }
        return xmlconfig;
    }
}
