/*
 * Edits or creates one alert action in a rule's second action list. Page_Load reads sid, sname,
 * rid and aid from the query on every request; ApplyButton_Click depends on these fields, because
 * the page object is recreated for each postback. On a first request, the alert list fills the
 * combo box before any stored action selects its item in it. Apply inserts or updates the action,
 * records a rule-modified notification, and redirects back to Actions.aspx.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Web.UI.WebControls;
using Telerik.WebControls;
using TORVINIA.WELTENO.DataStore;

/// <summary>
/// An alert action of a rule's second action list (Action2), which Actions.aspx links with
/// sid, sname, rid and aid (0 = new). Written from ActionAlertInfo: the second list keeps no
/// firing condition, so the page holds the recipient group and the description only.
/// </summary>
public class Sensor_Rule_Action2AlertInfo : System.Web.UI.Page
{
    protected Admin_WsUser_RoleManager RoleManager1;
    protected Localize Localize1;
    protected RadComboBox ReceiverComboBox;
    protected TextBox DescTextBox;
    protected Button ApplyButton;

    protected int _sensorId;
    protected string _sensorName;
    protected int _ruleId;
    protected int _actionId;
    protected bool _new;

    protected void Page_PreInit(object sender, EventArgs e)
    {
        System.Web.HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
            this.Page.Theme = themeCookie.Value;
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Missing parameters fall back to 0 or an empty string; an aid of 0 marks a new action.
        _sensorId = WebParam.GetIntParamValue("sid", 0);
        _sensorName = WebParam.GetStrParamValue("sname", "");
        _ruleId = WebParam.GetIntParamValue("rid", 0);
        _actionId = WebParam.GetIntParamValue("aid", 0);
        _new = (_actionId == 0);

        RoleManager1.SensorId = _sensorId;
        if (!IsPostBack)
        {
            // The combo box must be filled before LoadActionInfo, because that method can only
            // select an item that already exists.
            LoadAlert();
            if (!_new)
                LoadActionInfo();

            if (WebUser.CurrentUser.Role == WebUser.AdminInfo.AdminRole.Viewer)
                ApplyButton.Enabled = false;

            InitTitle();
            ReceiverComboBox.Focus();
        }
    }

    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        // The handler checks the Viewer role itself and returns without writing, in addition to
        // the disabled button.
        if (WebUser.CurrentUser.Role == WebUser.AdminInfo.AdminRole.Viewer)
            return;

        RadComboBoxItem selItem = ReceiverComboBox.SelectedItem;
        // The selected value is the alert_id text LoadAlert stored; the user must select an item,
        // since SelectedItem is null when none is selected.
        int alertId = Int32.Parse(selItem.Value);

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();
            if (_new)
                Sosp.Action2Insert(conn, null, _ruleId, selItem.Text, DescTextBox.Text, (int)Sosp.ActionType.Alert, alertId, "", "");
            else
                Sosp.Action2Update(conn, null, _actionId, selItem.Text, DescTextBox.Text, (int)Sosp.ActionType.Alert, alertId, "", new SqlString(""));
        }
        finally
        {
            conn.Close();
            // Because it sits in finally, the notification insert also runs when the insert or
            // update throws.
            Sosp.StaNotifyInsert(conn, Sosp.NotifyCode.SensorRuleModify, _sensorId, WebUser.CurrentUser.Account);
        }

        // Passing true ends the response here, so nothing after this line runs for the request.
        Response.Redirect(string.Format("Actions.aspx?sid={0}&rid={1}&sname={2}", _sensorId, _ruleId, Server.UrlEncode(_sensorName)), true);
    }

    private void InitTitle()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Sosp.RuleSelectById(conn, _ruleId);
        // The title is only set when the rule id matches exactly one row; otherwise the title is
        // left unchanged.
        if (ds.Tables[0].Rows.Count == 1)
        {
            DataRow row = ds.Tables[0].Rows[0];
            string deviceDispName = new Sensor().GetDeviceDisplayName(_sensorId);
            Localize1.Text = string.Format("{0} ({1} - {2}/{3})", (string)GetLocalResourceObject("Localize1Resource1.Text"), (string)row["rule_name"], deviceDispName, _sensorName);
        }
    }

    private void LoadActionInfo()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Sosp.Action2SelectById(conn, _actionId);
        if (ds.Tables[0].Rows.Count > 0)
        {
            DataRow row = ds.Tables[0].Rows[0];
            RadComboBoxItem item = ReceiverComboBox.FindItemByValue(((int)row["alert_id"]).ToString());
            // When the stored alert is not in the list, nothing is selected and the combo box
            // keeps its default.
            if (item != null)
                item.Selected = true;
            DescTextBox.Text = (string)row["action_desc"];
        }
    }

    private void LoadAlert()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Sosp.AlertSelectAll(conn);
        foreach (DataRow row in ds.Tables[0].Rows)
        {
            string title = string.Format("{0} ({1})", (string)row["alert_name"], (string)row["at_name"]);
            // The value holds alert_id as text so the combo box can match it later through
            // FindItemByValue.
            ReceiverComboBox.Items.Add(new RadComboBoxItem(title, ((int)row["alert_id"]).ToString()));
        }
    }
}
