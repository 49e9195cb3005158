/// <summary>
/// Adds or edits a predefined action for one alert rule of a sensor, from the query parameters sid,
/// sname, rid and aid, where a missing or zero aid means a new action. In a new action the combo
/// box lists the actions in the sensor's XML config: item text is the action name and item value is
/// its script file. Choosing one shows up to five parameter rows built from that action's function
/// node, and Apply reads the script file, appends a call whose arguments come from the typed
/// values, and inserts the action. In an existing action the combo box is locked to the stored
/// name, and Apply updates only the description and the ActionCondition settings. Both paths post a
/// rule-modify notification and return to Actions.aspx. The label, textbox and panel arrays are
/// rebuilt on every request, so the handlers can reach parameter row i by index.
/// </summary>
public class Sensor_Rule_ActionPredefinedInfo : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected Admin_WsUser_RoleManager RoleManager1;
    protected System.Web.UI.WebControls.Image Image1;
    protected System.Web.UI.WebControls.Localize Localize1;
    protected Telerik.WebControls.Tab Tab1;
    protected Telerik.WebControls.Tab Tab2;
    protected Telerik.WebControls.RadTabStrip RadTabStrip1;
    protected System.Web.UI.WebControls.Localize Localize2;
    protected System.Web.UI.WebControls.Image Image2;
    protected System.Web.UI.WebControls.Localize Localize3;
    protected System.Web.UI.WebControls.Localize Localize4;
    protected Telerik.WebControls.RadComboBox ActionComboBox;
    protected System.Web.UI.WebControls.Localize Localize6;
    protected System.Web.UI.WebControls.Label VarLabel1;
    protected System.Web.UI.WebControls.TextBox VarTextbox1;
    protected System.Web.UI.WebControls.Panel VarPanel1;
    protected System.Web.UI.WebControls.Label VarLabel2;
    protected System.Web.UI.WebControls.TextBox VarTextbox2;
    protected System.Web.UI.WebControls.Panel VarPanel2;
    protected System.Web.UI.WebControls.Label VarLabel3;
    protected System.Web.UI.WebControls.TextBox VarTextbox3;
    protected System.Web.UI.WebControls.Panel VarPanel3;
    protected System.Web.UI.WebControls.Label VarLabel4;
    protected System.Web.UI.WebControls.TextBox VarTextbox4;
    protected System.Web.UI.WebControls.Panel VarPanel4;
    protected System.Web.UI.WebControls.Label VarLabel5;
    protected System.Web.UI.WebControls.TextBox VarTextbox5;
    protected System.Web.UI.WebControls.Panel VarPanel5;
    protected System.Web.UI.WebControls.Label Label5;
    protected System.Web.UI.WebControls.Panel NoVarPanel;
    protected System.Web.UI.WebControls.Localize Localize5;
    protected System.Web.UI.WebControls.TextBox DescTextBox;
    protected Telerik.WebControls.RadAjaxPanel RadAjaxPanel1;
    protected Telerik.WebControls.PageView PageView1;
    protected Sensor_Rule_ActionConditionControl ActionCondition;
    protected Telerik.WebControls.PageView PageView2;
    protected Telerik.WebControls.RadMultiPage RadMultiPage1;
    protected System.Web.UI.WebControls.Button ApplyButton;
    protected System.Web.UI.WebControls.Button ListButton;
    protected Help_HelpButtonControl HelpButton;
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    protected System.Web.Profile.DefaultProfile Profile {
        get {
            return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
        }
    }

    protected ASP.global_asax ApplicationInstance {
        get {
            return ((ASP.global_asax)(this.Context.ApplicationInstance));
        }
    }

    protected int _sensorId;

    protected string _sensorName;

    protected int _ruleId;

    protected int _actionId;

    /// <summary>
    /// True when aid is absent or 0; this picks both the first-load path and the Apply path.
    /// </summary>
    protected bool _new;

    /// <summary>
    /// Number of parameter rows in the markup; a function node may describe at most this many
    /// parameters, because child i is shown in row i.
    /// </summary>
    private const int _ControlCount = 5;

    /// <summary>
    /// Entry i of each array is row i's label, textbox and panel, in the same order as the function
    /// node's parameter children.
    /// </summary>
    private System.Web.UI.WebControls.Label[] _VarLabelArray;

    private System.Web.UI.WebControls.TextBox[] _VarTextboxArray;

    private System.Web.UI.WebControls.Panel[] _VarPanelArray;

    protected void Page_PreInit(object sender, System.EventArgs e)
    {
        System.Web.HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
            this.Page.Theme = themeCookie.Value;
    }

    protected void Page_Load(object sender, System.EventArgs e)
    {
        // Fetch parameters.
        _sensorId = WebParam.GetIntParamValue("sid", 0);
        _sensorName = WebParam.GetStrParamValue("sname", "");
        _ruleId = WebParam.GetIntParamValue("rid", 0);
        _actionId = WebParam.GetIntParamValue("aid", 0);
        _new = (_actionId == 0);

        // Control index
        _VarLabelArray = new System.Web.UI.WebControls.Label[_ControlCount];
        // The arrays are not saved between requests, so they are rebuilt before any postback event
        // handler uses them.
        _VarLabelArray[0] = VarLabel1;
        _VarLabelArray[1] = VarLabel2;
        _VarLabelArray[2] = VarLabel3;
        _VarLabelArray[3] = VarLabel4;
        _VarLabelArray[4] = VarLabel5;
        _VarTextboxArray = new System.Web.UI.WebControls.TextBox[_ControlCount];
        _VarTextboxArray[0] = VarTextbox1;
        _VarTextboxArray[1] = VarTextbox2;
        _VarTextboxArray[2] = VarTextbox3;
        _VarTextboxArray[3] = VarTextbox4;
        _VarTextboxArray[4] = VarTextbox5;
        _VarPanelArray = new System.Web.UI.WebControls.Panel[_ControlCount];
        _VarPanelArray[0] = VarPanel1;
        _VarPanelArray[1] = VarPanel2;
        _VarPanelArray[2] = VarPanel3;
        _VarPanelArray[3] = VarPanel4;
        _VarPanelArray[4] = VarPanel5;

        // Set on every request, including postbacks.
        RoleManager1.SensorId = _sensorId;
        // Only the first request loads data; on postbacks the controls keep their posted state and
        // ViewState.
        if (!this.IsPostBack)
        {
            if (_new)
                InitActionInfo();
            else
                LoadActionInfo();

            // Init UI style.
            InitUiByRole();
            InitTitle();

            ActionComboBox.Focus();
        }
    }

    private void InitUiByRole()
    {
        // Viewers cannot save; the Enabled flag persists in ViewState across postbacks.
        if (WebUser.CurrentUser.Role == WebUser.AdminInfo.AdminRole.Viewer) {
            ApplyButton.Enabled = false;
        }
    }

    /// <summary>
    /// Builds the heading from the rule, the device and the sensor name; if the rule lookup does
    /// not return exactly one row, the heading from the markup stays.
    /// </summary>
    private void InitTitle()
    {
        // Format: Action (New) / Action (Modify)
        System.Data.SqlClient.SqlConnection _conn = new System.Data.SqlClient.SqlConnection(GlobalConfig.ConnString);
        System.Data.DataSet dataSet = TORVINIA.WELTENO.DataStore.Sosp.RuleSelectById(_conn, _ruleId);
        if (dataSet.Tables[0].Rows.Count == 1)
        {
            System.Data.DataRow dataRow = dataSet.Tables[0].Rows[0];

            Sensor sensor = new Sensor();
            string deviceDisplayName = sensor.GetDeviceDisplayName(_sensorId);

            // 告警設定: Source (Name) - Sensor (Display)(Name)
            Localize1.Text = string.Format("{0} ({1} - {2}/{3})",
                (string)GetLocalResourceObject("Localize1Resource1.Text"), System.Web.HttpUtility.HtmlEncode((string)dataRow["rule_name"]), System.Web.HttpUtility.HtmlEncode(deviceDisplayName), System.Web.HttpUtility.HtmlEncode(_sensorName));
        }
    }

    /// <summary>
    /// Returns to the action list of the same sensor and rule; the Response.Redirect with true ends
    /// the request.
    /// </summary>
    protected void ApplyButton_Click(object sender, System.EventArgs e)
    {
        if (_new)
            CreateActionInfo();
        else
            UpdateActionInfo();

        Response.Redirect(string.Format("Actions.aspx?sid={0}&rid={1}&sname={2}", _sensorId, _ruleId, _sensorName), true);
    }

    /// <summary>
    /// Fills the combo box and sets the condition defaults that a new action starts with.
    /// </summary>
    private void InitActionInfo()
    {
        // Load from xml file.
        LoadPredefinedActions();

        // Default for new.
        ActionCondition.Flag = 1;
        ActionCondition.Interval = 0;
    }

    /// <summary>
    /// An existing action keeps its script: the combo box is replaced by one disabled item holding
    /// the stored name, so UpdateActionInfo reads that name back. The parameter rows stay hidden
    /// and NoVarPanel is shown instead. The int casts require the condition columns to be non-null.
    /// </summary>
    private void LoadActionInfo()
    {
        // Variable filed and predefined scripts are not showed.

        System.Data.SqlClient.SqlConnection _conn = new System.Data.SqlClient.SqlConnection(GlobalConfig.ConnString);

        System.Data.DataSet dataSet = TORVINIA.WELTENO.DataStore.Sosp.ActionSelectById(_conn, _actionId);
        if (dataSet.Tables[0].Rows.Count > 0)
        {
            System.Data.DataRow dataRow = dataSet.Tables[0].Rows[0];

            ActionComboBox.Items.Clear();
            ActionComboBox.Items.Add(new Telerik.WebControls.RadComboBoxItem((string)dataRow["action_name"]));
            ActionComboBox.Enabled = false;
            NoVarPanel.Visible = true;
            DescTextBox.Text = (string)dataRow["action_desc"];

            ActionCondition.Flag = (int)dataRow["action_flag"];
            ActionCondition.RecentResult = (int)dataRow["action_recentresult"];
            ActionCondition.RecentFail = (int)dataRow["action_recentfail"];
            ActionCondition.FailSeq = (int)dataRow["action_failseq"];
            ActionCondition.Interval = (int)dataRow["action_interval"];
        }
    }

    /// <summary>
    /// The sensor name comes from ViewState, which LoadPredefinedActions set on the first request
    /// of this new-action page and which survives the postback.
    /// </summary>
    private void CreateActionInfo()
    {
        System.Data.SqlClient.SqlConnection _conn = new System.Data.SqlClient.SqlConnection(GlobalConfig.ConnString);
        try
        {
            _conn.Open();

            // Combobox text: Action name
            Telerik.WebControls.RadComboBoxItem item = ActionComboBox.SelectedItem;
            string actionName = item.Text;

            // Combobox value: xx.js file name
            string actionFile = item.Value;

            // Get script.
            string script = GetScript((string)this.ViewState["SensorName"], actionName, actionFile);

            TORVINIA.WELTENO.DataStore.Sosp.ActionInsert(_conn,
                null,
                _ruleId,
                actionName,
                DescTextBox.Text,
                (int)TORVINIA.WELTENO.DataStore.Sosp.ActionType.Predefined,
                0,
                "",
                script,
                ActionCondition.Flag,
                ActionCondition.FailSeq,
                ActionCondition.RecentFail,
                ActionCondition.RecentResult,
                ActionCondition.Interval,
                new System.DateTime(1900, 1, 1));
        }
        finally
        {
            // The notification is in finally, so it is posted whether or not the insert succeeded.
            _conn.Close();
            TORVINIA.WELTENO.DataStore.Sosp.StaNotifyInsert(_conn, TORVINIA.WELTENO.DataStore.Sosp.NotifyCode.SensorRuleModify, _sensorId, WebUser.CurrentUser.Account);
        }
    }

    /// <summary>
    /// The script argument is SqlString.Null because the parameter rows are not shown for an
    /// existing action; only the name, description and conditions come from the page.
    /// </summary>
    private void UpdateActionInfo()
    {
        System.Data.SqlClient.SqlConnection _conn = new System.Data.SqlClient.SqlConnection(GlobalConfig.ConnString);
        try
        {
            _conn.Open();

            // Combobox text: Action name
            Telerik.WebControls.RadComboBoxItem item = ActionComboBox.SelectedItem;
            string actionName = item.Text;

            TORVINIA.WELTENO.DataStore.Sosp.ActionUpdate(_conn,
                null,
                _actionId,
                actionName,
                DescTextBox.Text,
                (int)TORVINIA.WELTENO.DataStore.Sosp.ActionType.Predefined,
                0,
                "",
                System.Data.SqlTypes.SqlString.Null,
                ActionCondition.Flag,
                ActionCondition.FailSeq,
                ActionCondition.RecentFail,
                ActionCondition.RecentResult,
                ActionCondition.Interval);
        }
        finally
        {
            _conn.Close();
            // As in CreateActionInfo, the notification is posted even if the update throws.
            TORVINIA.WELTENO.DataStore.Sosp.StaNotifyInsert(_conn, TORVINIA.WELTENO.DataStore.Sosp.NotifyCode.SensorRuleModify, _sensorId, WebUser.CurrentUser.Account);
        }
    }

    /// <summary>
    /// Every child of the actions node becomes one item; its name attribute is the item text and
    /// its file attribute is the item value that GetScript later resolves.
    /// </summary>
    private void LoadPredefinedActions()
    {
        // Sosp.xml
        Sensor sensor = Sensor.Create(_sensorId);

        // Save sensor name for use in SelectedIndexChanged.
        this.ViewState["SensorName"] = sensor.Name;

        // /sensor/actions
        System.Xml.XmlNode xmlNode = sensor.XmlConfig.FindFirstChildNode("actions");
        if (xmlNode != null)
        {
            // /sensor/actions/action
            foreach (System.Xml.XmlNode action in xmlNode.ChildNodes)
            {
                string name = sensor.XmlConfig.GetAttrValue(action, "name");
                string file = sensor.XmlConfig.GetAttrValue(action, "file");
                ActionComboBox.Items.Add(new Telerik.WebControls.RadComboBoxItem(name, file));
            }
        }
    }

    /// <summary>
    /// Clears all five rows first so parameters of a previously chosen action do not remain. Then
    /// each parameter child i of the chosen action's function node fills row i. For example,
    /// children "to" (type string) and "count" (type int) show rows 0 and 1 labelled "to" and
    /// "count", and rows 2–4 stay hidden.
    /// </summary>
    protected void ActionComboBox_SelectedIndexChanged(object o, Telerik.WebControls.RadComboBoxSelectedIndexChangedEventArgs e)
    {
        // Hide labels and textboxs.
        int row;
        for (row = 0; row < _ControlCount; row++)
        {
            _VarPanelArray[row].Visible = false;
            _VarLabelArray[row].Text = "";
            _VarTextboxArray[row].Text = "";
        }

        // Index 0 counts as no action: the rows stay cleared and the description is emptied.
        if (ActionComboBox.SelectedIndex == 0)
        {
            DescTextBox.Text = "";
            return;
        }

        // Retrieve function and parameter information from Sosp.xml.
        string sensorName = (string)this.ViewState["SensorName"];
        Sensor sensor = Sensor.Create(sensorName);

        System.Xml.XmlNode xmlActionNode, xmlFunctionNode;
        // Lookup is by the item's text, so two actions with the same name resolve to the first
        // one.
        if (FindActionAndFunctionNode(sensor, ActionComboBox.SelectedItem.Text, out xmlActionNode, out xmlFunctionNode))
        {
            for (int i = 0; i < xmlFunctionNode.ChildNodes.Count; i++)
            {
                System.Xml.XmlNode paramNode = xmlFunctionNode.ChildNodes[i];
                string name = sensor.XmlConfig.GetAttrValue(paramNode, "name");
                string desc = sensor.XmlConfig.GetAttrValue(paramNode, "desc");
                string type = sensor.XmlConfig.GetAttrValue(paramNode, "type");

                _VarPanelArray[i].Visible = true;
                _VarLabelArray[i].Text = name;
                _VarLabelArray[i].ToolTip = string.Format("Type: {0}", type);
                _VarTextboxArray[i].ToolTip = desc;
            }
            // The description box is prefilled from the action's desc attribute, which overwrites
            // anything the user had typed.
            DescTextBox.Text = sensor.XmlConfig.GetAttrValue(xmlActionNode, "desc");
        }
    }

    /// <summary>
    /// Returns true only when the actions node, an action whose name attribute equals actionName,
    /// and that action's function child all exist. xmlActionNode can still be set when the result
    /// is false.
    /// </summary>
    private bool FindActionAndFunctionNode(Sensor sensor, string actionName, out System.Xml.XmlNode xmlActionNode, out System.Xml.XmlNode xmlFunctionNode)
    {
        xmlActionNode = null;
        xmlFunctionNode = null;

        // /sensor/actions
        System.Xml.XmlNode xmlNode = sensor.XmlConfig.FindFirstChildNode("actions");
        if (xmlNode != null)
        {
            // /sensor/actions/action@name=xxx
            xmlActionNode = sensor.XmlConfig.FindFirstChildNode(xmlNode, "action", "name", actionName);
            if (xmlActionNode != null)
            {
                // /sensor/actions/action@name=xxx/function
                xmlFunctionNode = sensor.XmlConfig.FindFirstChildNode(xmlActionNode, "function");
                return (xmlFunctionNode != null);
            }
        }
        return false;
    }

    /// <summary>
    /// The base path is given a trailing separator so the prefix test cannot match a sibling
    /// folder. For example, with sensor.Path C:\s\abc and file x.js, the base is C:\s\abc\ and
    /// C:\s\abc\x.js passes; ..\y.js resolves to C:\s\y.js and throws ArgumentException. The
    /// comparison ignores case.
    /// </summary>
    private string GetScript(string sensorName, string actionName, string actionFile)
    {
        // /sensor/actions/action@file=xxx, xxx.xml
        Sensor sensor = Sensor.Create(sensorName);
        string basePath = System.IO.Path.GetFullPath(sensor.Path + "/");
        if (!basePath.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
            basePath = basePath + System.IO.Path.DirectorySeparatorChar;
        actionFile = System.IO.Path.GetFullPath(string.Format("{0}/{1}", sensor.Path, actionFile));
        if (!actionFile.StartsWith(basePath, System.StringComparison.OrdinalIgnoreCase))
            throw new System.ArgumentException("Invalid action file.", "actionFile");

        // xmlFunctionNode代表action.xml內其中一個函數.
        // 原本從action.xml截取對應節點的做法, 但是會導致失去節點之間的空行因此無法閱讀.
        System.Text.StringBuilder script = new System.Text.StringBuilder(8192);
        // ReadLine drops line terminators, so each line gets CRLF again; the output always uses
        // CRLF, whatever the file used.
        using (System.IO.StreamReader reader = new System.IO.StreamReader(actionFile))
        {
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                script.Append(line);
                script.Append("\r\n");
            }

            string functionCall = GetFunctionCall(sensor, actionName);
            // Two blank lines separate the file's last line from the appended call.
            script.Append("\r\n\r\n");
            script.Append(functionCall);
        }

        return script.ToString();
    }

    /// <summary>
    /// Splits the function node's name attribute on spaces and commas. The first token is the
    /// function name, and each later non-empty token is a parameter replaced by its value. For
    /// example, "send to, count" with textboxes a@b (string) and 3 (int) gives: send "a@b",3. With
    /// no matching action or function node, the result is empty.
    /// </summary>
    private string GetFunctionCall(Sensor sensor, string actionName)
    {
        string functionCall = "";

        System.Xml.XmlNode xmlActionNode, xmlFunctionNode;
        if (FindActionAndFunctionNode(sensor, actionName, out xmlActionNode, out xmlFunctionNode))
        {
            // foo(data_param, string_param, int_param)
            string function = sensor.XmlConfig.GetAttrValue(xmlFunctionNode, "name");
            string[] tokens = function.Split(new char[] { ' ', ',' });

            // The function name is followed by one space; the arguments are joined by commas with
            // no spaces.
            functionCall = tokens[0] + " "; //   "fooFunction "
            for (int i = 1; i < tokens.GetLength(0); i++)
            {
                if (tokens[i] != "")
                {
                    if (i != 1)
                        functionCall = functionCall + ",";
                    functionCall = functionCall + GetParameterValue(tokens[i], xmlFunctionNode);
                }
            }
        }
        return functionCall;
    }

    /// <summary>
    /// Scans the rows in order and stops at the first hidden row, matching the label text against
    /// paramName. The type is taken from the function child with the same name attribute and
    /// defaults to "string". String values are wrapped in double quotes; any other type is inserted
    /// as typed. If no visible row matches, the result is "".
    /// </summary>
    private string GetParameterValue(string paramName, System.Xml.XmlNode xmlFunctionNode)
    {
        string tmpValue = "";
        for (int i = 0; i < _ControlCount && _VarPanelArray[i].Visible; i++)
        {
            if (_VarLabelArray[i].Text == paramName)
            {
                string paramType = "string";    // 預設"string"型態
                foreach (System.Xml.XmlNode node in xmlFunctionNode.ChildNodes)
                {
                    // Every child reached before the match must have a name attribute; the type
                    // attribute is read only from the matching child.
                    if (node.Attributes["name"].Value == paramName)
                    {
                        paramType = node.Attributes["type"].Value;
                        break;
                    }
                }

                if (paramType == "string")
                {
                    tmpValue = "\"" + _VarTextboxArray[i].Text + "\"";
                    break;
                }
                else
                {
                    tmpValue = _VarTextboxArray[i].Text;
                    break;
                }
            }
        }
        return tmpValue;
    }
}
