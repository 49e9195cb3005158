/*
 * Shows and edits the settings of one sensor, named by the "id" query parameter. It covers name,
 * description, monitoring interval, weekday and hour schedules, and SNMP options. On the first
 * request Page_Load fills the form through LoadSensorConfig and then disables Apply by role and by
 * license. On Apply, UpdateSensorConfig reads the form back, packs the schedule check boxes into
 * bit masks and writes one sensor row. View state carries the columns the form does not show, plus
 * the previous name and monitoring state, from the load to the update.
 */
using System;
using System.Threading;
using System.Globalization;
using System.Data;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;

using TORVINIA.WELTENO.DataStore;

/// <summary>
/// IRequiresSessionState gives the page read/write session access for WebUser.CurrentUser and the
/// other session-based helpers used here.
/// </summary>
public class Sensor_SensorInfo : System.Web.UI.Page, IRequiresSessionState
{
    protected Admin_WsUser_RoleManager RoleManager1;
    protected Image SensorImage;
    protected Localize Localize1;
    protected Telerik.WebControls.Tab Tab1;
    protected Telerik.WebControls.Tab Tab2;
    protected Telerik.WebControls.Tab Tab3;
    protected Telerik.WebControls.RadTabStrip RadTabStrip1;
    protected Localize Localize2;
    protected Localize Localize3;
    protected Localize Localize4;
    protected TextBox NameTextBox;
    protected RequiredFieldValidator RequiredFieldValidator2;
    protected Localize Localize5;
    protected TextBox DescTextBox;
    protected Localize Localize6;
    protected TextBox IntervalTextBox;
    protected Localize Localize7;
    protected RequiredFieldValidator RequiredFieldValidator1;
    protected RangeValidator RangeValidator1;
    protected CheckBox MonitoringCheckBox;
    protected Label LicenseErrorLabel;
    protected Telerik.WebControls.PageView PageView1;
    protected Localize Localize8;
    protected Localize Localize9;
    protected Localize Localize10;
    protected RadioButtonList WeekButtonList;
    protected CheckBoxList WeekCheckBoxList;
    protected Localize Localize11;
    protected RadioButtonList TimeButtonList;
    protected CheckBoxList TimeFlagCheckBoxList;
    protected Telerik.WebControls.RadAjaxPanel RadAjaxPanel1;
    protected Telerik.WebControls.PageView PageView2;
    protected Localize Localize12;
    protected Localize Localize13;
    protected CheckBox DeviceSnmpCheckBox;
    protected Localize Localize14;
    protected TextBox SnmpReadCmtTextBox;
    protected Localize Localize15;
    protected TextBox SnmpWriteCmtTextBox;
    protected Localize Localize16;
    protected TextBox SnmpPortTextBox;
    protected RequiredFieldValidator RequiredFieldValidator3;
    protected RangeValidator RangeValidator2;
    protected Localize Localize17;
    protected Telerik.WebControls.RadComboBox SnmpVerComboBox;
    protected Localize Localize18;
    protected TextBox SnmpTimeoutTextBox;
    protected Localize Localize19;
    protected RequiredFieldValidator RequiredFieldValidator4;
    protected RangeValidator RangeValidator3;
    protected Localize Localize20;
    protected TextBox SnmpRetryTextBox;
    protected Localize Localize21;
    protected RequiredFieldValidator RequiredFieldValidator5;
    protected RangeValidator RangeValidator4;
    protected Panel SnmpOptionPanel;
    protected Telerik.WebControls.RadAjaxPanel RadAjaxPanel2;
    protected Telerik.WebControls.PageView PageView3;
    protected Telerik.WebControls.RadMultiPage RadMultiPage1;
    protected Button ApplyButton;
    protected Help_HelpButtonControl HelpButton;
    protected HtmlForm form1;

    /// <summary>
    /// Read from the query string on every request, postbacks included, so UpdateSensorConfig
    /// targets the same sensor that was loaded.
    /// </summary>
    protected int _sensorId;
    /// <summary>
    /// Holds a script call string, set only after a successful update; its boolean argument is true
    /// when the name or monitoring state changed.
    /// </summary>
    protected string _onloadFunction;

    /// <summary>
    /// Typed wrappers over the untyped Context.Profile and Context.ApplicationInstance.
    /// </summary>
    protected DefaultProfile Profile
    {
        get { return (DefaultProfile)Context.Profile; }
    }

    protected ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)Context.ApplicationInstance; }
    }

    #region DisplayText

    /// <summary>
    /// The theme can only be assigned during PreInit, so the cookie is read here rather than in
    /// Page_Load.
    /// </summary>
    protected void Page_PreInit(object sender, EventArgs e)
    {
        // Set given wsuser theme
        HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
            Page.Theme = themeCookie.Value;
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        _sensorId = WebParam.GetIntParamValue("id");

        // The form is filled only on the first request; on postback the controls keep the user's
        // edits through view state.
        if (!IsPostBack)
        {
            Sensor sensor = Sensor.Create(_sensorId);

            // Show the image of the sensor
            SensorImage.ImageUrl = "~/Images/Sensor/" + sensor.Image;

            // Get config of the given sensor
            int deviceId;
            LoadSensorConfig(sensor, out deviceId);
            NameTextBox.Focus();

            // Control UI by role
            InitUiByRole(deviceId);

            // Control UI by license
            InitUiByLicense(sensor.Name);
        }
    }

    /// <summary>
    /// Only Admin and Manager roles may save; every other role sees the settings read-only.
    /// </summary>
    private void InitUiByRole(int deviceId)
    {
        // Set target device
        RoleManager1.DeviceId = deviceId;

        // If collaborator, disable apply button
        if (WebUser.CurrentUser.Role != WebUser.AdminInfo.AdminRole.Admin
            && WebUser.CurrentUser.Role != WebUser.AdminInfo.AdminRole.Manager)
        {
            ApplyButton.Enabled = false;
        }
    }

    /// <summary>
    /// Any license failure for this sensor name shows the error label and blocks saving, even for
    /// admins.
    /// </summary>
    private void InitUiByLicense(string sensorName)
    {
        // Exceed license limitation
        License license = new License();
        if (!license.IsValidSensorLicense(sensorName))
        {
            LicenseErrorLabel.Visible = true;
            ApplyButton.Enabled = false;
        }
    }

    #endregion

    #region View Data

    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        // Apply is only allowed while the button was enabled by role and license
        if (!ApplyButton.Enabled)
        {
            return;
        }

        UpdateSensorConfig();
    }

    #endregion

    /// <summary>
    /// deviceId stays 0 when no row matches the id, and then every control is left empty.
    /// </summary>
    protected void LoadSensorConfig(Sensor sensor, out int deviceId)
    {
        deviceId = 0;

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet dsSensor = Sosp.SensorSelectById(conn, _sensorId);

        if (dsSensor.Tables[0].Rows.Count > 0)
        {
            DataRow drSensor = dsSensor.Tables[0].Rows[0];
            deviceId = (int)drSensor["d_id"];

            // Name
            NameTextBox.Text = (string)drSensor["sensor_name"];
            // Description
            DescTextBox.Text = (string)drSensor["sensor_desc"];

            // Monitoring Interval
            IntervalTextBox.Text = ((int)drSensor["msc_interval"]).ToString();

            // Monitoring 
            MonitoringCheckBox.Checked = ((int)drSensor["monitoring"] == 1);

            #region Timer Monitoring

            // Weekly Monitoring
            int allFlag = 0x01;
            // Bit n of msc_dayofweek is DayOfWeek value n, so Sunday is 0x01, Monday 0x02 and
            // Saturday 0x40; for example, 34 (0x22) ticks Monday and Friday.
            int weekFlag = (int)drSensor["msc_dayofweek"];

            WeekButtonList.SelectedValue = ((int)drSensor["msc_day_type"]).ToString();

            foreach (int val in Enum.GetValues(typeof(DayOfWeek)))
            {
                DayOfWeek dayOfWeek = (DayOfWeek)Enum.ToObject(typeof(DayOfWeek), val);
                string displayName = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(dayOfWeek);

                // The item value is the day's bit, which UpdateSensorConfig sums back into the
                // mask.
                ListItem item = new ListItem(displayName, allFlag.ToString());
                if ((weekFlag & allFlag) > 0)
                {
                    item.Selected = true;
                }
                WeekCheckBoxList.Items.Add(item);

                allFlag *= 2;
            }

            // Day type "1" makes the individual days irrelevant, so the list is greyed out; the
            // handlers below repeat this rule when the selection changes.
            WeekCheckBoxList.Enabled = (WeekButtonList.SelectedValue != "1");

            // Time Monitoring
            allFlag = 0x01;
            // Bit n of msc_time is hour n: hour 0 is 1, hour 9 is 512, and hour 23 is 0x800000, so
            // 24 bits fit in an int.
            int timeFlag = (int)drSensor["msc_time"];

            TimeButtonList.SelectedValue = ((int)drSensor["msc_time_type"]).ToString();

            for (int nHour = 0; nHour < 24; nHour++)
            {
                ListItem item = new ListItem(nHour.ToString(), allFlag.ToString());
                {
                    if ((timeFlag & allFlag) > 0)
                    {
                        item.Selected = true;
                    }
                }

                TimeFlagCheckBoxList.Items.Add(item);
                allFlag *= 2;
            }

            TimeFlagCheckBoxList.Enabled = (TimeButtonList.SelectedValue != "1");

            #endregion

            // SNMP Device Setting
            DeviceSnmpCheckBox.Checked = ((int)drSensor["snmp_device_flag"] == 1);
            SnmpReadCmtTextBox.Text = Sosp.IsNull(drSensor["snmp_read_community"], "public");
            SnmpWriteCmtTextBox.Text = Sosp.IsNull(drSensor["snmp_write_community"], "private");

            // The timeout is stored in milliseconds but edited in whole seconds; integer division
            // turns 2500 into 2. The update multiplies by 1000 again, so 2500 is saved back as
            // 2000.
            int nSeconds = (Sosp.IsNull(drSensor["snmp_timeout"], 5000) / 1000);

            SnmpTimeoutTextBox.Text = nSeconds.ToString();
            SnmpRetryTextBox.Text = Sosp.IsNull(drSensor["snmp_retry"], 1).ToString();
            SnmpPortTextBox.Text = Sosp.IsNull(drSensor["snmp_port"], 161).ToString();
            SnmpVerComboBox.SelectedValue = Sosp.IsNull(drSensor["snmp_version"], 1).ToString();

            // SNMP option disable
            SnmpOptionPanel.Enabled = !DeviceSnmpCheckBox.Checked;

            // Hide Advanced Setting page 
            RadTabStrip1.Tabs[2].Visible = false;

            // Save data in case of update
            ViewState["ui_plugin_name"] = (string)drSensor["ui_plugin_name"];
            // These columns have no control on the form but must be passed to Sosp.SensorUpdate,
            // so they ride along in view state until Apply.
            ViewState["svc_plugin_name"] = (string)drSensor["svc_plugin_name"];
            ViewState["wmi_namespace"] = (string)drSensor["wmi_namespace"];
            ViewState["ext_config"] = (string)drSensor["ext_config"];

            string sensorName = (string)drSensor["sensor_name"];
            string deviceName = sensor.GetDeviceDisplayName(_sensorId);

            Localize1.Text = String.Format("{0} ({1}/{2})", GetLocalResourceObject("Localize1Resource1.Text"), deviceName, sensorName);

            // The previous name and monitoring value let UpdateSensorConfig tell whether either
            // changed; the device name is kept to rebuild the heading.
            ViewState["PrevName"] = sensorName;
            ViewState["DeviceName"] = deviceName;
            ViewState["PrevMon"] = (int)drSensor["monitoring"];
        }
    }

    /// <summary>
    /// Int32.Parse throws on non-numeric text, and the finally block still closes the connection.
    /// </summary>
    protected void UpdateSensorConfig()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        try
        {
            conn.Open();

            int nMonType = MonitoringCheckBox.Checked ? 1 : 0;
            int nInterval = Int32.Parse(IntervalTextBox.Text);

            #region Timer Configuration

            int nWeekBType = Int32.Parse(WeekButtonList.SelectedValue);
            int nWeekFlag = 0;
            // Each selected item adds a distinct power of two, so the sum equals a bitwise OR. For
            // example, Monday (2) plus Friday (32) gives 34.
            foreach (ListItem item in WeekCheckBoxList.Items)
            {
                if (item.Selected)
                {
                    nWeekFlag += Int32.Parse(item.Value);
                }
            }

            int nTimeBType = Int32.Parse(TimeButtonList.SelectedValue);
            int nTimeFlag = 0;
            // Same packing for hours. Ticking hours 0 and 1 gives 1 + 2 = 3.
            foreach (ListItem item in TimeFlagCheckBoxList.Items)
            {
                if (item.Selected)
                {
                    nTimeFlag += Int32.Parse(item.Value);
                }
            }

            #endregion

            #region SNMP Configuration

            // An empty combo selection is saved as version 1, the same value shown when loading
            // uses 1.
            int nSnmpVer = (SnmpVerComboBox.SelectedValue == "") ? 1 : Int32.Parse(SnmpVerComboBox.SelectedValue);
            // Seconds typed by the user are converted back to the milliseconds stored in the row.
            // For example, 5 becomes 5000.
            int nTimeout = Int32.Parse(SnmpTimeoutTextBox.Text) * 1000;
            int nRetry = Int32.Parse(SnmpRetryTextBox.Text);
            int nPort = Int32.Parse(SnmpPortTextBox.Text);
            int nSnmpDeviceFlag = DeviceSnmpCheckBox.Checked ? 1 : 0;

            #endregion

            // These values were stashed by LoadSensorConfig on the first request. They are written
            // back unchanged.
            string strUiPlugin = (string)ViewState["ui_plugin_name"];
            string strSvcPlugin = (string)ViewState["svc_plugin_name"];
            string strWmiNamespace = (string)ViewState["wmi_namespace"];
            string strExtConfig = (string)ViewState["ext_config"];

            Sosp.SensorUpdate(conn, null, _sensorId, strUiPlugin, strSvcPlugin, NameTextBox.Text, DescTextBox.Text,
                strWmiNamespace, nMonType, nInterval, nWeekBType, nWeekFlag, nTimeBType, nTimeFlag,
                strExtConfig, SnmpReadCmtTextBox.Text, SnmpWriteCmtTextBox.Text,
                nSnmpVer, nTimeout, nRetry, nPort, nSnmpDeviceFlag);

            // The flag is false only when both the name and the monitoring state are unchanged.
            // Renaming, or switching monitoring from 1 to 0, yields true.
            if (NameTextBox.Text == (string)ViewState["PrevName"])
            {
                if (nMonType == (int)ViewState["PrevMon"])
                {
                    _onloadFunction = "PostProcessForUpdate(false, " + _sensorId.ToString() + ")";
                }
                else
                {
                    _onloadFunction = "PostProcessForUpdate(true, " + _sensorId.ToString() + ")";
                }
            }
            else
            {
                _onloadFunction = "PostProcessForUpdate(true, " + _sensorId.ToString() + ")";
            }
            Localize1.Text = String.Format("{0} ({1}/{2})", GetLocalResourceObject("Localize1Resource1.Text"), (string)ViewState["DeviceName"], NameTextBox.Text);

            // The baseline moves to the saved values, so a second Apply on the same page compares
            // against this save, not the original load.
            ViewState["PrevName"] = NameTextBox.Text;
            ViewState["PrevMon"] = nMonType;
        }
        finally
        {
            conn.Close();
        }

        // Record Notify
        Sosp.StaNotifyInsert(conn, Sosp.NotifyCode.SensorModify, _sensorId, WebUser.CurrentUser.Account);
    }

    /// <summary>
    /// Postback handlers that re-apply the enable rules set during load whenever the user changes
    /// the selection.
    /// </summary>
    protected void WeekButtonList_SelectedIndexChanged(object sender, EventArgs e)
    {
        WeekCheckBoxList.Enabled = (WeekButtonList.SelectedValue != "1");
    }

    protected void TimeButtonList_SelectedIndexChanged(object sender, EventArgs e)
    {
        TimeFlagCheckBoxList.Enabled = (TimeButtonList.SelectedValue != "1");
    }

    /// <summary>
    /// When the device-level SNMP box is checked, the per-sensor SNMP options panel is disabled.
    /// </summary>
    protected void DeviceSnmpCheckBox_CheckedChanged(object sender, EventArgs e)
    {
        SnmpOptionPanel.Enabled = !DeviceSnmpCheckBox.Checked;
    }
}
