/*
 * Renders live graphs of monitoring counters. On first load, the counter list is read from XML
 * stored under the "id" parameter. The page then registers a client Initialize() script with one
 * AddGraph call per counter, and fills cpUpdateData with samples from the last 150 monitoring
 * intervals. Each RadAjaxTimer1 tick fetches only the samples since the time held in cpLastTime,
 * so that label carries state between postbacks. The counter XML is re-read on every tick.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.IO;
using System.Text;
using System.Drawing;
using Telerik.WebControls;

using TORVINIA;
using TORVINIA.WELTENO;
using TORVINIA.WELTENO.DataStore;

public partial class View_Graph_RealtimeGraph : System.Web.UI.Page
{
    /// <summary>
    /// Number of monitoring intervals the first data window spans; with the default 300-second
    /// interval that is 45000 seconds, or 12.5 hours.
    /// </summary>
    private const int _graphDataSize = 150;

    /// <summary>
    /// ASP.NET only accepts a Theme assignment during PreInit; with no cookie the default theme
    /// stays.
    /// </summary>
    protected void Page_PreInit(Object sender, EventArgs e) {

        System.Web.HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
            this.Page.Theme = themeCookie.Value;

    }

    protected void Page_Load(object sender, EventArgs e) {
        // Later refreshes arrive as timer ticks, so the graph setup and script registration happen
        // only on the first request.
        if (!IsPostBack) {
            TitleLabel.Text = Server.HtmlEncode(WebParam.GetStrParamValue("title"));
			
			InitializeRtGraph();
        }

    }
	
	/// <summary>
	/// Returns the first table of the stored XML, or null when the stored text is empty or holds no
	/// tables; both callers then skip all counter work.
	/// </summary>
	private DataTable GetCounterTable()
	{
        SqlConnection connection = new SqlConnection(GlobalConfig.ConnString);
		string xmlText = Sosp.WebTempSelectValueById(connection,WebParam.GetGuidParamValue("id"));
		if(xmlText != "")
		{
			DataSet ds = new DataSet();
			ds.ReadXml(new StringReader(xmlText));
			if(ds.Tables.Count > 0)
			{
				return ds.Tables[0];
			}
		}
		return null;
	}
	
	/// <summary>
	/// Builds the client initialisation script, loads the initial data window and sets the refresh
	/// period from the monitoring interval.
	/// </summary>
	private void InitializeRtGraph()
	{
        SqlConnection connection = new SqlConnection(GlobalConfig.ConnString);
		DataTable table = GetCounterTable();
		if(table != null)
		{
			StringBuilder sb = new StringBuilder(512);
			sb.Append("function Initialize()\n");
			sb.Append("{\n");
			foreach(DataRow dr in table.Rows)
			{
				string ctrId = (string)dr["counter_id"];
				string ctrType = (string)dr["counter_type"];
				string ctrInstance = GetCounterInstance(ctrType,int.Parse(ctrId));
				int sensorId = int.Parse((string)dr["sensor_id"]);
				string devName = GetDeviceName(sensorId);
				string ctrName = (string)dr["counter_name"];
				string ctrUnit = (string)dr["counter_unit"];
				// counter_color holds an ARGB integer; ToWin32 below turns it into the Win32 form
				// with red in the low byte, which is what AddGraph receives.
				Color color = Color.FromArgb(int.Parse((string)dr["counter_color"]));
				
				// Display name example: counter "CPU", instance "_Total", device "srv" gives
				// "CPU(_Total)-srv".
				if(ctrInstance != "")
				{
					ctrName = string.Format("{0}({1})",ctrName,ctrInstance);
				}
				
				if(devName != "")
				{
					ctrName = string.Format("{0}-{1}",ctrName,devName);
				}
				int c;
				Int32.TryParse(ColorTranslator.ToWin32(color).ToString(), out c);
				DataSet unitds = Sosp.UnitChangeSelectByUnitName(connection,ctrUnit);
                int unitchange = 0;
				double unitvalue = 1;
				int unitcalc = 0;
                // When a conversion row exists for the unit, its replacement unit, factor and calc
                // mode are passed; otherwise AddGraph gets unitchange 0, factor 1 and calc 0.
                if (unitds.Tables[0].Rows.Count > 0)
                {
					unitchange = 1;
                    DataRow drunit = unitds.Tables[0].Rows[0];
                    ctrUnit = (string)drunit [ "unit_name_change" ];
                    unitvalue = (double)drunit ["unit_value"];
                    unitcalc = (int)drunit     [ "unit_calc" ];
                }
				// Invariant culture keeps unitvalue's decimal point a dot, so the JavaScript
				// literal stays valid; names and units are escaped because they sit inside single
				// quotes.
				sb.Append(string.Format(System.Globalization.CultureInfo.InvariantCulture, "AddGraph({0}, '{1}', '{2}', '{3}', {4}, {5}, {6}, {7});\n", ctrId, ctrType, EscapeJs(ctrName), EscapeJs(ctrUnit), c, unitchange,unitvalue, unitcalc));
			}
			sb.Append("setTimeout('AjaxComplete()', 500)");
			sb.Append("}\n");
	        // The fixed key keeps the block from being registered twice on one page.
	        if(!this.ClientScript.IsClientScriptBlockRegistered(this.GetType(), "clientScript"))
	        {
	            this.ClientScript.RegisterClientScriptBlock(this.GetType(), "clientScript", sb.ToString(), true);
	        }
		}
		
		int monInterval = GetMonitoringInterval();
        DateTime b = DateTime.Now;
        DateTime e = DateTime.Now;
        // Begin and end are both "now"; the window starts monInterval*150 seconds back, and e
        // becomes the first cpLastTime.
        string updateData = GetUpdateData(b.AddSeconds(-monInterval*_graphDataSize),e);
		
		cpUpdateData.Text = updateData;
		cpLastTime.Text = string.Format("{0:yyyy/MM/dd} {0:HH:mm:ss}",e);
		
		// Picks the refresh bucket by 3*sqrt(interval): for 300 s, sqrt gives 17.32, times 3 is
		// 51.96, truncated to 51, so 60000 ms and item 5; for 60 s it gives 23, so 30000 ms and
		// item 2.
		int intervalCalc = (int)(Math.Sqrt(monInterval)*3); 
		if(intervalCalc <= 10)
		{
			RadAjaxTimer1.Interval = 10000;
			UpdateComboBox.Items[0].Selected = true;
		}
		else if(intervalCalc > 10 && intervalCalc <= 20)
		{
			RadAjaxTimer1.Interval = 20000;
			UpdateComboBox.Items[1].Selected = true;
		}
		else if(intervalCalc > 20 && intervalCalc <= 30)
		{
			RadAjaxTimer1.Interval = 30000;
			UpdateComboBox.Items[2].Selected = true;
		}
		else if(intervalCalc > 30 && intervalCalc <= 40)
		{
			RadAjaxTimer1.Interval = 40000;
			UpdateComboBox.Items[3].Selected = true;
		}
		else if(intervalCalc > 40 && intervalCalc <= 50)
		{
			RadAjaxTimer1.Interval = 50000;
			UpdateComboBox.Items[4].Selected = true;
		}
		else
		{
			RadAjaxTimer1.Interval = 60000;
			UpdateComboBox.Items[5].Selected = true;
		}

	}

	/// <summary>
	/// Backslashes are doubled first so that the backslashes added by the later replacements are
	/// not doubled again; null passes through and formats as empty text.
	/// </summary>
	private static string EscapeJs(string value)
	{
		if(value == null)
		{
			return value;
		}
		return value.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
	}
	
	// get counter instance
	private string GetCounterInstance(string ctrType, int ctrId)
	{
		string instance = "";
	    DataSet ds = null;
        SqlConnection connection = new SqlConnection(GlobalConfig.ConnString);
        // Only these three types have an instance lookup; any other type, including "internet",
        // gets an empty instance and no suffix.
        switch (ctrType)
        {
            case "highperf":
                ds = Sosp.WmiHighPerfSelectById(connection, ctrId);
                if (ds.Tables[0].Rows.Count > 0)
                {
                    DataRow dr = ds.Tables[0].Rows[0];
                    instance = (string)dr["perf_instance"];
                }
                break;
            case "property":
                ds = Sosp.WmiPropertySelectById(connection, ctrId);
                if (ds.Tables[0].Rows.Count > 0)
                {
                    DataRow dr = ds.Tables[0].Rows[0];
                    instance = (string)dr["wmi_instance"];
                }
                break;
            case "snmpget":
                ds = Sosp.SnmpGetSelectById(connection, ctrId);
                if (ds.Tables[0].Rows.Count > 0)
                {
                    DataRow dr = ds.Tables[0].Rows[0];
                    instance = (string)dr["snmp_instance"];
                }
                break;
        }
		return instance;
	}

    /// <summary>
    /// Fetches the samples between the last stored end time and now, then moves cpLastTime forward
    /// so the next tick continues from there.
    /// </summary>
    protected void RadAjaxTimer1_Tick(object sender, TickEventArgs e)
    {
        
        DateTime b = DateTime.Parse(cpLastTime.Text);
        DateTime e1 = DateTime.Now;
		string updateData = GetUpdateData(b,e1);
		cpLastTime.Text = string.Format("{0:yyyy/MM/dd} {0:HH:mm:ss}",e1);
		cpUpdateData.Text = updateData;
    }
	
	// get update data series
	private string GetUpdateData(DateTime beginTime, DateTime endTime)
	{
	    // Output is "id,value" pairs joined by commas, e.g. counters 3 and 7 give
	    // "3,12.50,3,13.00,7,0.25"; it is empty when there are no counters or samples.
	    StringBuilder sb = new StringBuilder(512);
		DataTable table = GetCounterTable();
		if(table != null)
		{
	        SqlConnection connection = new SqlConnection(GlobalConfig.ConnString);
			foreach(DataRow dr in table.Rows)
			{
				string ctrId = (string)dr["counter_id"];
				string ctrType = (string)dr["counter_type"];
				
				DataSet ds = null;
				// Counters of an unknown type leave ds null and contribute no samples.
				switch(ctrType)
				{
					case "highperf":
						ds = Sosp.WmiHighPerfValueSelectRange(connection, int.Parse(ctrId),beginTime,endTime);
						break;
					case "property":
						ds = Sosp.WmiPropertyValueSelectRange(connection, int.Parse(ctrId),beginTime,endTime);
						break;
					case "snmpget":
						ds = Sosp.SnmpGetValueSelectRange(connection, int.Parse(ctrId),beginTime,endTime);
						break;
					case "internet":
						ds = Sosp.InternetProtocolValueSelectRange(connection, int.Parse(ctrId),beginTime,endTime);
						break;
				}
				
				if(ds != null)
				{
					foreach(DataRow dr2 in ds.Tables[0].Rows)
					{
						double dbl = (double)dr2["collect_value"];
						// Samples of all counters share one flat list, each value tagged with its
						// counter id so the client can route it to the right graph; the decimal
						// point is a dot whatever the culture, as commas separate the list.
						sb.Append(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1:F},",ctrId,dbl));
					}
				}
			}
			// Drops the trailing comma left by the last pair.
			if(sb.Length > 0)
			{
				sb.Remove(sb.Length-1,1);
			}
		}
		return sb.ToString();
	}

    private int GetMonitoringInterval()
    {
        // 300 is used when "sid" is absent or not positive, or when no sensor row exists; callers
        // treat the value as seconds.
        int msi = 300;

		int sid = WebParam.GetIntParamValue("sid", 0);
        if (sid > 0)
        {
            SqlConnection connection = new SqlConnection(GlobalConfig.ConnString);
            DataSet ds = Sosp.SensorSelectById(connection, sid);
            if (ds.Tables[0].Rows.Count > 0)
            {
                msi = (int)ds.Tables[0].Rows[0]["msc_interval"];
            }
        }else{
			msi = 300;
		}
		
        return msi;
    }

    protected void UpdateComboBox_SelectedIndexChanged(object o, RadComboBoxSelectedIndexChangedEventArgs e)
    {
        // SelectedValue is in seconds; the timer is stopped and started again so that the new
        // period takes effect at once.
        RadAjaxTimer1.Interval = int.Parse(UpdateComboBox.SelectedValue)*1000;
        RadAjaxTimer1.Stop();
        RadAjaxTimer1.Start();
    }


    /// <summary>
    /// Returns the first device's name for the sensor, or "" so that the caller adds no device
    /// suffix.
    /// </summary>
    protected string GetDeviceName(int sensorId)
    {
        string deviceName = "";
        SqlConnection connection = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Sosp.DeviceSelectBySensor(connection, sensorId);
        if (ds.Tables[0].Rows.Count > 0)
        {
            deviceName = (string)ds.Tables [0].Rows[0]["device_name"];
        }
		return deviceName;
    }
}
