/*
 * Builds a report page that reads a report type and start date from request parameters and loads a
 * sensor list stored as XML under the "sensorlist" GUID. It then adds one chart user control per
 * sensor row to a placeholder. If no sensor table can be loaded, a script sends the browser back
 * and nothing else is built.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Drawing.Imaging;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml;
using TORVINIA.WELTENO;
using TORVINIA.WELTENO.DataStore;

public partial class Report_Windows_NetResReport : System.Web.UI.Page
{
    /// <summary>
    /// Selects the period: 1 is a day, 2 a week and 3 a month; any other value leaves _endDate at
    /// its default and LabelTerm unchanged.
    /// </summary>
    protected int _reportType = 1;
    protected DateTime _beginDate = DateTime.Today;
    /// <summary>
    /// Exclusive end of the period, set in Page_Load before the charts are created.
    /// </summary>
    protected DateTime _endDate;

    protected void Page_PreInit(object sender, EventArgs e)
    {
        // The theme comes from the "Theme" cookie and must be set in PreInit, the last point a
        // page theme can be changed; a request without that cookie keeps the configured theme.
        HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
            Page.Theme = themeCookie.Value;
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        WebParam.GetStrParamValue("sensorlist");
        _reportType = WebParam.GetIntParamValue("reporttype");
        // Parsed with the current culture; a value that cannot be parsed throws.
        _beginDate = DateTime.Parse(WebParam.GetStrParamValue("begin"));
        System.Data.DataTable dtSensor = this.GetSensorTable();
        // Null means no XML was stored or it produced no table; returning here skips the label and
        // the charts.
        if (dtSensor == null)
        {
            string scriptstring = "<script language='JavaScript'>history.back();</script>";

            if (!IsClientScriptBlockRegistered("clientScript"))
            {
                RegisterClientScriptBlock("clientScript", scriptstring);
            }
            return;
        }

        switch (_reportType)
        {
            case 1:
                _endDate = _beginDate.AddDays(1);
                LabelTerm.Text = _beginDate.ToShortDateString();
                break;
            case 2:
                // The end is exclusive at begin plus 7, so the label shows begin plus 6, the last
                // day included.
                _endDate = _beginDate.AddDays(7);
                LabelTerm.Text = _beginDate.ToShortDateString() + " ~ " 
                    + _beginDate.AddDays(6).ToShortDateString();
                break;
            case 3:
                _endDate = _beginDate.AddMonths(1);
                // AddMonths clamps to the month's last day, so a begin on Jan 31 gives an end of
                // Feb 28 or 29; the label shows the day before that.
                DateTime end=_beginDate.AddMonths(1).AddDays(-1);
                LabelTerm.Text = _beginDate.ToShortDateString() + " ~ " 
                    + end.ToShortDateString();
                break;
        }

        // Charts are added only on the first request, not on postbacks.
        if (!this.IsPostBack)
        {
            CreateChart(dtSensor);
        }
    }

    private DataTable GetSensorTable()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        string sensorXml = Sosp.WebTempSelectValueById(conn,
            WebParam.GetGuidParamValue("sensorlist"));
        if (sensorXml != "")
        {
            DataSet Ds = new DataSet();
            XmlReaderSettings settings = new XmlReaderSettings();
            // DTD processing is prohibited and no resolver is set, so the reader does not load
            // external entities.
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.XmlResolver = null;
            using (XmlReader reader = XmlReader.Create(new System.IO.StringReader(sensorXml), settings))
            {
                Ds.ReadXml(reader);
            }
            if (Ds.Tables.Count > 0)
            {
                // Only the first table is used.
                return Ds.Tables[0];
            }
        }
        return null;
    }

    private void CreateChart(DataTable dtSensor)
    {
        foreach (DataRow rowSensor in dtSensor.Rows)
        {
            this.CreateNetResChart(rowSensor, _reportType, _beginDate, _endDate);
        }
    }

    private void CreateNetResChart(DataRow rowSensor, int repotType,
        DateTime beginDate, DateTime endDate)
    {
        Control c1 = this.LoadControl("NetResChartControl.ascx");
        Report_Windows_NetResChartControl NetResChart
            = (Report_Windows_NetResChartControl)c1;
        // ReadXml without a schema gives string columns, so these casts hold; a missing or
        // non-numeric s_id throws.
        NetResChart.SensorId = int.Parse((string)rowSensor["s_id"]);
        NetResChart.SensorName = (string)rowSensor["sensor_name"];
        NetResChart.DeviceName = (string)rowSensor["device_name"];
        NetResChart.ReportType = repotType;
        NetResChart.BeginDate = beginDate;
        NetResChart.EndDate = endDate;
        this.PlaceHolder1.Controls.Add(NetResChart);
    }
}
