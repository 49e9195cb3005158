/*
 * Edits a sensor's database-query settings, which are stored as an XML document. On the first
 * request the page either starts a blank config or reads the stored XML for the id parameter and
 * fills the boxes, decrypting the connection string. On Apply it rebuilds the XML from the boxes,
 * passes it to CommonConfig1 to create or update, inserts a sensor-modify notification and
 * redirects to the monitoring page. The decrypted connection string is also kept in ViewState, so
 * an empty box on postback falls back to the stored value.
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

using TORVINIA.WELTENO.Crypt;
using TORVINIA.WELTENO.DataStore;

public partial class Sensor_InetPro_DBMSConfig : System.Web.UI.Page
{
    /// <summary>
    /// These are read again from the request parameters on every Page_Load, so the postback
    /// handlers see the same values as the first request.
    /// </summary>
    protected bool _new;
    protected int _sensorId;
    protected string _sensorName;
    protected int _inetpId;

    protected void Page_PreInit(Object sender, EventArgs e)
    {
        // ASP.NET only accepts a Page.Theme assignment during PreInit, so the cookie is applied
        // here and not in Page_Load.
        HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
        {
            Page.Theme = themeCookie.Value;
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        _new = WebParam.GetStrParamValue("new") == "true";
        _sensorId = WebParam.GetIntParamValue("sensor");
        _sensorName = WebParam.GetStrParamValue("name", "");
        _inetpId = WebParam.GetIntParamValue("id");

        Sensor snsr = new Sensor();
        string deviceName = snsr.GetDeviceDisplayName(_sensorId);
        // Both names are HTML-encoded before they are placed in the label text.
        Localize1.Text = string.Format("{0} ({1}/{2})",
            (string)GetLocalResourceObject("Localize1Resource1.Text"),
            HttpUtility.HtmlEncode(deviceName),
            HttpUtility.HtmlEncode(_sensorName));

        // Filling the boxes only on the first request keeps a user's edits from being overwritten
        // before ApplyButton_Click reads them.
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
            InitUiByRole();
        }
    }

    private void InitUiByRole()
    {
        RoleManager1.SensorId = _sensorId;
        // Viewers can see the settings but cannot submit them.
        if (WebUser.CurrentUser.Role == WebUser.AdminInfo.AdminRole.Viewer)
        {
            ApplyButton.Enabled = false;
        }
    }

    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        // create config record & update xml config
        if (_new)
        {
            // The new parameter from the query string decides whether a record is created or an
            // existing one is updated.
            CreateConfig();
        }
        else
        {
            UpdateConfig();
        }

        // start notify
        System.Data.SqlClient.SqlConnection conn =
            new System.Data.SqlClient.SqlConnection(GlobalConfig.ConnString);
        Sosp.StaNotifyInsert(conn, Sosp.NotifyCode.SensorModify, _sensorId, WebUser.CurrentUser.Account);

        // redirect monitoring info
        Response.Redirect("MonitoringInfo.aspx?id=" + _sensorId + "&name=" + _sensorName, true);
    }

    protected void InitConfig()
    {
        // An empty string gives GetXmlConfig a non-null fallback when the connection box is left
        // empty.
        ViewState["connstr"] = "";
    }

    protected void LoadConfig()
    {
        // get xml config from sosp
        System.Data.SqlClient.SqlConnection conn =
            new System.Data.SqlClient.SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Sosp.InternetProtocolSelectById(conn, _inetpId);

        // If no row matches, the boxes keep their defaults.
        if (ds.Tables[0].Rows.Count > 0)
        {
            DataRow dr = ds.Tables[0].Rows[0];
            string cfgXML = (string)dr["ip_config"];

            // parsing config xml into input boxes
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(cfgXML);
                SensorXmlConfig xmlCfg = new SensorXmlConfig(doc);

                // 1. get connection string
                XmlNode conn_node = xmlCfg.FindFirstChildNode("conn");
                if (conn_node != null)
                {
                    // The str attribute holds the encrypted connection string.
                    ConnStrTextBox.Text = CryptPassword.Decrypt(xmlCfg.GetAttrValue(conn_node, "str"));
                    ViewState["connstr"] = ConnStrTextBox.Text;
                }

                // 2. get & set query
                XmlNode query_node = xmlCfg.FindFirstChildNode("query");
                if (query_node != null)
                {
                    // Only the exact value "yes" checks the box; any other value leaves it
                    // unchecked.
                    SqlCheckBox.Checked = xmlCfg.GetAttrValue(query_node, "check") == "yes";
                    SqlTextBox.Text = xmlCfg.GetAttrValue(query_node, "text");
                    CompareTextBox.Text = xmlCfg.GetAttrValue(query_node, "compare");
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
        // This template is returned unchanged, with empty attributes, if building the XML throws
        // an XmlException.
        string xmlCfg = "<protocol name=\"odbc\"><conn str=\"\"></conn><query compare=\"\" text=\"\" check=\"\"></query></protocol>";

        try
        {
            // create template xml
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xmlCfg);
            SensorXmlConfig xmlConfigHolder = new SensorXmlConfig(doc);

            // 1. set connection string
            XmlNode conn_node = xmlConfigHolder.FindFirstChildNode("conn");
            // For example, if the box is posted back empty and the loaded value was stored in
            // ViewState, that stored value is encrypted again instead of an empty string.
            string connStr = ConnStrTextBox.Text.Length > 0 ? ConnStrTextBox.Text : (string)ViewState["connstr"];
            xmlConfigHolder.SetAttrValue(conn_node, "str", CryptPassword.Encrypt(connStr));

            // 2. set query
            XmlNode query_node = xmlConfigHolder.FindFirstChildNode("query");
            xmlConfigHolder.SetAttrValue(query_node, "check", SqlCheckBox.Checked ? "yes" : "no");
            xmlConfigHolder.SetAttrValue(query_node, "text", SqlTextBox.Text);
            xmlConfigHolder.SetAttrValue(query_node, "compare", CompareTextBox.Text);

            // save updated xml
            xmlCfg = doc.OuterXml;
        }
        catch (XmlException)
        {
        }

        // On success this is the filled document's OuterXml; otherwise it is the template above.
        return xmlCfg;
    }
}
