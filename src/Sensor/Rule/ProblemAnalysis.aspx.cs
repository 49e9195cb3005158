/*
 * Shows the problem-analysis rules of one sensor in a Telerik RadGrid and lets the user add, edit
 * or delete them. Page_Load reads the sensor id and name from the request. On first load it also
 * fills the header, limits the UI for viewer-role users and trims the add-rule menu to the rule
 * types the sensor supports. The grid pulls its rows through RuleGrid_NeedDataSource, and
 * ItemDataBound locks InetError rows. ItemCommand redirects to a per-type editor page carrying
 * sid, sname and rid, and a delete removes the rule by id and then records a SensorRuleModify
 * notification.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using Telerik.WebControls;
using DataStore = TORVINIA.WELTENO.DataStore;

public class Sensor_Rule_ProblemAnalysis : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected Admin_WsUser_RoleManager RoleManager1;
    protected System.Web.UI.WebControls.Image SensorImage;
    protected Localize Localize1;
    protected Label SensorLabel;
    protected Localize Localize2;
    protected RadGrid RuleGrid;
    protected Button AddRuleButton;
    protected Help_HelpButtonControl HelpButton;
    protected RadMenu AddRuleMenu;
    protected HtmlForm form1;

    /// <summary>
    /// Get profile
    /// </summary>
    protected System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)this.Context.Profile; }
    }

    /// <summary>
    /// Get Global
    /// </summary>
    protected ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)this.Context.ApplicationInstance; }
    }

    /// <summary>
    /// Sensor id and name are read from the request on every request, postbacks included, with 0
    /// and an empty string passed as defaults.
    /// </summary>
    protected int _sensorId;
    protected string _sensorName;
    /// <summary>
    /// Round-trips through ViewState["ruleId"] between the first load and later postbacks.
    /// </summary>
    protected int _selectedRuleId;

    /// <summary>
    /// The theme is taken from the Theme cookie here because ASP.NET only accepts a page theme
    /// change during PreInit; without the cookie the configured theme stays.
    /// </summary>
    protected void Page_PreInit(object sender, EventArgs e)
    {
        HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
            this.Page.Theme = themeCookie.Value;
    }

    /// <summary>
    /// Page load event
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        _sensorId = WebParam.GetIntParamValue("id", 0);
        _sensorName = WebParam.GetStrParamValue("name", "");

        // Set on every request, not only the first, so the role manager control always knows which
        // sensor it serves.
        RoleManager1.SensorId = _sensorId;
        if (!IsPostBack)
        {
            Sensor sensor;

            sensor = Sensor.Create(_sensorId);
            SensorImage.ImageUrl = "~/Images/Sensor/" + sensor.Image;

            string deviceName = sensor.GetDeviceDisplayName(_sensorId);
            // Device and sensor names are HTML-encoded separately and joined as "device/sensor"
            // for the header label.
            SensorLabel.Text = string.Format("{0}/{1}",
                                             HttpUtility.HtmlEncode(deviceName),
                                             HttpUtility.HtmlEncode(_sensorName));

            InitUiByRole();
            InitAddRuleMenu(sensor);

            // Saved on first load so that the postback branch below can restore it; the unboxing
            // cast there expects this entry to exist.
            ViewState["ruleId"] = _selectedRuleId;
        }
        else
        {
            _selectedRuleId = (int)ViewState["ruleId"];
        }
    }

    private void InitUiByRole()
    {
        // Viewers get a read-only list: adding is disabled and the delete column is hidden.
        if (WebUser.CurrentUser.Role == WebUser.AdminInfo.AdminRole.Viewer)
        {
            AddRuleButton.Enabled = false;

            GridColumn deleteColumn =
                  RuleGrid.MasterTableView.Columns.FindByUniqueName("DeleteColumn");
            deleteColumn.Visible = false;
        }
    }

    private void InitAddRuleMenu(Sensor sensor)
    {
        // For this sensor type five rule types are removed at once, and the return skips the XML
        // checks below. Only menu items for types not in this list remain.
        if (sensor is InetproSensor)
        {
            DeleteMenuItems(AddRuleMenu, new DataStore.Sosp.RuleType[] {
                                DataStore.Sosp.RuleType.UserScript,
                                DataStore.Sosp.RuleType.Trap,
                                DataStore.Sosp.RuleType.Syslog,
                                DataStore.Sosp.RuleType.NTEvent,
                                DataStore.Sosp.RuleType.NetError
                                });
            return;
        }
        
        // Trap rules are offered only when the sensor's XML config has a group node named Traps;
        // Syslog and NTEvent below follow the same pattern with their own group names.
        if (sensor.XmlConfig.FindFirstChildNode(
            "group", "name", "Traps") == null)
        {
            DeleteMenuItems(AddRuleMenu, new DataStore.Sosp.RuleType[] {
                                DataStore.Sosp.RuleType.Trap });
        }

        if (sensor.XmlConfig.FindFirstChildNode(
            "group", "name", "Syslog") == null)
        {
            DeleteMenuItems(AddRuleMenu, new DataStore.Sosp.RuleType[] {
                                DataStore.Sosp.RuleType.Syslog });
        }

        if (sensor.XmlConfig.FindFirstChildNode(
            "group", "name", "NTEvent") == null)
        {
            DeleteMenuItems(AddRuleMenu, new DataStore.Sosp.RuleType[] {
                                DataStore.Sosp.RuleType.NTEvent });
        }


        // UserScript is removed on this path too, so neither path ever leaves it in the menu.
        DeleteMenuItems(AddRuleMenu, new DataStore.Sosp.RuleType[] {
                            DataStore.Sosp.RuleType.UserScript });
    }

    /// <summary>
    /// Menu item values hold the rule type's integer value as a string, so a type whose value is 3
    /// matches the item with value "3". Types with no matching item are skipped, so removing one
    /// twice does no harm.
    /// </summary>
    private void DeleteMenuItems(RadMenu menu,
        DataStore.Sosp.RuleType[] delRuleTypes)
    {
        foreach (DataStore.Sosp.RuleType ruleType in delRuleTypes)
        {
            int typeValue = (int)ruleType;
            RadMenuItem item = menu.FindItemByValue(typeValue.ToString());

            if (item != null)
            {
                menu.Items.Remove(item);
            }
        }
    }

    /// <summary>
    /// The grid calls this whenever it needs rows; they are selected by the sensor id read in
    /// Page_Load.
    /// </summary>
    protected void RuleGrid_NeedDataSource(object source,
        GridNeedDataSourceEventArgs e)
    {
        SqlConnection conn =
            new SqlConnection(GlobalConfig.ConnString);

        RuleGrid.DataSource = TORVINIA.WELTENO.DataStore.Sosp.
                RuleSelectBySensor(conn, _sensorId);
    }

    /// <summary>
    /// Maps a rule type number to the localized text of the matching add-rule menu item. Any other
    /// value, InetError included, shows "-".
    /// </summary>
    protected string GetRuleTypeText(int ruleType)
    {
        string ret;

        switch ((DataStore.Sosp.RuleType)ruleType)
        {
            case DataStore.Sosp.RuleType.UserScript:
                ret = (string)GetLocalResourceObject("RadMenuItemResource2.Text");
                break;

            case DataStore.Sosp.RuleType.Trap:
                ret = (string)GetLocalResourceObject("RadMenuItemResource3.Text");
                break;

            case DataStore.Sosp.RuleType.Syslog:
                ret = (string)GetLocalResourceObject("RadMenuItemResource4.Text");
                break;

            case DataStore.Sosp.RuleType.Threshold:
                ret = (string)GetLocalResourceObject("RadMenuItemResource1.Text");
                break;

            case DataStore.Sosp.RuleType.NetError:
                ret = (string)GetLocalResourceObject("RadMenuItemResource6.Text");
                break;

            case DataStore.Sosp.RuleType.NTEvent:
                ret = (string)GetLocalResourceObject("RadMenuItemResource5.Text");
                break;

            default:
                ret = "-";
                break;
        }

        return ret;
    }

    /// <summary>
    /// Only 1 counts as applied; any other value, such as 0 or 2, gives the ApplyNo text.
    /// </summary>
    protected string GetApplyText(int ruleApply)
    {
        return (string)GetLocalResourceObject(
            (ruleApply == 1) ? "ApplyYes" : "ApplyNo"); 
    }

    protected void RuleGrid_ItemDataBound(object sender,
        GridItemEventArgs e)
    {
        // Header, footer and other non-data rows carry no rule cells and are skipped.
        if ((e.Item is GridDataItem) == false)
        {
            return;
        }

        GridDataItem item = e.Item as GridDataItem;
        // The rule_type cell text must be numeric, or int.Parse throws.
        int ruleType = int.Parse(item["rule_type"].Text);

        // InetError rows can be neither edited nor deleted from this page: the name link is
        // disabled and the delete button hidden.
        if (ruleType == (int)DataStore.Sosp.RuleType.InetError)
        {
            LinkButton nameLink =
                item["rule_name"].Controls[0] as LinkButton;
            nameLink.Enabled = false;

            ImageButton delImage =
                item["DeleteColumn"].Controls[0] as ImageButton;
            delImage.Visible = false;
        }
    }

    protected void RuleGrid_ItemCommand(object source, GridCommandEventArgs e)
    {
        // Passing true to Response.Redirect ends the response, so nothing after the redirect runs.
        if (e.CommandName == "EditAction")
        {
            if (e.Item is GridDataItem)
            {
                GridDataItem item = e.Item as GridDataItem;

                int ruleId = int.Parse(item["ar_id"].Text);

                Response.Redirect(string.Format("Actions.aspx?sid={0}&sname={1}&rid={2}",
                                                    _sensorId, _sensorName, ruleId), true);
            }
        }
        else if (e.CommandName == "EditRule" && e.Item is GridDataItem)
        {
            GridDataItem item = e.Item as GridDataItem;

            int ruleId = int.Parse(item["ar_id"].Text);
            int ruleType = int.Parse(item["rule_type"].Text);


            // Only Threshold, NetError and NTEvent rules have editor pages. Other types match no
            // case, so the click just posts back and re-renders the page.
            switch ((TORVINIA.WELTENO.DataStore.Sosp.RuleType)(ruleType))
            {
                case TORVINIA.WELTENO.DataStore.Sosp.RuleType.Threshold:
                    Response.Redirect(string.Format("ThresholdInfo.aspx?sid={0}&rid={1}&sname={2}",
                                                            _sensorId, ruleId, _sensorName), true);
                    break;

                case TORVINIA.WELTENO.DataStore.Sosp.RuleType.NetError:
                    Response.Redirect(string.Format("NetErrorInfo.aspx?sid={0}&rid={1}&sname={2}",
                                                            _sensorId, ruleId, _sensorName), true);
                    break;

                case TORVINIA.WELTENO.DataStore.Sosp.RuleType.NTEvent:
                    Response.Redirect(string.Format("NTEventInfo.aspx?sid={0}&rid={1}&sname={2}",
                                                            _sensorId, ruleId, _sensorName), true);
                    break;
            }
        }
    }

    protected void RuleGrid_DeleteCommand(object source, GridCommandEventArgs e)
    {
        GridDataItem item = e.Item as GridDataItem;

        // The ar_id cell holds the rule id used for the delete and the notification below.
        int ruleId = int.Parse(item["ar_id"].Text);

        SqlConnection conn =
                       new SqlConnection(GlobalConfig.ConnString);
        
        try
        {
            conn.Open();

            DataStore.Sosp.RuleDeleteById(conn, null, ruleId);

            conn.Close();

            DataStore.Sosp.StaNotifyInsert(conn,
                                       DataStore.Sosp.NotifyCode.SensorRuleModify,
                                       _sensorId,
                                       WebUser.CurrentUser.Account);
        }
        finally
        {
            // Runs even when the delete or the notification throws, so the connection is always
            // closed; closing an already closed SqlConnection has no effect.
            conn.Close();
        }
    }
}
