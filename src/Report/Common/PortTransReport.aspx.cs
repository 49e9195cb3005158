/*
 * Builds a port traffic report page from request parameters and adds one chart user control per
 * sensor into a placeholder. The sensor rows come from XML stored under the GUID in the sensorlist
 * parameter. The report type sets the date range and the label text. If no sensor table is found,
 * the browser is sent back. Charts are only created on the first request.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Data;
using System.IO;
using TORVINIA.WELTENO.DataStore;

public partial class Report_Common_PortTransReport : System.Web.UI.Page
{
	#region protected field;
	protected int _reportType = 1;
	protected DateTime _endDate;
	protected string _sensorMask = "*";
	protected DateTime _beginDate = System.DateTime.Today;
	#endregion

	#region page event handler;
	protected void Page_PreInit(object sender, EventArgs e)
	{
		// Page.Theme can only be set in PreInit, so the cookie is read here rather than in
		// Page_Load.
		System.Web.HttpCookie themeCookie = Request.Cookies["Theme"];
		if (themeCookie != null)
			this.Page.Theme = themeCookie.Value;
	}

	protected void Page_Load(object sender, EventArgs e)
	{
		string sensorList = WebParam.GetStrParamValue("sensorlist");
		_reportType = WebParam.GetIntParamValue("reporttype");
		_beginDate = DateTime.Parse(WebParam.GetStrParamValue("begin"));
        _sensorMask = WebParam.GetStrParamValue("sensormask");

        if (_sensorMask == "ManagedSwitch")
        {
            Localize1.Text = (string)this.GetLocalResourceObject("ManagedSwitchTitle");
        }
        
        DataTable dtSensor = GetSensorTable();
        // A null table means no stored XML or no tables in it, so the page returns the browser to
        // its previous page without building charts.
        if (dtSensor == null)
        {
            string strScript = "<script language='JavaScript'>history.back();</script>";
            if (!IsClientScriptBlockRegistered("clientScript"))
            {
                RegisterClientScriptBlock("clientScript", strScript);
            }
            return;
        }

		// The end date is exclusive, so the label shows the day before it; for example, type 2
		// ends seven days after the begin date but the label stops at day six. Any other type
		// leaves _endDate at its default and the label untouched.
		switch (_reportType)
		{
			case 1:
				_endDate = _beginDate.AddDays(1);
				LabelTerm.Text = _beginDate.ToShortDateString();
				break;
			case 2:
				_endDate = _beginDate.AddDays(7);
				LabelTerm.Text = _beginDate.ToShortDateString() + " ~ " + _beginDate.AddDays(6).ToShortDateString();
				break;
			case 3:
				_endDate = _beginDate.AddMonths(1);
				DateTime endDateInLabel = _beginDate.AddMonths(1).AddDays(-1);
				LabelTerm.Text = _beginDate.ToShortDateString() + " ~ " + endDateInLabel.ToShortDateString();
				break;
		}

		if (!IsPostBack)
		{
			CreateChart(dtSensor);
		}
	}
	#endregion

	#region private method;
	private DataTable GetSensorTable()
	{
		SqlConnection myConnection = new SqlConnection(GlobalConfig.ConnString);
		// An empty result yields null.
		string xml = Sosp.WebTempSelectValueById(myConnection, WebParam.GetGuidParamValue("sensorlist"));
		if (xml != "")
		{
			DataSet ds = new DataSet();
			ds.ReadXml(new StringReader(xml));
			if (ds.Tables.Count > 0)
			{
				return ds.Tables[0];
			}
		}
		return null;
	}

	private void CreateChart(DataTable dtSensor)
	{
		foreach (DataRow rowSensor in dtSensor.Rows)
		{
			CreatePortTransChart(rowSensor, _reportType, _beginDate, _endDate);
		}
	}

	private void CreatePortTransChart(DataRow rowSensor, int repotType, DateTime beginDate, DateTime endDate)
	{
		Control ctl = LoadControl("PortTransChartControl.ascx");
		Report_Common_PortTransChartControl portTransChartControl = (Report_Common_PortTransChartControl)ctl;
		// Values read from the XML are strings, so the id is parsed to an int.
		portTransChartControl.SensorId = int.Parse((string)rowSensor["s_id"]);
		portTransChartControl.SensorName = (string)rowSensor["sensor_name"];
		portTransChartControl.DeviceName = (string)rowSensor["device_name"];
		portTransChartControl.ReportType = repotType;
		portTransChartControl.BeginDate = beginDate;
		portTransChartControl.EndDate = endDate;
		PlaceHolder1.Controls.Add(portTransChartControl);
	}
	#endregion
}
