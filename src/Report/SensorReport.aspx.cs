/*
 * An ASP.NET page that shows one sensor's report. PreInit applies a theme from a cookie, and
 * Page_Load reads the sensor id and name from request parameters. On the first request only, it
 * builds a title from the owning device's name, loads an XML file named by a resource, and binds
 * that file's first table to a grid.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using Telerik.WebControls;
using TORVINIA.WELTENO;
using TORVINIA.WELTENO.DataStore;

public partial class Report_SensorReport : System.Web.UI.Page
{
    protected void Page_PreInit(object sender, EventArgs e)
    {
        HttpCookie themeCookie = Request.Cookies["Theme"];
        // The theme must be set in PreInit, because ASP.NET rejects theme changes made later in
        // the page life cycle.
        if (themeCookie != null)
            this.Page.Theme = themeCookie.Value;
    }

    protected int _sensorId;
    protected string _sensorName;

    protected void Page_Load(object sender, System.EventArgs e)
    {
        _sensorId = WebParam.GetIntParamValue("id", 0);
        _sensorName = WebParam.GetStrParamValue("sensor", "");

        // With the default id of 0, the page renders without a title or grid data.
        if (_sensorId == 0)
            return;

        Sensor sensor = Sensor.Create(_sensorId);

        if (!IsPostBack)
        {
            //load reports
            LoadReports(sensor);  
        }
    }

    protected void LoadReports(Sensor sensor)
    {
        //set title
		LabelTitle.Text = (String.Format((string)GetLocalResourceObject("Title"), HttpUtility.HtmlEncode(GetDeviceName(_sensorId)), HttpUtility.HtmlEncode(_sensorName)));
        Localize2.Text = sensor.DisplayName;

        HttpContext con = HttpContext.Current;
        // The resource key is the sensor's Name, and its value is a virtual path that is mapped to
        // a disk path.
        string xmlPath = con.Request.MapPath((string)GetLocalResourceObject(sensor.Name));
        
        // create a new dataset
        DataSet reportDataSet = new DataSet();
        
        // move the schema and data from the template into the dataset
        reportDataSet.ReadXml(xmlPath);
        this.RadGridReport.DataSource = reportDataSet.Tables[0];
        this.RadGridReport.DataBind();
        this.RadGridReport.Visible = true;
    }

    protected string GetUrl(string url)
    {
        
        // For example, "Detail.aspx?x=1" with id 5 gives "Detail.aspx?x=1&id=5", so the url must
        // already contain a query string.
        return string.Format("{0}&id={1}", url, _sensorId);
    }

    //getting for a title banner
    protected string GetDeviceName(int sensorId)
    {
        string deviceName = "";

        SqlConnection _cn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Sosp.DeviceSelectBySensor(_cn, sensorId);
        // When no device row is found, the title gets an empty name, and when several rows are
        // found, only the first is used.
        if (ds.Tables[0].Rows.Count > 0)
        {
            deviceName = (string)ds.Tables[0].Rows[0]["device_name"];
        }

        return deviceName;
    }
}
