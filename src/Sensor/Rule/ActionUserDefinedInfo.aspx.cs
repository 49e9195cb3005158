/*
 * Serves the edit form for a user-defined rule action, creating a new action when the query
 * carries no action id and updating the existing one otherwise. Page_Load reads the sensor, rule
 * and action ids from the query and, on the first request only, fills the form and title.
 * ApplyButton_Click then writes the form back through Sosp, records a rule-change notification for
 * the sensor, and redirects to the action list. The ids and _new are re-read on every request, so
 * postbacks rely on the query string still carrying them.
 */
using TORVINIA.WELTENO.DataStore;

public partial class Sensor_Rule_ActionUserDefinedInfo : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected new System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)Context.Profile; }
    }

    protected new ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)Context.ApplicationInstance; }
    }

    protected void Page_PreInit(object sender, System.EventArgs e)
    {
        // The theme must be set during PreInit; a missing Theme cookie leaves the page's default
        // theme.
        System.Web.HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
            this.Page.Theme = themeCookie.Value;
    }


    protected int _sensorId;
    protected string _sensorName;
    protected int _ruleId;
    protected int _actionId;
    protected bool _new;

    protected void Page_Load(object sender, System.EventArgs e)
    {
        // Missing or unparsable query values fall back to 0 or an empty string.
        _sensorId = WebParam.GetIntParamValue("sid", 0);
        _sensorName = WebParam.GetStrParamValue("sname", "");
        _ruleId = WebParam.GetIntParamValue("rid", 0);
        _actionId = WebParam.GetIntParamValue("aid", 0);

        // An action id of 0 selects create mode; any other value selects edit mode.
        _new = (_actionId == 0) ? true : false;

        // Set on every request, postbacks included, so the role manager always sees the current
        // sensor.
        RoleManager1.SensorId = _sensorId;
        // Controls are filled only on the first GET; on postback ViewState keeps the user's edits,
        // which reloading here would overwrite.
        if (!IsPostBack)
        {
            if (_new) InitActionInfo();
            else LoadActionInfo();

            InitUiByRole();
            InitTitle();

            NameTextBox.Focus();
        }
    }

    private void InitUiByRole()
    {
        // Viewers can open the form but cannot save it.
        if ((WebUser.CurrentUser.Role == WebUser.AdminInfo.AdminRole.Viewer))
        {
            ApplyButton.Enabled = false;
        }
    }


    private void InitTitle()
    {
        System.Data.SqlClient.SqlConnection sc = new System.Data.SqlClient.SqlConnection(GlobalConfig.ConnString);
        System.Data.DataSet ds = Sosp.RuleSelectById(sc, _ruleId);
        // The title is set only when exactly one rule matches; otherwise Localize1 keeps its
        // markup text.
        if (ds.Tables[0].Rows.Count == 1)
        {
            System.Data.DataRow dr = ds.Tables[0].Rows[0];

            string deviceDisplayName = new Sensor().GetDeviceDisplayName(_sensorId);

            // With a rule named Disk, device Srv1 and sensor C:, this gives "<resource text> (Disk
            // - Srv1/C:)".
            Localize1.Text = string.Format("{0} ({1} - {2}/{3})",
                (string)GetLocalResourceObject("Localize1Resource1.Text"),
                (string)dr["rule_name"],
                deviceDisplayName,
                _sensorName);
        }
    }

    #region Add, Modify Parameter
    protected void ApplyButton_Click(object sender, System.EventArgs e)
    {
        if (_new)
            CreateActionInfo();
        else
            UpdateActionInfo();

        // The sensor name is URL-encoded so characters such as & or spaces survive in the list
        // page's query string.
        Response.Redirect(string.Format("Actions.aspx?sid={0}&rid={1}&sname={2}", _sensorId, _ruleId, Server.UrlEncode(_sensorName)), true);
    }

    private void InitActionInfo()
    {
        // New actions start with Flag 1 and Interval 0.
        ActionCondition.Flag = 1;
        ActionCondition.Interval = 0;
    }

    private void LoadActionInfo()
    {
        System.Data.SqlClient.SqlConnection sc = new System.Data.SqlClient.SqlConnection(GlobalConfig.ConnString);
        System.Data.DataSet ds = Sosp.ActionSelectById(sc, _actionId);

        // When no row is found, the text boxes stay empty and the condition control keeps its own
        // values.
        if (ds.Tables[0].Rows.Count > 0)
        {
            System.Data.DataRow dr = ds.Tables[0].Rows[0];
            NameTextBox.Text = (string)dr["action_name"];
            DescTextBox.Text = (string)dr["action_desc"];
            ScriptTextBox.Text = (string)dr["action_script"];
            // These columns are cast directly, so each must hold a non-null int.
            ActionCondition.Flag = (int)dr["action_flag"];
            ActionCondition.RecentResult = (int)dr["action_recentresult"];
            ActionCondition.RecentFail = (int)dr["action_recentfail"];
            ActionCondition.FailSeq = (int)dr["action_failseq"];
            ActionCondition.Interval = (int)dr["action_interval"];
        }
    }

    private void CreateActionInfo()
    {
        System.Data.SqlClient.SqlConnection sc = new System.Data.SqlClient.SqlConnection(GlobalConfig.ConnString);

        try
        {
            sc.Open();

            // The action type is always UserDefined, with the fixed 0 and empty-string arguments
            // and 1900-01-01 as the last argument.
            Sosp.ActionInsert(
                sc,
                null,
                _ruleId,
                NameTextBox.Text,
                DescTextBox.Text,
                (int)Sosp.ActionType.UserDefined,
                0,
                "",
                ScriptTextBox.Text,
                ActionCondition.Flag,
                ActionCondition.FailSeq,
                ActionCondition.RecentFail,
                ActionCondition.RecentResult,
                ActionCondition.Interval,
                new System.DateTime(1900, 1, 1));
        }

        finally
        {
            sc.Close();

            // Because it sits in finally, the notification is written even when the insert throws,
            // and only after the connection is closed.
            Sosp.StaNotifyInsert(sc, Sosp.NotifyCode.SensorRuleModify, _sensorId, WebUser.CurrentUser.Account);
        }
    }

    private void UpdateActionInfo()
    {
        System.Data.SqlClient.SqlConnection sc = new System.Data.SqlClient.SqlConnection(GlobalConfig.ConnString);

        try
        {
            sc.Open();

            // Updates the row identified by _actionId with the same fixed type arguments as the
            // insert.
            Sosp.ActionUpdate(
                sc,
                null,
                _actionId,
                NameTextBox.Text,
                DescTextBox.Text,
                (int)Sosp.ActionType.UserDefined,
                0,
                "",
                (System.Data.SqlTypes.SqlString)ScriptTextBox.Text,
                ActionCondition.Flag,
                ActionCondition.FailSeq,
                ActionCondition.RecentFail,
                ActionCondition.RecentResult,
                ActionCondition.Interval);
        }
        finally
        {
            sc.Close();

            Sosp.StaNotifyInsert(sc, Sosp.NotifyCode.SensorRuleModify, _sensorId, WebUser.CurrentUser.Account);
        }
    }
    #endregion

}
