/*
 * Creates or edits a threshold rule for one sensor. Page_Load reads the sensor id, sensor name and
 * rule id from request parameters, and a rule id of zero selects create mode. On first load it
 * fills the counter tree and property list, and for an existing rule it reads the stored row and
 * its XML config back into the controls. Apply builds the XML config from the selected counter,
 * property, comparison and threshold. It then inserts or updates the rule, records a modify
 * notification and redirects to ProblemAnalysis.aspx. The id fields are recomputed on every
 * request, including postbacks, so Apply depends on the same query string.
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
using System.Security;
using System.Data.SqlClient;
using TORVINIA.WELTENO.DataStore;

public partial class Sensor_Rule_ThresholdInfo : System.Web.UI.Page
{
    protected int _sensorId;
    protected string _sensorName;
    protected int _ruleId;
    protected bool _new;

    protected System.Web.Profile.DefaultProfile Profile => (System.Web.Profile.DefaultProfile)Context.Profile;
    protected ASP.global_asax ApplicationInstance => (ASP.global_asax)Context.ApplicationInstance;

    protected void Page_PreInit(object sender, EventArgs e)
    {
        // The theme has to be set in PreInit, because ASP.NET rejects changes to Page.Theme after
        // that stage; without the cookie the default theme applies.
        HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
            Page.Theme = themeCookie.Value;
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // A missing parameter falls back to 0 or an empty string, so a request without rid always
        // opens in create mode.
        _sensorId = WebParam.GetIntParamValue("sid", 0);
        _sensorName = WebParam.GetStrParamValue("sname", "");
        _ruleId = WebParam.GetIntParamValue("rid", 0);
        _new = (_ruleId == 0);

        Sensor sensor = new Sensor();
        string deviceDisplayName = sensor.GetDeviceDisplayName(_sensorId);

        // Both names are HTML-encoded because they are placed directly into the control text next
        // to the localized label.
        Localize1.Text = string.Format("{0} ({1}/{2})",
            GetLocalResourceObject("Localize1Resource1.Text"),
            HttpUtility.HtmlEncode(deviceDisplayName), HttpUtility.HtmlEncode(_sensorName));

        RoleManager1.SensorId = _sensorId;
        // Controls are filled only on the first request. Reloading them on postback would
        // overwrite the user's selections before ApplyButton_Click reads them.
        if (!IsPostBack)
        {
            if (_new)
            {
                InitThresholdInfo();
            }
            else
            {
                LoadThresholdInfo();
            }

            InitUiByRole();
            NameTextBox.Focus();
        }

    }

    private void InitUiByRole()
    {
        // Only the Viewer role loses the Apply button; every other role keeps it enabled.
        if (WebUser.CurrentUser.Role == WebUser.AdminInfo.AdminRole.Viewer) ApplyButton.Enabled = false;
    }

    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        if (_new)
        {
            CreateThresholdInfo();
        }
        else
        {
            UpdateThresholdInfo();
        }

        Response.Redirect("ProblemAnalysis.aspx?id=" + _sensorId + "&name=" + _sensorName, true);
    }

    private void InitPropertyComboBox()
    {
        Sensor sensor = Sensor.Create(_sensorId);
        // For an InetproSensor the property list is replaced by a single RTT item. Other sensors
        // keep whatever items the combo box already holds.
        if (sensor is InetproSensor)
        {
            PropertyComboBox.Items.Clear();
            PropertyComboBox.Items.Add(new Telerik.WebControls.RadComboBoxItem("RTT", "RTT"));
        }
    }

    private void InitThresholdInfo()
    {
        CounterTree.SensorID = _sensorId;
        CounterTree.Refresh();

        InitPropertyComboBox();
    }

    private void LoadThresholdInfo()
    {
        CounterTree.SensorID = _sensorId;
        CounterTree.Refresh();

        InitPropertyComboBox();

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Sosp.RuleSelectById(conn, _ruleId);
        // If no row matches the rule id, every control keeps its default value.
        if (ds.Tables[0].Rows.Count > 0)
        {
            DataRow dr = ds.Tables[0].Rows[0];
            NameTextBox.Text = (string)dr["rule_name"];
            ApplyCheckBox.Checked = ((int)dr["rule_apply"] == 1);

            try
            {
                XmlDocument doc = new XmlDocument();
                // The config is read in the shape that MakeRuleConfig writes: a root with a var
                // attribute and a first item child holding property, compare and value. Malformed
                // XML is caught, which leaves the name and apply box filled but the other fields
                // unset.
                doc.LoadXml((string)dr["rule_config"]);
                SensorXmlConfig cfg = new SensorXmlConfig(doc);
                string counterVar = cfg.GetAttrValue(doc.DocumentElement, "var");
                XmlNode node = cfg.FindFirstChildNode(doc.DocumentElement, "item");
                string property = cfg.GetAttrValue(node, "property");
                string compare = cfg.GetAttrValue(node, "compare");
                string threshold = cfg.GetAttrValue(node, "value");
                // The two client-facing fields change only when the tree finds a node for the
                // stored counter var.
                if (CounterTree.SelectNode(counterVar))
                {
                    _counterSelected = "true";
                    _counterValueSelected = CounterTree.SelectedNode.Value;
                }
                PropertyComboBox.SelectedValue = property;
                CompareComboBox.SelectedValue = compare;
                ThresholdTextBox.Text = threshold;
            }
            catch (XmlException)
            {
            }
        }
    }

    private void CreateThresholdInfo()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();
            Common_SelectCounterControl.CounterInfo info = CounterTree.SelectedCounter;
            string counterType = info["counter_type"];
            // A non-numeric counter_id makes int.Parse throw before any rule is written, and the
            // finally block still closes the connection.
            int counterId = int.Parse(info["counter_id"]);
            Sosp.RuleInsert(conn, null,
                _sensorId,
                NameTextBox.Text,
                (int)Sosp.RuleType.Threshold,
                MakeRuleConfig(conn),
                "",
                ApplyCheckBox.Checked ? 1 : 0,
                counterType, counterId);
            conn.Close();

            Sosp.StaNotifyInsert(conn, Sosp.NotifyCode.SensorRuleModify, _sensorId, WebUser.CurrentUser.Account);
        }
        finally
        {
            // Calling Close on a SqlConnection that is already closed does not throw, so the
            // earlier Close is harmless.
            conn.Close();
        }
    }

    private void UpdateThresholdInfo()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();
            Common_SelectCounterControl.CounterInfo info = CounterTree.SelectedCounter;
            string counterType = info["counter_type"];
            int counterId = int.Parse(info["counter_id"]);
            // Unlike the insert, the update passes the counter id but not the counter type.
            Sosp.RuleUpdate(conn, null,
                _ruleId,
                NameTextBox.Text,
                (int)Sosp.RuleType.Threshold,
                MakeRuleConfig(conn),
                "",
                ApplyCheckBox.Checked ? 1 : 0, counterId);
            conn.Close();

            Sosp.StaNotifyInsert(conn, Sosp.NotifyCode.SensorRuleModify, _sensorId, WebUser.CurrentUser.Account);
        }
        finally
        {
            conn.Close();
        }
    }

    private string MakeRuleConfig(SqlConnection conn)
    {
        Common_SelectCounterControl.CounterInfo info = CounterTree.SelectedCounter;
        string counter_var = info["counter_var"];

        // SecurityElement.Escape replaces <, >, &, quotes and apostrophes with entities. For
        // example, a threshold of 10&20 is stored as 10&amp;20, and XmlDocument reads it back as
        // 10&20.
        String compare = SecurityElement.Escape(CompareComboBox.SelectedValue);

        string ruleConfig = "<rule var=\"{0}\">" +
            "<item property=\"{1}\" compare=\"{2}\" value=\"{3}\" />" +
            "</rule>";

        // The property is written from the item text, while LoadThresholdInfo selects it by value;
        // for the RTT item the text and the value are the same.
        ruleConfig = string.Format(ruleConfig,
            SecurityElement.Escape(counter_var),
            SecurityElement.Escape(PropertyComboBox.SelectedItem.Text),
            compare,
            SecurityElement.Escape(ThresholdTextBox.Text));
        return ruleConfig;
    }

    /// <summary>
    /// These are held as the strings "true" and "false" and are set only by LoadThresholdInfo, so a
    /// new rule keeps "false" and an empty value.
    /// </summary>
    protected string _counterSelected = "false";
    protected string _counterValueSelected = "";
}
