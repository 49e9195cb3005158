/*
 * Builds a problem report page. It reads the report type, start date and a flag from request
 * parameters, and loads a sensor list stored as XML under a GUID key. The report type sets the end
 * date and the period label. On first load it adds one chart user control per sensor row to
 * PlaceHolder1, giving each the same period and flag. If no sensor table is found, it registers a
 * script that sends the browser back.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using TORVINIA.WELTENO.DataStore;

public partial class Report_Common_ProblemReport : System.Web.UI.Page
{
	protected int _reportType = 1;
	protected DateTime _beginDate = System.DateTime.Today;
	protected DateTime _endDate;
  protected bool _pcChecked = true;

  /// <summary>
  /// The theme is applied in PreInit because ASP.NET only accepts Page.Theme changes at or before
  /// this event; without the cookie the configured theme stays.
  /// </summary>
  protected void Page_PreInit(object sender, EventArgs e)
  {
    //apply the selected Theme
    HttpCookie themeCookie = Request.Cookies["Theme"];
    if (themeCookie != null)
      this.Page.Theme = themeCookie.Value;
  }

	protected void Page_Load(object sender, EventArgs e)
	{			
		String sensorIds = WebParam.GetStrParamValue("sensorlist");
		_reportType = WebParam.GetIntParamValue("reporttype");
		// DateTime.Parse throws a FormatException if the parameter text is not a date.
		_beginDate = DateTime.Parse(WebParam.GetStrParamValue("begin"));
    _pcChecked = (WebParam.GetStrParamValue("pcchecked") == "true" ? true : false);
    
    DataTable sensorTable = GetSensorTable();

    if (sensorTable == null)
    {
      // The script is registered once under the key "clientScript", and the return skips period
      // setup and chart creation.
      string strScript = "<script language='JavaScript'>history.back();</script>";
      if (!ClientScript.IsClientScriptBlockRegistered("clientScript"))
      {
        ClientScript.RegisterClientScriptBlock(GetType(), "clientScript", strScript);
      }
      
      return;
    }
  
		// The end date is exclusive: for type 2 with begin 1 Mar, _endDate is 8 Mar while the
		// label reads 1 Mar ~ 7 Mar. Other type values leave _endDate at DateTime.MinValue.
		switch(_reportType)
		{
			// ÀÏº°
			case 1:
				_endDate = _beginDate.AddDays(1);
		    LabelTerm.Text = _beginDate.ToShortDateString();
				break;
			// ÁÖº°
			case 2:
				_endDate = _beginDate.AddDays(7);
        LabelTerm.Text = _beginDate.ToShortDateString() + " ~ " + _beginDate.AddDays(6).ToShortDateString();
				break;
			// ¿ùº°
			case 3:
				_endDate = _beginDate.AddMonths(1);
        // For begin 1 Mar the end is 1 Apr, and the label ends on 31 Mar.
        DateTime endDate = _beginDate.AddMonths(1).AddDays(-1);
        LabelTerm.Text = _beginDate.ToShortDateString() + " ~ " + endDate.ToShortDateString();
				break;
		}
    
		if(!IsPostBack)
		{
      foreach (DataRow dr in sensorTable.Rows)
      {
        // The columns are read as strings, so s_id is parsed here, and a non-numeric value throws.
        CreateProblemChart(Int32.Parse((string)dr["s_id"]), (string)dr["device_name"], (string)dr["sensor_name"], _reportType, _beginDate, _endDate, _pcChecked);
      }
		}
	}

  private DataTable GetSensorTable()
  {
    SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
    // The GUID parameter is a lookup key, and an empty result makes the method return null.
    string findStr = Sosp.WebTempSelectValueById(conn, WebParam.GetGuidParamValue("sensorlist"));
    
    if (findStr != "")
    {
      DataSet ds = new DataSet();
      // Only the first table of the parsed XML is used.
      ds.ReadXml(new StringReader(findStr));
      if (ds.Tables.Count > 0)
      {
        return ds.Tables[0];
      }
    }
    return null;
  }

  private void CreateProblemChart(int sensorId, string deviceName, string sensorName, int reportType, 
                                  DateTime beginDate, DateTime endDate, bool pcChecked)
  {
    Control ctrl = LoadControl("ProblemChartControl.ascx");
    // The cast throws InvalidCastException unless the loaded .ascx is of this control type.
    Report_Common_ProblemChartControl problemCtrl = (Report_Common_ProblemChartControl)ctrl;
    problemCtrl.SensorId = sensorId;
    problemCtrl.SensorName = sensorName;
    problemCtrl.DeviceName = deviceName;
    problemCtrl.ReportType = reportType;
    problemCtrl.BeginDate = beginDate;
    problemCtrl.EndDate = endDate;
    problemCtrl.PcChecked = pcChecked;

    this.PlaceHolder1.Controls.Add(problemCtrl);
  }
}
