/*
 * Shows the actions attached to one rule of a sensor in two Telerik grids and lets the user edit,
 * reorder and delete them. Page_Load reads the sensor id, sensor name and rule id from the request
 * into fields, and every later handler uses those fields for queries, redirects and notifications.
 * On the first request only, it locks editing for viewers, builds the title, trims the add-action
 * menu and decides whether the second grid's panel is shown. Each grid gets its rows through its
 * NeedDataSource handler. Its item and delete commands either redirect to an edit page for that
 * action type, or change the stored order and then write a rule-modify notification for the
 * sensor.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Telerik.WebControls;

using TORVINIA.WELTENO;
using TORVINIA.WELTENO.DataStore;

public class Sensor_Rule_Actions : System.Web.UI.Page
{
    #region Properties

    protected Admin_WsUser_RoleManager RoleManager1;
    protected System.Web.UI.WebControls.Image RuleImage;
    protected System.Web.UI.WebControls.Localize Localize1;
    protected System.Web.UI.WebControls.Label RuleLabel;
    protected System.Web.UI.WebControls.Localize Localize2;
    protected RadGrid ActionGrid;
    protected System.Web.UI.WebControls.Button AddActionButton;
    protected System.Web.UI.WebControls.Localize Localize3;
    protected RadGrid Action2Grid;
    protected System.Web.UI.WebControls.Button AddAction2Button;
    protected System.Web.UI.WebControls.Panel Action2Panel;
    protected System.Web.UI.WebControls.Button BackButton;
    protected Help_HelpButtonControl HelpButton;
    protected RadMenu AddActionMenu;
    protected HtmlForm form1;

    protected System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)Context.Profile; }
    }

    protected ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)Context.ApplicationInstance; }
    }

    /// <summary>
    /// Page fields do not survive between requests, so these are refilled in Page_Load on every
    /// request, postbacks included, before the grid handlers use them.
    /// </summary>
    protected int _sensorId;
    protected string _sensorName;
    protected int _ruleId;

    #endregion

    #region Event Handlers

    protected void Page_PreInit(Object sender, EventArgs e)
    {
        // The theme can only be assigned during PreInit; without a Theme cookie the page keeps its
        // default theme.
        HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
            Page.Theme = themeCookie.Value;
    }

    /// <summary>
    /// Page_Load.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Missing parameters fall back to 0 for the two ids and to an empty string for the sensor
        // name.
        _sensorId = WebParam.GetIntParamValue("sid", 0);
        _sensorName = WebParam.GetStrParamValue("sname", "");
        _ruleId = WebParam.GetIntParamValue("rid", 0);
        
        // RoleManager1 gets the sensor id on every request, but the setup below runs only on the
        // first request. Later postbacks rely on the controls keeping the state set here.
        RoleManager1.SensorId = _sensorId;
        if (!IsPostBack)
        {
            InitUiByRole();
            InitTitle();
            InitAddActionMenu();
            InitAction2();
        }
    }

    private void InitUiByRole()
    {
        // Viewers get disabled add buttons and hidden delete columns in both grids, so they cannot
        // add or delete actions from this page.
        if (WebUser.CurrentUser.Role == WebUser.AdminInfo.AdminRole.Viewer)
        {
            AddActionButton.Enabled = false;
            AddAction2Button.Enabled = false;
            
            GridColumn c;
            c = ActionGrid.MasterTableView.Columns.FindByUniqueName("DeleteColumn");
            c.Visible = false;

            c = this.Action2Grid.MasterTableView.Columns.FindByUniqueName("DeleteColumn");
            c.Visible = false;
        }
    }
    
    private void InitTitle()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        // The title is filled only when exactly one rule row matches _ruleId; otherwise RuleLabel
        // keeps its markup text.
        DataSet ds = Sosp.RuleSelectById(conn, _ruleId);
        if (ds.Tables[0].Rows.Count == 1)
        {
            DataRow dr = ds.Tables[0].Rows[0];
            Sensor sensor = new Sensor();
            string deviceDisplayName = sensor.GetDeviceDisplayName(_sensorId);
            // Each part is HTML-encoded because a Label renders its Text unencoded. For example,
            // rule "High temp", device "Rack1" and sensor "cpu" give "High temp - Rack1/cpu".
            RuleLabel.Text = String.Format("{0} - {1}/{2}",
                HttpUtility.HtmlEncode((string)dr["rule_name"]),
                HttpUtility.HtmlEncode(deviceDisplayName),
                HttpUtility.HtmlEncode(_sensorName));
        }
    }
    
    private void InitAddActionMenu()
    {
        // The Predefined entry stays in the add-action menu only when the sensor's XML
        // configuration has an actions child node.
        Sensor sensor = Sensor.Create(_sensorId);

        if (sensor.XmlConfig.FindFirstChildNode("actions") == null)
        {
            DeleteMenuItems(AddActionMenu, new Sosp.ActionType[] { Sosp.ActionType.Predefined });
        }
    }
    
    /// <summary>
    /// Prepares the second ActionGrid.
    /// This grid is not displayed for some events.
    /// </summary>
    private void InitAction2()
    {
        // The same rule lookup as InitTitle, queried again. The second grid's panel stays visible
        // for UserScript, Threshold, NetError and InetError rules, and also when no single rule
        // row is found.
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Sosp.RuleSelectById(conn, _ruleId);
        
        if (ds.Tables[0].Rows.Count == 1)
        {
            DataRow dr = ds.Tables[0].Rows[0];
            // The rule_type column value is cast straight to the enum, so it must hold a value of
            // the enum's underlying type.
            Sosp.RuleType ruleType = (Sosp.RuleType)dr["rule_type"];
            if (ruleType != Sosp.RuleType.UserScript &&
                ruleType != Sosp.RuleType.Threshold &&
                ruleType != Sosp.RuleType.NetError &&
                ruleType != Sosp.RuleType.InetError)
            {
                Action2Panel.Visible = false;
            }
        }
    }

    /// <summary>
    /// Deletes menu items
    /// </summary>
    /// <param name="menu">Target menu</param>
    /// <param name="delActionTypes">ActionTypes to be deleted</param>
    private void DeleteMenuItems(RadMenu menu, Sosp.ActionType[] delActionTypes)
    {
        // Items are matched by their Value, which holds the numeric action type as text. For
        // example, an enum member with value 2 removes the item whose Value is "2". Types that
        // have no matching item are skipped.
        foreach (Sosp.ActionType actionType in delActionTypes)
        {
            int val = (int)actionType;
            RadMenuItem item = menu.FindItemByValue(val.ToString());
            if (item != null)
            {
                menu.Items.Remove(item);
            }
        }
    }

    /// <summary>
    /// Gets the display text for the specified action type.
    /// This is the string that will be shown on the web grid.
    /// </summary>
    /// <param name="actionType">Action type</param>
    /// <returns>The display text</returns>
    protected string GetActionTypeText(int actionType)
    {
        // Any value other than the three known action types gives an empty string rather than an
        // exception.
        switch ((Sosp.ActionType)actionType)
        {
            case Sosp.ActionType.UserDefined:
                return (string)GetLocalResourceObject("ActionUserDefined");
            case Sosp.ActionType.Alert:
                return (string)GetLocalResourceObject("ActionAlert");
            case Sosp.ActionType.Predefined:
                return (string)GetLocalResourceObject("ActionPredefined");
            default:
                return "";
        }
    }

    protected void ActionGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        // Telerik calls this whenever the grid needs rows, including after Rebind, so the grid
        // always shows the current stored order.
        ActionGrid.DataSource = Sosp.ActionSelectByRule(conn, _ruleId);
    }

    protected void ActionGrid_ItemCommand(object source, GridCommandEventArgs e)
    {
        if (e.CommandName == "EditAction")
        {
            if (e.Item is GridDataItem)
            {
                GridDataItem item = e.Item as GridDataItem;
                // Both ids are parsed from the row's cell texts, so the action_id and action_type
                // columns must be in the grid and hold plain integers, or int.Parse throws.
                int actionId = int.Parse(item["action_id"].Text);
                int actionType = int.Parse(item["action_type"].Text);

                Sosp.ActionType action2 = (Sosp.ActionType)actionType;

                // Each action type has its own edit page, which gets the sensor id, rule id,
                // action id and sensor name in its query string. Redirect with true ends the
                // request, so the break is never reached. A type not listed leaves the user on
                // this page.
                switch (action2)
                {
                    case Sosp.ActionType.UserDefined:
                        Response.Redirect(String.Format("ActionUserDefinedInfo.aspx?sid={0}&rid={1}&aid={2}&sname={3}",
                            _sensorId, _ruleId, actionId, _sensorName), true);
                        break;

                    case Sosp.ActionType.Alert:
                        Response.Redirect(String.Format("ActionAlertInfo.aspx?sid={0}&rid={1}&aid={2}&sname={3}",
                            _sensorId, _ruleId, actionId, _sensorName), true);
                        break;

                    case Sosp.ActionType.Predefined:
                        Response.Redirect(String.Format("ActionPredefinedInfo.aspx?sid={0}&rid={1}&aid={2}&sname={3}",
                            _sensorId, _ruleId, actionId, _sensorName), true);
                        break;
                }
            }
        }
        else if (e.CommandName == "Up")
        {
            if (e.Item is GridDataItem)
            {
                GridDataItem item = e.Item as GridDataItem;
                int actionId = int.Parse(item["action_id"].Text);

                SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
                try
                {
                    conn.Open();
                    // The move runs with a null second argument. The notification sits in the
                    // finally block, so it is written after the connection is closed and whether
                    // or not the move threw.
                    Sosp.ActionUpdateMoveUp(conn, null, actionId);
                }
                finally
                {
                    conn.Close();
                    Sosp.StaNotifyInsert(conn, Sosp.NotifyCode.SensorRuleModify, _sensorId, WebUser.CurrentUser.Account);
                }

                // Rebind raises ActionGrid_NeedDataSource again so the moved row shows in its new
                // position.
                ActionGrid.Rebind();
            }
        }
        else if (e.CommandName == "Down")
        {
            if (e.Item is GridDataItem)
            {
                GridDataItem item = e.Item as GridDataItem;
                int actionId = int.Parse(item["action_id"].Text);

                SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
                try
                {
                    conn.Open();
                    // Mirrors the Up branch, moving the action one place down instead.
                    Sosp.ActionUpdateMoveDown(conn, null, actionId);
                }
                finally
                {
                    conn.Close();
                    Sosp.StaNotifyInsert(conn, Sosp.NotifyCode.SensorRuleModify, _sensorId, WebUser.CurrentUser.Account);
                }

                ActionGrid.Rebind();
            }
        }
      }

    protected void ActionGrid_DeleteCommand(object source, GridCommandEventArgs e)
    {
        GridDataItem item = e.Item as GridDataItem;
        int actionId = int.Parse(item["action_id"].Text);

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();
            // Deleting the action and renumbering the remaining ones is a single Sosp call. Unlike
            // the moves, the notification is inside the try block, so it is written only when the
            // delete did not throw.
            Sosp.ActionDeleteByIdAndReorder(conn, null, actionId);
            conn.Close();
            Sosp.StaNotifyInsert(conn, Sosp.NotifyCode.SensorRuleModify, _sensorId, WebUser.CurrentUser.Account);
        }
        finally
        {
            conn.Close();
        }
    }

    /// <summary>
    /// Standard handler for binding second grid on this page.
    /// </summary>
    protected void Action2Grid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        // Reads the second set of actions for the same rule, which is kept apart from the first
        // grid's list.
        Action2Grid.DataSource = Sosp.Action2SelectByRule(conn, _ruleId);
    }

    /// <summary>
    /// Standard handler for Edit Alert action2 command.
    /// </summary>
    protected void Action2Grid_ItemCommand(object source, GridCommandEventArgs e)
    {
        if (e.CommandName == "EditAction")
        {
            if (e.Item is GridDataItem)
            {
                GridDataItem item = e.Item as GridDataItem;
                int actionId = int.Parse(item["action_id"].Text);
                int actionType = int.Parse(item["action_type"].Text);

                Sosp.ActionType action2 = (Sosp.ActionType)actionType;

                // In the second grid only Alert actions have an edit page; any other type ignores
                // EditAction.
                switch (action2)
                {
                    case Sosp.ActionType.Alert:
                        Response.Redirect(String.Format("Action2AlertInfo.aspx?sid={0}&rid={1}&aid={2}&sname={3}",
                            _sensorId, _ruleId, actionId, _sensorName), true);
                        break;
                }
            }
        }
        else if (e.CommandName == "Up")
        {
            if (e.Item is GridDataItem)
            {
                GridDataItem item = e.Item as GridDataItem;
                int actionId = int.Parse(item["action_id"].Text);

                SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
                try
                {
                    conn.Open();
                    // Uses the Action2 move call but the same SensorRuleModify notification as the
                    // first grid, so either grid's change is reported the same way for the sensor.
                    Sosp.Action2UpdateMoveUp(conn, null, actionId);
                }
                finally
                {
                    conn.Close();
                    Sosp.StaNotifyInsert(conn, Sosp.NotifyCode.SensorRuleModify, _sensorId, WebUser.CurrentUser.Account);
                }

                Action2Grid.Rebind();
            }
        }
        else if (e.CommandName == "Down")
        {
            if (e.Item is GridDataItem)
            {
                GridDataItem item = e.Item as GridDataItem;
                int actionId = int.Parse(item["action_id"].Text);

                SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
                try
                {
                    conn.Open();
                    // Mirrors the Up branch for the second grid, moving the action one place down.
                    Sosp.Action2UpdateMoveDown(conn, null, actionId);
                }
                finally
                {
                    conn.Close();
                    Sosp.StaNotifyInsert(conn, Sosp.NotifyCode.SensorRuleModify, _sensorId, WebUser.CurrentUser.Account);
                }

                // Refreshes through Action2Grid_NeedDataSource to show the new order.
                Action2Grid.Rebind();
            }
        }
    }

    /// <summary>
    /// Standard handler for deleting action2.
    /// </summary>
    protected void Action2Grid_DeleteCommand(object source, GridCommandEventArgs e)
    {
        GridDataItem item = e.Item as GridDataItem;
        int actionId = int.Parse(item["action_id"].Text);

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();
            // Removes the action from the second list and renumbers the rest, with the
            // notification written only if this call did not throw.
            Sosp.Action2DeleteByIdAndReorder(conn, null, actionId);
            conn.Close();
            Sosp.StaNotifyInsert(conn, Sosp.NotifyCode.SensorRuleModify, _sensorId, WebUser.CurrentUser.Account);
        }
        finally
        {
            conn.Close();
        }
    }

    #endregion
}
