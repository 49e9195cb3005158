/*
 * Backs a user control for editing one Internet-protocol check on a sensor. On the first request
 * it fills the scale dropdown, then prepares the form. For a new check it takes defaults from the
 * sensor's InetPro XML template and a DNS lookup of the device hostname; for an existing check it
 * reads the stored row. The query values "new", "sensor" and "id" are read into fields on every
 * load. The host page sets InetpName and calls CreateInetpConfig or UpdateInetpConfig, which save
 * the form inputs through the public properties.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Data.SqlTypes;

using System.Net;
using System.Net.Sockets;

using System.Xml;

using Telerik.WebControls;

using TORVINIA.WELTENO.DataStore;

public partial class Sensor_InetPro_CommonConfig : System.Web.UI.UserControl
{
    protected void Page_PreInit(object sender, EventArgs e) {
        // This is necessary since we can't set the pages theme dynamically
        
        Page.Theme = Request.Cookies["Theme"].Value;
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Only the exact string "true" selects create mode; any other value, or no parameter,
        // means an existing check is edited.
        this._new = WebParam.GetStrParamValue("new") == "true";
        this._sensorId = WebParam.GetIntParamValue("sensor");
        this._inetpId = WebParam.GetIntParamValue("id");

        // Inputs are filled only on the first request, so values the user typed are not
        // overwritten on postback.
        if (!IsPostBack)
        {
            BuildScaleList();
            if (_new)
            {
                InitConfig();
            }
            else
            {
                LoadConfig();
                // An existing check keeps its name, which is also part of Variable, the value
                // saved on update.
                NameTextBox.Enabled = false;
            }
        }

        NameTextBox.Focus();
    }

    protected bool _new;
    protected int _sensorId;
    protected int _inetpId;
    protected string _inetpName;

    public string InetpName
    {
        get { return this._inetpName; }
        set { this._inetpName = value; }
    }

    public string Name
    {
        get { return NameTextBox.Text; }
    }

    public string IP
    {
        get { return IpTextBox.Text; }
    }

    public string Variable
    {
        // For example, InetpName "ping" and Name "web1" give "ping_web1".
        get { return _inetpName + "_" + Name; }
    }

    public string Unit
    {
        get { return UnitLabel.Text; }
    }

    public double Scale
    {
        // Parses the selected item's text as written by BuildScaleList, so an item must be
        // selected.
        get { return Double.Parse(ScaleComboBox.SelectedItem.Text); }
    }

    /// <summary>
    /// Inserts the check and its alert rule in one transaction, so either both rows exist or
    /// neither does. A SqlException rolls back and is passed on, so callers learn that the save
    /// failed.
    /// </summary>
    public void CreateInetpConfig(string xmlConfig)
    {
        SqlTransaction trans = null;
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        try
        {
            conn.Open();

            trans = conn.BeginTransaction();

            int inetpId = Sosp.InternetProtocolInsert(conn, trans, _sensorId, InetpName, Variable, xmlConfig,
                Unit, Scale, Name, IP);

            // Create and insert Rule
            string ruleName = string.Format((string)GetLocalResourceObject("InetpRuleName"), InetpName, Name);
            // The new check's id, as text, is the rule's data table, which ties the rule to the
            // row just inserted.
            string dataTable = inetpId.ToString();
            Sosp.RuleInsert(conn, trans, _sensorId, ruleName, (int)Sosp.RuleType.InetError, dataTable, "", 1, "internet", inetpId);
            
            trans.Commit();
        }
        catch (SqlException)
        {
            if (trans != null)
                trans.Rollback();
            // A bare throw keeps the original exception and stack trace for the caller.
            throw;
        }
        finally
        {
            conn.Close();
        }
    }

    public void UpdateInetpConfig(string xmlConfig)
    {
        SqlTransaction trans = null;
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        try
        {
            conn.Open();

            trans = conn.BeginTransaction();

            Sosp.InternetProtocolUpdate(conn, trans, _inetpId, InetpName, Variable, xmlConfig,
                Unit, Scale, Name, IP);

            trans.Commit();
        }
        catch (SqlException)
        {
            // Same rollback and rethrow as create; only the one check row is changed, and its rule
            // is left as is.
            if (trans != null)
                trans.Rollback();
            throw;
        }
        finally
        {
            conn.Close();
        }
    }

    // Locate common InetPro xml template and separate values and populate inputs
    protected void InitConfig()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        // Find out which config item to use
        DataSet ds = Sosp.DeviceSelectBySensor(conn, _sensorId);

        // If the sensor has no device row, the inputs stay empty.
        if (ds.Tables[0].Rows.Count > 0)
        {
            DataRow row = ds.Tables[0].Rows[0];
            string destination = (string)row["device_hostname"];

            // Get the xml template
            InetproSensor sensor = (InetproSensor) Sensor.Create("InetPro");
            SensorXmlConfig xmlConfig = sensor.XmlConfig;
            XmlNode root = xmlConfig.GroupNode;
            // The template item whose "name" attribute equals _inetpName gives the default scale
            // and unit, so InetpName must be set before Page_Load runs.
            XmlNode child = xmlConfig.FindFirstChildNode(root, "item", "name", _inetpName);

            // Check if the destination already is an IP:adress, else lookup hostname
            string destinationAddress = "";
            try
            {
                // Gives a literal IP address back unchanged and resolves a hostname otherwise; the
                // first address is used. On SocketException the IP box is left blank.
                IPHostEntry ipHostInfo = Dns.Resolve(destination);
                if (ipHostInfo.AddressList.GetLength(0) > 0)
                {
                    IPAddress ipAddress = ipHostInfo.AddressList[0];
                    destinationAddress = ipAddress.ToString();
                }
            }
            catch (SocketException)
            {
                destinationAddress = "";
            }

            // Set defaults
            NameTextBox.Text = "";
            IpTextBox.Text = destinationAddress;
            // The template scale is selected only if it equals one of the dropdown values exactly.
            SelectScale(Double.Parse(xmlConfig.GetAttrValue(child, "scale")));
            UnitLabel.Text = xmlConfig.GetAttrValue(child, "unit");
        }
    }

    /// <summary>
    /// Load options from internet protocol table
    /// </summary>
    protected void LoadConfig()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        // Find out which config item to use
        DataSet ds = Sosp.InternetProtocolSelectById(conn, _inetpId);

        if (ds.Tables[0].Rows.Count > 0)
        {
            DataRow row = ds.Tables[0].Rows[0];
            NameTextBox.Text = (string)row["ip_instance"];
            IpTextBox.Text = (string)row["ip_host"];
            SelectScale((double)row["ip_scale"]);
            UnitLabel.Text = (string)row["ip_unit"];
        }
    }

    private void BuildScaleList() {
        if (ScaleComboBox.Items.Count == 0) {
            // Fifteen steps, one power of ten apart, from 100e-9 up to 10E6.
            double[] scales = { 100e-9, 1e-6, 10e-6, 100e-6, 1E-3, 10E-3, 100E-3, 1, 10, 100, 1E3, 10E3,
                100E3, 1E6, 10E6};

            for (int i = 0; i < scales.GetLength(0); i++) {
                // Shows at most seven decimals: 100e-9 becomes "0.0000001", 1 becomes "1.0" and
                // 1E6 becomes "1000000.0".
                RadComboBoxItem item = new RadComboBoxItem(String.Format("{0:0.0######}", scales[i]));
                ScaleComboBox.Items.Add(item);
            }
        }
    }

    /// <summary>
    /// Set the value in the scale dropdown
    /// </summary>
    /// <param name="scale">Scale</param>
    private void SelectScale(double scale) {
        foreach (RadComboBoxItem item in ScaleComboBox.Items) {
            // Compares by parsing each item's text back to a double. The first equal item is
            // selected; if none is equal, the selection stays as it was.
            if (Double.Parse(item.Text) == scale) {
                item.Selected = true;
                break;
            }
        }
    }
}
