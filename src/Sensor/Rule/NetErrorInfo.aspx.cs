/*
 * Serves the edit page for one sensor's network-error rule. Every request reads the sensor id,
 * sensor name and rule id from request parameters, and a rule id of 0 puts the page in create
 * mode. On the first load the page fills the name and apply controls from the stored rule and
 * disables Apply for viewers. Apply inserts or updates the rule as type NetError, records a
 * rule-modify notification and returns to ProblemAnalysis for the same sensor.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Telerik.WebControls;
using TORVINIA.WELTENO.DataStore;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using TORVINIA.WELTENO;

public partial class Sensor_Rule_NetErrorInfo : System.Web.UI.Page
{
    /// <summary>
    /// These fields are set again from request parameters on every request in Page_Load, which runs
    /// before ApplyButton_Click, so the click handler sees them.
    /// </summary>
    protected int _sensorId;
    protected string _sensorName;
    protected int _ruleId = 0;
    protected bool _new = false;

    protected void Page_PreInit(object sender, EventArgs e)
    {
        // Page.Theme can only be assigned during PreInit, so the cookie is read here and not in
        // Page_Load.
        HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
            this.Page.Theme = themeCookie.Value;
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        _sensorId = WebParam.GetIntParamValue("sid", 0);
        _sensorName = WebParam.GetStrParamValue("sname", "");
        _ruleId = WebParam.GetIntParamValue("rid", 0);
        // A missing rid or rid=0 creates a rule, while rid=7 edits rule 7.
        _new = _ruleId == 0;

        Sensor sensor = new Sensor();
        String deviceName = sensor.GetDeviceDisplayName(_sensorId);
        // Both names are HTML-encoded before they go into the label text.
        Localize1.Text = String.Format("{0} ({1}/{2})", GetLocalResourceObject("Localize1Resource1.Text"), HttpUtility.HtmlEncode(deviceName), HttpUtility.HtmlEncode(_sensorName));

        RoleManager1.SensorId = _sensorId;
        // On a postback the controls keep the posted values, so loading the rule again would
        // overwrite the user's edits.
        if (!IsPostBack)
        {
            if (_new)
                InitNeterrorInfo();
            else
                LoadNeterrorInfo();
            InitUiByRole();
            NameTextBox.Focus();
        }
    }

    #region UI Initialization

    private void InitUiByRole()
    {
        if (WebUser.CurrentUser.Role == WebUser.AdminInfo.AdminRole.Viewer)
            ApplyButton.Enabled = false;
    }

    #endregion

    #region UI Operation

    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        if (_new)
            CreateNeterrorInfo();
        else
            UpdateNeterrorInfo();
        // Passing true ends the response after the redirect, and the sensor name is URL-encoded
        // for the query string.
        Response.Redirect("ProblemAnalysis.aspx?id=" + _sensorId + "&name=" + HttpUtility.UrlEncode(_sensorName), true);
    }

    #endregion

    #region SQL

    private void InitNeterrorInfo()
    {

    }
    private void LoadNeterrorInfo()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet d = Sosp.RuleSelectById(conn, _ruleId);
        if (d.Tables[0].Rows.Count > 0)
        {
            DataRow r = d.Tables[0].Rows[0];
            NameTextBox.Text = (String)r["rule_name"];
            // rule_apply is stored as an int, and 1 means the box is checked.
            ApplyCheckBox.Checked = ((int)r["rule_apply"]) == 1;
        }
    }
    private void CreateNeterrorInfo()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();
            // The checkbox is saved as 1 or 0, which is the encoding that LoadNeterrorInfo reads
            // back.
            Sosp.RuleInsert(conn, null,
                _sensorId, NameTextBox.Text, (int)Sosp.RuleType.NetError, "", "", ApplyCheckBox.Checked ? 1 : 0,
                SqlString.Null, SqlInt32.Null);
            conn.Close();
            Sosp.StaNotifyInsert(conn, Sosp.NotifyCode.SensorRuleModify, _sensorId, WebUser.CurrentUser.Account);
        }
        finally { conn.Close(); }
    }
    private void UpdateNeterrorInfo()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();
            Sosp.RuleUpdate(conn, null,
                _ruleId, NameTextBox.Text, (int)Sosp.RuleType.NetError, "", "", ApplyCheckBox.Checked ? 1 : 0, 0);
            conn.Close();
            Sosp.StaNotifyInsert(conn, Sosp.NotifyCode.SensorRuleModify, _sensorId, WebUser.CurrentUser.Account);
        }
        finally { conn.Close(); }
    }

    #endregion
}
