/*
 * Edits the SMTP settings of one sensor's Internet-protocol check: a send switch, a sender address
 * and a receiver address, stored as a small XML document. Page_Load reads the query string on
 * every request; on the first request it either leaves the controls at their markup defaults (new)
 * or loads the stored XML from the database into them. ApplyButton_Click runs after Page_Load has
 * set the fields. It rebuilds the XML from the controls, passes it to CommonConfig1 to create or
 * update the record, logs a sensor-modify notification and redirects to MonitoringInfo.aspx.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml;
using System.Data.SqlClient;

using TORVINIA.WELTENO.DataStore;

/// <summary>
/// IRequiresSessionState gives the page read/write session state.
/// </summary>
public class Sensor_InetPro_SMTPConfig : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected Admin_WsUser_RoleManager RoleManager1;
    protected Image Image1;
    protected Localize Localize1;
    protected Telerik.WebControls.Tab Tab1;
    protected Telerik.WebControls.Tab Tab2;
    protected Telerik.WebControls.RadTabStrip RadTabStrip1;
    protected Sensor_InetPro_CommonConfig CommonConfig1;
    protected Telerik.WebControls.PageView PageView1;
    protected Localize Localize2;
    protected Image Image2;
    protected Localize Localize3;
    protected CheckBox SmtpCheckBox;
    protected Localize Localize6;
    protected TextBox SenderTextBox;
    protected RegularExpressionValidator RegularExpressionValidator1;
    protected Localize Localize7;
    protected TextBox ReceiverTextBox;
    protected RegularExpressionValidator RegularExpressionValidator2;
    protected Telerik.WebControls.PageView PageView2;
    protected Telerik.WebControls.RadMultiPage RadMultiPage1;
    protected Button ApplyButton;
    protected Button ListButton;
    protected Help_HelpButtonControl HelpButtonControl1;
    protected HtmlForm form1;

    /// <summary>
    /// These four values are parsed from the query string in every Page_Load and are not kept in
    /// ViewState, so a postback only works if it carries the same query string.
    /// </summary>
    protected bool _new;
    protected int _sensorId;
    protected string _sensorName;
    protected int _inetpId;

    protected System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return (System.Web.Profile.DefaultProfile)this.Context.Profile;
        }
    }

    protected ASP.global_asax ApplicationInstance
    {
        get
        {
            return (ASP.global_asax)this.Context.ApplicationInstance;
        }
    }

    /// <summary>
    /// The theme can only be assigned during PreInit or earlier; without a Theme cookie the theme
    /// configured for the site stays in effect.
    /// </summary>
    protected void Page_PreInit(object sender, EventArgs e)
    {
        // Theme settings.
        HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
            this.Page.Theme = themeCookie.Value;
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Only the exact text "true" selects create mode; a missing or different value means the
        // record named by "id" is edited.
        _new = WebParam.GetStrParamValue("new") == "true";
        _sensorId = WebParam.GetIntParamValue("sensor");
        _sensorName = WebParam.GetStrParamValue("name", "");
        _inetpId = WebParam.GetIntParamValue("id");

        Sensor sensor = new Sensor();

        string deviceName = sensor.GetDeviceDisplayName(_sensorId);

        // The device and sensor names are HTML-encoded because a Localize control writes its text
        // into the page as markup.
        Localize1.Text = string.Format("{0} ({1}/{2})",
            (string)GetLocalResourceObject("Localize1Resource1.Text"),
            HttpUtility.HtmlEncode(deviceName), HttpUtility.HtmlEncode(_sensorName));

        // Controls are filled only on the first request; on a postback they already hold the
        // posted values, and loading again would overwrite what the user typed.
        if (!IsPostBack)
        {
            if (_new)
            {
                InitConfig();
            }
            else
            {
                LoadConfig();
            }

            // Run only on the first request: Enabled is kept in ViewState, so the disabled Apply
            // button stays disabled on postbacks.
            InitUiByRole();
        }
    }

    // Init the UI by the role.
    private void InitUiByRole()
    {
        RoleManager1.SensorId = _sensorId;

        // Viewers can open the page but cannot save; every other role keeps the Apply button
        // enabled.
        if (WebUser.CurrentUser.Role == WebUser.AdminInfo.AdminRole.Viewer)
        {
            ApplyButton.Enabled = false;
        }
    }

    /// <summary>
    /// _new comes from Page_Load, which runs before this handler, so the same request decides
    /// between insert and update.
    /// </summary>
    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        if (_new)
        {
            CreateConfig();
        }
        else
        {
            UpdateConfig();
        }

        // Logging sensor notification...
        SqlConnection Conn = new SqlConnection(GlobalConfig.ConnString);
        // The notification is written after both create and update, so either change is logged
        // under the current account.
        Sosp.StaNotifyInsert(Conn, Sosp.NotifyCode.SensorModify,
            _sensorId, WebUser.CurrentUser.Account);

        // Go back to the main config page.
        Response.Redirect("MonitoringInfo.aspx?id=" + _sensorId + "&name=" + HttpUtility.UrlEncode(_sensorName), /* endResponse */ true);
    }

    /// <summary>
    /// A new config starts from the values set in the markup.
    /// </summary>
    protected void InitConfig()
    {
    }

    protected void LoadConfig()
    {
        // Retrieve the Internet protocol config from the DB.
        SqlConnection Conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Sosp.InternetProtocolSelectById(Conn, _inetpId);

        // If no row matches _inetpId, the controls keep their defaults; otherwise only the first
        // row is used.
        if (ds.Tables[0].Rows.Count > 0)
        {
            // Convert the config text to object model and get it populate into the UI.
            DataRow drConfig = ds.Tables[0].Rows[0];
            string configString = (string)drConfig["ip_config"];

            // Malformed stored XML is caught and ignored, so the page still opens with whatever
            // was set before the failure.
            try
            {
                XmlDocument xd = new XmlDocument();
                xd.LoadXml(configString);

                SensorXmlConfig xc = new SensorXmlConfig(xd);

                XmlNode eleSend = xc.FindFirstChildNode("send");
                if (eleSend != null)
                {
                    // Only use="yes" checks the box; any other value leaves it unchecked, which
                    // matches the "yes"/"no" written by GetXmlConfig.
                    SmtpCheckBox.Checked = (xc.GetAttrValue(eleSend, "use") == "yes");
                    SenderTextBox.Text = xc.GetAttrValue(eleSend, "mailfrom");
                    ReceiverTextBox.Text = xc.GetAttrValue(eleSend, "rcptto");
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

    // Return XML config string.
    protected string GetXmlConfig()
    {
        // Constructor the XML config file from the UI.
        string configString =
            "<protocol name=\"smtp\">" +
            "<send use=\"\" mailfrom=\"\" rcptto=\"\">" +
            "</send>" +
            "</protocol>";

        // Starts from a fixed template whose attributes are then filled from the controls. For
        // example, with the box checked, sender a@x and receiver b@y, the send element gets
        // use="yes" mailfrom="a@x" rcptto="b@y". If an XmlException occurs, the unfilled template
        // is returned instead.
        try
        {
            XmlDocument xd = new XmlDocument();
            xd.LoadXml(configString);

            SensorXmlConfig xc = new SensorXmlConfig(xd);

            XmlNode eleSend = xc.FindFirstChildNode("send");
            xc.SetAttrValue(eleSend, "use", SmtpCheckBox.Checked ? "yes" : "no");
            xc.SetAttrValue(eleSend, "mailfrom", SenderTextBox.Text);
            xc.SetAttrValue(eleSend, "rcptto", ReceiverTextBox.Text);

            // configString is replaced only after all three attributes were set, so the result is
            // either complete or the bare template.
            configString = xd.OuterXml;
        }
        catch (XmlException)
        {
        }

        return configString;
    }
}
