/*
 * Charts counters of one sensor, whose id comes from the "id" parameter, over a chosen date range.
 * Page_Load gives that id to the counter picker and role manager on every request. Only on the
 * first request does it fill the device/sensor title, set both date pickers to today and draw an
 * initial chart. The draw button rebuilds the chart from the selected counters and dates. The
 * realtime and add-graph buttons each pass the selected counters on under a new GUID, one through
 * a database row holding them as XML and the other through session state, and put that GUID in a
 * text box.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Globalization;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using TORVINIA.WELTENO.DataStore;

public class View_Graph_SensorGraph : System.Web.UI.Page
{
	protected Admin_WsUser_RoleManager RoleManager1;
	protected System.Web.UI.WebControls.Image Image1;
	protected Localize Localize1;
	protected Label TitleLabel;
	protected System.Web.UI.WebControls.Image Image2;
	protected Localize Localize2;
	protected Localize Localize3;
	protected Telerik.WebControls.RadDatePicker BeginDatePicker;
	protected Telerik.WebControls.RadDatePicker EndDatePicker;
	protected Localize Localize4;
	protected Common_SelectCounterControl SelectCounter;
	protected Button DrawButton;
	protected Button RealtimeButton;
	protected Button AddGraphButton;
	protected Help_HelpButtonControl HelpButtonControl1;
	protected View_Graph_CounterGraphControl CounterChart;
	protected TextBox RtGraphIdTextBox;
	protected TextBox GuidTextBox;
	protected Telerik.WebControls.RadAjaxManager RadAjaxManager1;
	protected HtmlForm form1;

	/// <summary>
	/// 센서 Id 저장 변수
	/// </summary>
	protected int _sensorId;
	
	protected void Page_PreInit(object sender, EventArgs e)
	{
		// Without a "Theme" cookie the page keeps its configured theme.
		HttpCookie themeCookie = Request.Cookies["Theme"];
		if (themeCookie != null)
			this.Page.Theme = themeCookie.Value;
	}
	
	protected void Page_Load(object sender, EventArgs e)
	{
		HttpBrowserCapabilities browserInfo = Request.Browser;
		if(browserInfo.Browser != "IE")
		{
			RealtimeButton.Enabled = false;
		}

		_sensorId = WebParam.GetIntParamValue("id");
		// The counter picker does not keep its sensor across postbacks; the counters it hands on
		// carry it.
		SelectCounter.SensorID = _sensorId;

		RoleManager1.SensorId = _sensorId;

		// This runs only on the first request, so postbacks do not reset the chosen dates to
		// today.
		if (!IsPostBack)
		{
			string deviceName, sensorName;
			GetDeviceSensorName(_sensorId, out deviceName, out sensorName);
			TitleLabel.Text = string.Format("{0} / {1}", HttpUtility.HtmlEncode(deviceName), HttpUtility.HtmlEncode(sensorName));

			// InitFilterUI must run first, because InitChartContrl reads the dates it sets.
			InitFilterUI();

			InitChartContrl();
		}
	}


	private void InitFilterUI()
	{	
		BeginDatePicker.Culture = CultureInfo.CurrentCulture;
		EndDatePicker.Culture = CultureInfo.CurrentCulture;

		BeginDatePicker.SelectedDate = System.DateTime.Today;
		EndDatePicker.SelectedDate = System.DateTime.Today;

		SelectCounter.SensorID = _sensorId;
		SelectCounter.Refresh();
	}

	
	private void InitChartContrl()
	{		
		CounterChart.BeginDate = BeginDatePicker.SelectedDate;
		// One day is added so the whole end day is included: picking the 5th to the 5th gives
		// midnight of the 5th to midnight of the 6th.
		CounterChart.EndDate = EndDatePicker.SelectedDate.AddDays(1);

		CounterChart.DrawChart();
	}


	/// <summary>
	/// Either name stays empty when its lookup returns no row, and the title then shows only the
	/// other name beside the slash.
	/// </summary>
	private void GetDeviceSensorName(int sensorId, out string deviceName, out string sensorName)
	{
		sensorName = "";
		deviceName = "";

		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		DataSet ds;

		ds = Sosp.SensorSelectById(conn, sensorId);
		if(ds.Tables[0].Rows.Count > 0)
		{
			sensorName = (string)(ds.Tables[0].Rows[0]["sensor_name"]);
		}

		ds = Sosp.DeviceSelectBySensor(conn, sensorId);
		if(ds.Tables[0].Rows.Count > 0)
		{
			deviceName = (string)(ds.Tables[0].Rows[0]["device_name"]);
		}
	}


	private void DrawCounterChart()
	{
		// The chart is reset before counters are added, so it gets only the rows selected now.
		CounterChart.ResetCounter();

		DataTable dt = SelectCounter.SelectedCounterTable;
		foreach(DataRow dr in dt.Rows)
		{
			CounterChart.AddCounter((string)(dr["counter_type"]), (int)dr["counter_id"]);
		}

		CounterChart.BeginDate = BeginDatePicker.SelectedDate;
		CounterChart.EndDate = EndDatePicker.SelectedDate.AddDays(1);

		CounterChart.DrawChart();
	}

	protected void DrawButton_Click(object sender, EventArgs e)
	{
		DrawCounterChart();
	}
	protected void RealtimeButton_Click(object sender, EventArgs e)
	{
		Guid graphId = Guid.NewGuid();
		DataTable dt = SelectCounter.SelectedCounterTable;

		DataSet ds = new DataSet("Counters");
		ds.Tables.Add(dt);
		// The XML root element is "Counters", the DataSet's name.
		string strXml = ds.GetXml();

		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		try
		{
			conn.Open();
			Sosp.WebTempInsert(conn, graphId, strXml);
		}
		finally
		{
			// The finally block closes the connection even if the insert throws, in which case the
			// GUID is not written back.
			conn.Close();
		}
	
		RtGraphIdTextBox.Text = graphId.ToString();
	}
	protected void AddGraphButton_Click(object sender, EventArgs e)
	{
		Guid graphId = Guid.NewGuid();
		DataTable dt = SelectCounter.SelectedCounterTable;

		// The session key is the same GUID string written to GuidTextBox, so whatever reads that
		// box can find the table.
		Context.Session[graphId.ToString()] = dt;

		GuidTextBox.Text = graphId.ToString();		
	}
}
