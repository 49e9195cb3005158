/*
 * Serves a web page that creates or edits one alert action attached to a sensor rule. Page_Load
 * reads the sensor, rule and action ids and the sensor name from the request, and an action id of
 * 0 selects create mode. On the first request the receiver list is filled from all alerts. Then
 * either defaults are set or the stored action is loaded into the combo box, the description and
 * the condition control. Apply inserts or updates the action through Sosp, records a rule-modify
 * notice for the sensor, and redirects back to the rule's action list.
 */
using System;
using System.Data;
using System.Globalization;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using TORVINIA.WELTENO.DataStore;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using Telerik.WebControls;

public partial class Sensor_Rule_ActionAlertInfo : System.Web.UI.Page
{
    /// <summary>
    /// These request values are read again on every load, postbacks included, so the Apply handler
    /// works with the same ids as the first render.
    /// </summary>
    protected int _sensorId;
    protected string _sensorName;
    protected int _ruleId;
    protected int _actionId;
    /// <summary>
    /// True when no action id was given, which makes Apply insert a row rather than update one.
    /// </summary>
    protected bool _new;

    protected void Page_PreInit(object sender, System.EventArgs e)
    {
        // The theme is set in PreInit because a page theme can only be assigned before this stage
        // ends; without the cookie the default theme stays.
        HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
            this.Page.Theme = themeCookie.Value;
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        _sensorId = WebParam.GetIntParamValue("sid", 0);
        _sensorName = WebParam.GetStrParamValue("sname", "");
        _ruleId = WebParam.GetIntParamValue("rid", 0);
        _actionId = WebParam.GetIntParamValue("aid", 0);

        _new = (_actionId == 0);

        RoleManager1.SensorId = _sensorId;
        // Controls are filled only on the first request. On postback, view state keeps the user's
        // choices, and refilling would add every alert to the combo box a second time.
        if (!IsPostBack)
        {
            if (_new)
                InitActionInfo();
            else
                LoadActionInfo();
            InitUiByRole();

            InitTitle();

            ReceiverComboBox.Focus();
        }
    }

    private void InitUiByRole()
    {
        if(WebUser.CurrentUser.Role == WebUser.AdminInfo.AdminRole.Viewer)
            ApplyButton.Enabled = false;
    }

    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        // Viewers already see a disabled button, but the role is checked again here so that a
        // posted click from a viewer writes nothing.
        if (WebUser.CurrentUser.Role == WebUser.AdminInfo.AdminRole.Viewer)
            return;

        if (_new)
            CreateActionInfo();
        else
            UpdateActionInfo();

        // Passing true ends the response right after the redirect is sent.
        Response.Redirect(string.Format("Actions.aspx?sid={0}&rid={1}&sname={2}", _sensorId, _ruleId, _sensorName), true);
    }

    private void InitTitle()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Sosp.RuleSelectById(conn, _ruleId);
        if (ds.Tables[0].Rows.Count == 1) // should be
        {
            DataRow row = ds.Tables[0].Rows[0];
            Sensor dev = new Sensor();
            String deviceDispName = dev.GetDeviceDisplayName(_sensorId);
            // The title reads, for example, "<label> (Rule A - Dev1/Temp)": the resource text,
            // then the rule name, the device display name and the sensor name, each HTML-encoded.
            Localize1.Text = string.Format("{0} ({1} - {2}/{3})", (string)GetLocalResourceObject("Localize1Resource1.Text"), HttpUtility.HtmlEncode((string)row["rule_name"]), HttpUtility.HtmlEncode(deviceDispName), HttpUtility.HtmlEncode(_sensorName));
        }
    }

    private void InitActionInfo()
    {
        LoadAlert();
        // New actions start with flag 1 and interval 0; the other condition values keep the
        // control's own defaults.
        ActionCondition.Flag = 1;
        ActionCondition.Interval = 0;
    }

    private void LoadActionInfo()
    {
        // LoadAlert has to run first, because the stored alert id is matched against the items it
        // adds.
        LoadAlert();

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Sosp.ActionSelectById(conn, _actionId);
        if (ds.Tables[0].Rows.Count > 0)
        {
            DataRow row = ds.Tables[0].Rows[0];

            int alertId = (int)row["alert_id"];

            // This selects the receiver whose value string equals the stored alert id; if none
            // matches, nothing is selected.
            foreach (RadComboBoxItem item in ReceiverComboBox.Items)
            {
                if (item.Value == alertId.ToString())
                {
                    item.Selected = true;
                    break;
                }
            }
            DescTextBox.Text = (string)row["action_desc"];

            ActionCondition.Flag = (int)row["action_flag"];
            if (CultureInfo.CurrentCulture.TwoLetterISOLanguageName == "ko")
            {
                ActionCondition.RecentResult = (int)row["action_recentresult"];
                ActionCondition.RecentFail = (int)row["action_recentfail"];
            }
            else
            {
                ActionCondition.RecentResult = (int)row["action_recentresult"];
                ActionCondition.RecentFail = (int)row["action_recentfail"];
            }
            ActionCondition.FailSeq = (int)row["action_failseq"];
            ActionCondition.Interval = (int)row["action_interval"];
        }
    }

    private void CreateActionInfo() {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();
            RadComboBoxItem selItem = ReceiverComboBox.SelectedItem;
            // The item's display text becomes the action title, and its value, the alert id string
            // written by LoadAlert, is parsed back to an int.
            String title = selItem.Text;
            int alertId = Int32.Parse(selItem.Value);

            if (CultureInfo.CurrentCulture.TwoLetterISOLanguageName == "ko")
            {
                // The row is inserted as an Alert action under the current rule, with the
                // condition values taken from ActionCondition and a fixed DateTime value.
                Sosp.ActionInsert(conn, null, _ruleId, title, DescTextBox.Text, (int)TORVINIA.WELTENO.DataStore.Sosp.ActionType.Alert, alertId, "", "",
                    ActionCondition.Flag, ActionCondition.FailSeq, ActionCondition.RecentFail, ActionCondition.RecentResult, ActionCondition.Interval, new DateTime(1900, 1, 1));
            }
            else
            {
                Sosp.ActionInsert(conn, null, _ruleId, title, DescTextBox.Text, (int)TORVINIA.WELTENO.DataStore.Sosp.ActionType.Alert, alertId, "", "",
                    ActionCondition.Flag, ActionCondition.FailSeq, ActionCondition.RecentFail, ActionCondition.RecentResult, ActionCondition.Interval, new DateTime(1900, 1, 1));
            }
        }
        finally
        {
            // Because this is a finally block, the notice for the sensor is attempted even when
            // the insert throws.
            conn.Close();
            Sosp.StaNotifyInsert(conn, Sosp.NotifyCode.SensorRuleModify, _sensorId, WebUser.CurrentUser.Account);
        }
    }

    private void UpdateActionInfo()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();
            RadComboBoxItem selItem = ReceiverComboBox.SelectedItem;
            String title = selItem.Text;
            int alertId = Int32.Parse(selItem.Value);

            if (CultureInfo.CurrentCulture.TwoLetterISOLanguageName == "ko")
            {
                // This updates the existing action row by its id; the title and alert id again
                // come from the selected receiver.
                Sosp.ActionUpdate(conn, null, _actionId, title, DescTextBox.Text, (int)Sosp.ActionType.Alert, alertId, "", new SqlString(""),
                    ActionCondition.Flag, ActionCondition.FailSeq, ActionCondition.RecentFail, ActionCondition.RecentResult, ActionCondition.Interval);
            }
            else
            {
                Sosp.ActionUpdate(conn, null, _actionId, title, DescTextBox.Text, (int)Sosp.ActionType.Alert, alertId, "", new SqlString(""),
                    ActionCondition.Flag, ActionCondition.FailSeq, ActionCondition.RecentFail, ActionCondition.RecentResult, ActionCondition.Interval);
            }
        }
        finally
        {
            conn.Close();
            Sosp.StaNotifyInsert(conn, Sosp.NotifyCode.SensorRuleModify, _sensorId, WebUser.CurrentUser.Account);
        }
    }

    private void LoadAlert()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Sosp.AlertSelectAll(conn);

        foreach (DataRow row in ds.Tables[0].Rows)
        {
            int type = (int)row["at_id"];
            int alertId = (int)row["alert_id"];
            // Each item shows the alert name and the type name, for example "Ops Mail (Email)",
            // and carries the alert id as its value.
            string title = string.Format("{0} ({1})", (string)row["alert_name"], (string)row["at_name"]); 
            ReceiverComboBox.Items.Add(new RadComboBoxItem(title, alertId.ToString()));
        }
    }
}
