#pragma warning disable 1591

using System;
using System.Data;
using System.Data.SqlClient;
using System.Xml;

/// <summary>
/// Sensor_Rule_NTEventInfo 的类。
///</summary>
public class Sensor_Rule_NTEventInfo : global::System.Web.UI.Page, global::System.Web.SessionState.IRequiresSessionState {
    
    /// <summary>
    /// RoleManager1 控件。
    /// </summary>
    /// <remarks>
    /// 自动生成的字段。
    /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    /// </remarks>
    protected global::Admin_WsUser_RoleManager RoleManager1;
    
    /// <summary>
    /// Image1 控件。
    /// </summary>
    /// <remarks>
    /// 自动生成的字段。
    /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    /// </remarks>
    protected global::System.Web.UI.WebControls.Image Image1;
    
    /// <summary>
    /// Localize1 控件。
    /// </summary>
    /// <remarks>
    /// 自动生成的字段。
    /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    /// </remarks>
    protected global::System.Web.UI.WebControls.Localize Localize1;
    
    /// <summary>
    /// Tab1 控件。
    /// </summary>
    /// <remarks>
    /// 自动生成的字段。
    /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    /// </remarks>
    protected global::Telerik.WebControls.Tab Tab1;
    
    /// <summary>
    /// Tab2 控件。
    /// </summary>
    /// <remarks>
    /// 自动生成的字段。
    /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    /// </remarks>
    protected global::Telerik.WebControls.Tab Tab2;
    
    /// <summary>
    /// RadTabStrip1 控件。
    /// </summary>
    /// <remarks>
    /// 自动生成的字段。
    /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    /// </remarks>
    protected global::Telerik.WebControls.RadTabStrip RadTabStrip1;
    
    /// <summary>
    /// Localize4 控件。
    /// </summary>
    /// <remarks>
    /// 自动生成的字段。
    /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    /// </remarks>
    protected global::System.Web.UI.WebControls.Localize Localize4;
    
    /// <summary>
    /// Image2 控件。
    /// </summary>
    /// <remarks>
    /// 自动生成的字段。
    /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    /// </remarks>
    protected global::System.Web.UI.WebControls.Image Image2;
    
    /// <summary>
    /// Localize5 控件。
    /// </summary>
    /// <remarks>
    /// 自动生成的字段。
    /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    /// </remarks>
    protected global::System.Web.UI.WebControls.Localize Localize5;
    
    /// <summary>
    /// ApplyCheckBox 控件。
    /// </summary>
    /// <remarks>
    /// 自动生成的字段。
    /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    /// </remarks>
    protected global::System.Web.UI.WebControls.CheckBox ApplyCheckBox;
    
    /// <summary>
    /// Localize2 控件。
    /// </summary>
    /// <remarks>
    /// 自动生成的字段。
    /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    /// </remarks>
    protected global::System.Web.UI.WebControls.Localize Localize2;
    
    /// <summary>
    /// NameTextBox 控件。
    /// </summary>
    /// <remarks>
    /// 自动生成的字段。
    /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    /// </remarks>
    protected global::System.Web.UI.WebControls.TextBox NameTextBox;
    
    /// <summary>
    /// RequiredFieldValidator1 控件。
    /// </summary>
    /// <remarks>
    /// 自动生成的字段。
    /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    /// </remarks>
    protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
    
    /// <summary>
    /// Localize6 控件。
    /// </summary>
    /// <remarks>
    /// 自动生成的字段。
    /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    /// </remarks>
    protected global::System.Web.UI.WebControls.Localize Localize6;
    
    /// <summary>
    /// EventComboBox 控件。
    /// </summary>
    /// <remarks>
    /// 自动生成的字段。
    /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    /// </remarks>
    protected global::Telerik.WebControls.RadComboBox EventComboBox;
    
    /// <summary>
    /// RequiredFieldValidator2 控件。
    /// </summary>
    /// <remarks>
    /// 自动生成的字段。
    /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    /// </remarks>
    protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
    
    /// <summary>
    /// Localize7 控件。
    /// </summary>
    /// <remarks>
    /// 自动生成的字段。
    /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    /// </remarks>
    protected global::System.Web.UI.WebControls.Localize Localize7;
    
    /// <summary>
    /// SourceTextBox 控件。
    /// </summary>
    /// <remarks>
    /// 自动生成的字段。
    /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    /// </remarks>
    protected global::System.Web.UI.WebControls.TextBox SourceTextBox;
    
    /// <summary>
    /// Localize8 控件。
    /// </summary>
    /// <remarks>
    /// 自动生成的字段。
    /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    /// </remarks>
    protected global::System.Web.UI.WebControls.Localize Localize8;
    
    /// <summary>
    /// TypeCheckBoxList 控件。
    /// </summary>
    /// <remarks>
    /// 自动生成的字段。
    /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    /// </remarks>
    protected global::System.Web.UI.WebControls.CheckBoxList TypeCheckBoxList;
    
    /// <summary>
    /// Localize9 控件。
    /// </summary>
    /// <remarks>
    /// 自动生成的字段。
    /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    /// </remarks>
    protected global::System.Web.UI.WebControls.Localize Localize9;
    
    /// <summary>
    /// MsgTextBox 控件。
    /// </summary>
    /// <remarks>
    /// 自动生成的字段。
    /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    /// </remarks>
    protected global::System.Web.UI.WebControls.TextBox MsgTextBox;
    
    /// <summary>
    /// PageView1 控件。
    /// </summary>
    /// <remarks>
    /// 自动生成的字段。
    /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    /// </remarks>
    protected global::Telerik.WebControls.PageView PageView1;
    
    /// <summary>
    /// Localize10 控件。
    /// </summary>
    /// <remarks>
    /// 自动生成的字段。
    /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    /// </remarks>
    protected global::System.Web.UI.WebControls.Localize Localize10;
    
    /// <summary>
    /// Image3 控件。
    /// </summary>
    /// <remarks>
    /// 自动生成的字段。
    /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    /// </remarks>
    protected global::System.Web.UI.WebControls.Image Image3;
    
    /// <summary>
    /// Localize11 控件。
    /// </summary>
    /// <remarks>
    /// 自动生成的字段。
    /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    /// </remarks>
    protected global::System.Web.UI.WebControls.Localize Localize11;
    
    /// <summary>
    /// Localize15 控件。
    /// </summary>
    /// <remarks>
    /// 自动生成的字段。
    /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    /// </remarks>
    protected global::System.Web.UI.WebControls.Localize Localize15;
    
    /// <summary>
    /// ExSourceTextBox 控件。
    /// </summary>
    /// <remarks>
    /// 自动生成的字段。
    /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    /// </remarks>
    protected global::System.Web.UI.WebControls.TextBox ExSourceTextBox;
    
    /// <summary>
    /// Localize16 控件。
    /// </summary>
    /// <remarks>
    /// 自动生成的字段。
    /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    /// </remarks>
    protected global::System.Web.UI.WebControls.Localize Localize16;
    
    /// <summary>
    /// ExTypeCheckBoxList 控件。
    /// </summary>
    /// <remarks>
    /// 自动生成的字段。
    /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    /// </remarks>
    protected global::System.Web.UI.WebControls.CheckBoxList ExTypeCheckBoxList;
    
    /// <summary>
    /// Localize17 控件。
    /// </summary>
    /// <remarks>
    /// 自动生成的字段。
    /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    /// </remarks>
    protected global::System.Web.UI.WebControls.Localize Localize17;
    
    /// <summary>
    /// ExMsgTextBox 控件。
    /// </summary>
    /// <remarks>
    /// 自动生成的字段。
    /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    /// </remarks>
    protected global::System.Web.UI.WebControls.TextBox ExMsgTextBox;
    
    /// <summary>
    /// PageView2 控件。
    /// </summary>
    /// <remarks>
    /// 自动生成的字段。
    /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    /// </remarks>
    protected global::Telerik.WebControls.PageView PageView2;
    
    /// <summary>
    /// RadMultiPage1 控件。
    /// </summary>
    /// <remarks>
    /// 自动生成的字段。
    /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    /// </remarks>
    protected global::Telerik.WebControls.RadMultiPage RadMultiPage1;
    
    /// <summary>
    /// ApplyButton 控件。
    /// </summary>
    /// <remarks>
    /// 自动生成的字段。
    /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    /// </remarks>
    protected global::System.Web.UI.WebControls.Button ApplyButton;
    
    /// <summary>
    /// ListButton 控件。
    /// </summary>
    /// <remarks>
    /// 自动生成的字段。
    /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    /// </remarks>
    protected global::System.Web.UI.WebControls.Button ListButton;
    
    /// <summary>
    /// HelpButton 控件。
    /// </summary>
    /// <remarks>
    /// 自动生成的字段。
    /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    /// </remarks>
    protected global::Help_HelpButtonControl HelpButton;
    
    /// <summary>
    /// form1 控件。
    /// </summary>
    /// <remarks>
    /// 自动生成的字段。
    /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    /// </remarks>
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    
    protected int _sensorId;
    protected string _sensorName;
    protected int _ruleId;
    protected bool _new;
    
    protected void Page_PreInit(object sender, EventArgs e) {
        global::System.Web.HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null) {
            this.Page.Theme = themeCookie.Value;
        }
    }
    
    protected void Page_Load(object sender, EventArgs e) {
        _sensorId = WebParam.GetIntParamValue("sid", 0);
        _sensorName = WebParam.GetStrParamValue("sname", "");
        _ruleId = WebParam.GetIntParamValue("rid", 0);
        _new = _ruleId == 0;
        Sensor sensor = new Sensor();
        string deviceName = sensor.GetDeviceDisplayName(_sensorId);
        Localize1.Text = string.Format("{0} ({1}/{2})", (string)this.GetLocalResourceObject("Localize1Resource1.Text"), global::System.Web.HttpUtility.HtmlEncode(deviceName), global::System.Web.HttpUtility.HtmlEncode(_sensorName));
        RoleManager1.SensorId = _sensorId;
        if (!IsPostBack) {
            if (_new) {
                InitEventInfo();
            } else {
                LoadEventInfo();
            }
            InitUiByRole();
            NameTextBox.Focus();
        }
    }
    
    private void InitUiByRole() {
        if (WebUser.CurrentUser.Role == WebUser.AdminInfo.AdminRole.Viewer) {
            ApplyButton.Enabled = false;
        }
    }
    
    protected void ApplyButton_Click(object sender, EventArgs e) {
        if (_new) {
            CreateEventInfo();
        } else {
            UpdateEventInfo();
        }
        Response.Redirect("ProblemAnalysis.aspx?id=" + _sensorId + "&name=" + _sensorName, true);
    }
    
    private void LoadEvent() {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = TORVINIA.WELTENO.DataStore.Sosp.WmiEventSelectBySensor(conn, _sensorId);
        foreach (DataRow row in ds.Tables[0].Rows) {
            string text = (string)row["evt_name"];
            string value = NodeInfo.GetNodeInfoString((string)row["evt_var"], (int)row["evt_id"]);
            EventComboBox.Items.Add(new global::Telerik.WebControls.RadComboBoxItem(text, value));
        }
    }
    
    private void InitEventInfo() {
        LoadEvent();
    }
    
    private void LoadEventInfo() {
        LoadEvent();
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = TORVINIA.WELTENO.DataStore.Sosp.RuleSelectById(conn, _ruleId);
        if (ds.Tables[0].Rows.Count > 0) {
            DataRow row = ds.Tables[0].Rows[0];
            NameTextBox.Text = (string)row["rule_name"];
            ApplyCheckBox.Checked = (int)row["rule_apply"] == 1;
            try {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml((string)row["rule_config"]);
                SensorXmlConfig config = new SensorXmlConfig(doc);
                string eventVar = config.GetAttrValue(doc.DocumentElement, "var");
                XmlNode node = config.FindFirstChildNode("check");
                string source = config.GetAttrValue(node, "source");
                string type = config.GetAttrValue(node, "type");
                string message = config.GetAttrValue(node, "message");
                SourceTextBox.Text = source;
                foreach (global::Telerik.WebControls.RadComboBoxItem item in EventComboBox.Items) {
                    if (item.Value.IndexOf(eventVar) == 0) {
                        item.Selected = true;
                        break;
                    }
                }
                SetCheckedEventType(TypeCheckBoxList, type);
                MsgTextBox.Text = message;
                node = config.FindFirstChildNode("except");
                source = config.GetAttrValue(node, "source");
                type = config.GetAttrValue(node, "type");
                message = config.GetAttrValue(node, "message");
                ExSourceTextBox.Text = source;
                SetCheckedEventType(ExTypeCheckBoxList, type);
                ExMsgTextBox.Text = message;
            } catch (XmlException) {
            }
        }
    }
    
    private void CreateEventInfo() {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try {
            NodeInfo nodeInfo = new NodeInfo(EventComboBox.SelectedValue);
            conn.Open();
            TORVINIA.WELTENO.DataStore.Sosp.RuleInsert(conn, null, _sensorId, NameTextBox.Text, (int)TORVINIA.WELTENO.DataStore.Sosp.RuleType.NTEvent, MakeRuleConfig(conn), "", ApplyCheckBox.Checked ? 1 : 0, "event", nodeInfo.Id);
            conn.Close();
            TORVINIA.WELTENO.DataStore.Sosp.StaNotifyInsert(conn, TORVINIA.WELTENO.DataStore.Sosp.NotifyCode.SensorRuleModify, _sensorId, WebUser.CurrentUser.Account);
        } finally {
            conn.Close();
        }
    }
    
    private void UpdateEventInfo() {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try {
            NodeInfo nodeInfo = new NodeInfo(EventComboBox.SelectedValue);
            conn.Open();
            TORVINIA.WELTENO.DataStore.Sosp.RuleUpdate(conn, null, _ruleId, NameTextBox.Text, (int)TORVINIA.WELTENO.DataStore.Sosp.RuleType.NTEvent, MakeRuleConfig(conn), "", ApplyCheckBox.Checked ? 1 : 0, nodeInfo.Id);
            conn.Close();
            TORVINIA.WELTENO.DataStore.Sosp.StaNotifyInsert(conn, TORVINIA.WELTENO.DataStore.Sosp.NotifyCode.SensorRuleModify, _sensorId, WebUser.CurrentUser.Account);
        } finally {
            conn.Close();
        }
    }
    
    private string MakeRuleConfig(SqlConnection conn) {
        NodeInfo nodeInfo = new NodeInfo(EventComboBox.SelectedValue);
        string eventVar = nodeInfo.Type;
        string checkTypes = GetCheckedEventType(TypeCheckBoxList);
        string exceptTypes = GetCheckedEventType(ExTypeCheckBoxList);
        string format = "<rule var=\"{0}\"><check source=\"{1}\" type=\"{2}\" message=\"{3}\" /><except source=\"{4}\" type=\"{5}\" message=\"{6}\" /></rule>";
        return string.Format(format,
            global::System.Security.SecurityElement.Escape(eventVar),
            global::System.Security.SecurityElement.Escape(SourceTextBox.Text),
            global::System.Security.SecurityElement.Escape(checkTypes),
            global::System.Security.SecurityElement.Escape(MsgTextBox.Text),
            global::System.Security.SecurityElement.Escape(ExSourceTextBox.Text),
            global::System.Security.SecurityElement.Escape(exceptTypes),
            global::System.Security.SecurityElement.Escape(ExMsgTextBox.Text));
    }
    
    private string GetCheckedEventType(global::System.Web.UI.WebControls.CheckBoxList checkList) {
        string result = "";
        foreach (global::System.Web.UI.WebControls.ListItem item in checkList.Items) {
            if (item.Selected) {
                result += result == "" ? item.Value : "," + item.Value;
            }
        }
        return result;
    }
    
    private void SetCheckedEventType(global::System.Web.UI.WebControls.CheckBoxList checkList, string evtType) {
        string[] types = evtType.Split(',');
        foreach (string type in types) {
            if (type != "") {
                foreach (global::System.Web.UI.WebControls.ListItem item in checkList.Items) {
                    if (item.Value == type) {
                        item.Selected = true;
                    }
                }
            }
        }
    }
    
    public Sensor_Rule_NTEventInfo() {
    }
}

#pragma warning restore 1591
