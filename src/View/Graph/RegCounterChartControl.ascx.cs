/*
 * Shows the counters attached to one graph in a grid and plots their collected values as spline
 * series on a chart, drawing on four item kinds: highperf, property, snmpget and internet.
 * DrawChart rebinds the grid, which raises NeedDataSource. That handler builds the counter table,
 * fills the chart, writes min/max/average into the table rows and saves the graph id, dates and
 * read-only flag to view state. Page_Load restores those fields on every postback. Scale clicks
 * and grid deletes call the Sosp method matching the counter's type string, then redraw.
 */
using System;
using System.Data;
using System.Data.SqlTypes;
using System.Data.SqlClient;
using System.Drawing;
using System.Web.Profile;
using System.Web.UI.WebControls;

using Telerik.WebControls; 

using TORVINIA.WELTENO.DataStore;

/// <summary>
/// The type strings "highperf", "property", "snmpget" and "internet" are assigned in
/// CreateCounterTable and matched in every switch below, so all of them must change together.
/// </summary>
public class View_Graph_RegCounterChartControl : System.Web.UI.UserControl
{
	#region Page Member
	protected RadChart Chart;
	protected RadGrid ChartGrid;
	protected RadMenuItem RadMenuItem1;
	protected RadMenuItem RadMenuItem2;
	protected RadMenuItem RadMenuItem3;
	protected RadMenuItem RadMenuItem4;
	protected RadMenuItem RadMenuItem5;
	protected RadMenuItem RadMenuItem6;
	protected RadMenuItem RadMenuItem7;
	protected RadMenuItem RadMenuItem8;
	protected RadMenuItem RadMenuItem9;
	protected RadMenuItem RadMenuItem10;
	protected RadMenuItem RadMenuItem11;
	protected RadMenuItem RadMenuItem12;
	protected RadMenuItem RadMenuItem13;
	protected RadMenuItem RadMenuItem14;
	protected RadMenuItem RadMenuItem15;
	protected RadMenu ScaleMenu;
	protected TextBox ScaleParamTextBox;
	
	protected DefaultProfile Profile 
	{
		get
		{
			return (DefaultProfile)this.Context.Profile;
		}
	}
	protected ASP.global_asax ApplicationInstance 
	{
		get
		{
			return (ASP.global_asax)this.Context.ApplicationInstance;
		}
	}
		
	/// <summary>
	/// Graph whose counters every CreateCounterTable query selects. On postbacks it comes back from
	/// view state, not from the host page.
	/// </summary>
	private int _graphId;
	public int GraphID
	{
		get
		{
			return _graphId;
		}
		set
		{
			_graphId = value;
		}
	}
	
	/// <summary>
	/// Start of the plotted range. NeedDataSource may move EndDate so the span is at most 60 days
	/// from this value.
	/// </summary>
	private DateTime _beginDate;
	public DateTime BeginDate
	{
		get
		{
			return _beginDate;
		}
		set
		{
			_beginDate = value;
		}
	}
	
	private DateTime _endDate;
	public DateTime EndDate
	{
		get
		{
			return _endDate;
		}
		set
		{
			_endDate = value;
		}
	}
	
	/// <summary>
	/// When true, the delete column is hidden and device and sensor names render as plain text
	/// instead of highlight links.
	/// </summary>
	private bool _readOnly;
	public bool ReadOnly
	{
		get
		{
			return _readOnly;
		}
		set
		{
			_readOnly = value;
		}
	}
	
	/// <summary>
	/// Rebind raises ChartGrid_NeedDataSource, which rebuilds both the chart and the grid rows from
	/// the database.
	/// </summary>
	public void DrawChart()
	{
		this.ChartGrid.Rebind();
	}
	
	/// <summary>
	/// Each read queries the database again through CreateCounterTable(false). Names therefore
	/// carry no instance suffix, and min/max/average are not copied.
	/// </summary>
	public DataTable SelectedCounterTable
	{
		get
		{
			DataTable statTable = new DataTable("Counter");
			statTable.Columns.Add("counter_type", typeof(System.String));
			statTable.Columns.Add("counter_id", typeof(System.Int32));
			statTable.Columns.Add("counter_name", typeof(System.String));
			statTable.Columns.Add("counter_color", typeof(System.Int32));
			statTable.Columns.Add("counter_unit", typeof(System.String));
			statTable.Columns.Add("counter_var", typeof(System.String));
			statTable.Columns.Add("sensor_id", typeof(System.Int32));		
			
			DataTable dtCounter = this.CreateCounterTable(false);
			foreach (DataRow srcRow in dtCounter.Rows)
			{
				DataRow row = statTable.NewRow();
				row["counter_type"] = srcRow["type"];
				row["counter_id"] = srcRow["id"];
				row["counter_name"] = srcRow["name"];
				row["counter_color"] = srcRow["color"];
				row["counter_unit"] = srcRow["unit"];
				row["counter_var"] = srcRow["var"];
				row["sensor_id"] = srcRow["s_id"];
				statTable.Rows.Add(row);
			}
		
			return statTable;
		}
	}
	#endregion
		
	#region Page Event
	protected void Page_PreInit(object sender, System.EventArgs e)
	{
		// Reads the theme name from the "Theme" cookie before controls are created.
		this.Page.Theme = this.Request.Cookies["Theme"].Value;
	}

	protected void Page_Load(object sender, System.EventArgs e)
	{
		// On the first request the values set by the host page are kept. Only postbacks reload
		// what the last data bind stored.
		if (!this.IsPostBack)
			return;
		 
		this._graphId = (int)this.ViewState["_graphId"];
		this._beginDate = (DateTime)this.ViewState["_beginDate"];
		this._endDate = (DateTime)this.ViewState["_endDate"];
		this._readOnly = (bool)this.ViewState["_readOnly"];
	}
	
	protected void ScaleMenu_ItemClick(object sender, RadMenuEventArgs e)
	{
		// The clicked menu item's text is the scale factor itself, for example "0.5" gives 0.5.
		double scale = Double.Parse(e.Item.Text);
		
		// The text box holds "type|cgid": for example "snmpget|17" yields type "snmpget" and cgid
		// 17.
		string[] commandArg = this.ScaleParamTextBox.Text.Split('|');
		string type = commandArg[0];
		int cgid = Int32.Parse(commandArg[1]);
		
		// A type/cgid pair not among this graph's counters leaves the method without updating or
		// redrawing.
		if (!this.IsCounterInGraph(type, cgid))
			return;
		
		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		try
		{
			conn.Open();			
			switch (type)
			{
				case "highperf":
					Sosp.CounterGraphPerfUpdateScale(conn, cgid, scale, SqlInt32.Null);
				break;
				
				case "property":
					Sosp.CounterGraphPropUpdateScale(conn, cgid, scale, SqlInt32.Null);
				break;
				
				case "snmpget":
					Sosp.CounterGraphSnmpUpdateScale(conn, cgid, scale, SqlInt32.Null);
				break;
				
				case "internet":
					Sosp.CounterGraphInetpUpdateScale(conn, cgid, scale, SqlInt32.Null);
				break;
			}	
		}
		finally
		{
			conn.Close();
		}
		
		// Redraws so the grid and chart reflect the new scale.
		this.DrawChart();
	}

	protected void ChartGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
	{
		// Passing true puts instance names in the displayed counter names.
		DataTable dtCounter = this.CreateCounterTable(true);
		
		ChartUtil.CounterChartInfo chartInfo;
		
		//Determine base on begin date
		bool isValidRange = ChartUtil.GetCounterChartInfo(_beginDate, _endDate, out chartInfo);
		
		// For a range GetCounterChartInfo rejects, the grid binds the counters with zero
		// statistics. No chart is generated and view state is not written.
		if (!isValidRange)
		{
			this.ChartGrid.DataSource = dtCounter;
			return;
		}
		
		// Spans longer than 60 whole days are cut: a 90-day request ends 60 days after BeginDate.
		// The cut end date is also what gets saved to view state. chartInfo was computed from the
		// uncut range.
		if (_endDate.Subtract(_beginDate).Days > 60)
		{
			_endDate = _beginDate.AddDays(60);
		}
		
		// GenerateCommonChart also writes min/max/average into dtCounter's rows, which is why the
		// grid binds that table afterwards.
		if (dtCounter.Rows.Count > 0)
			GenerateCommonChart(dtCounter, _beginDate, _endDate, chartInfo.vFormat, chartInfo.xRangeStep);
		else
			GenerateEmptyChart(_beginDate, _endDate, chartInfo.vFormat, chartInfo.xRangeStep);
			
		//hide delete column in readonly mode
		if (_readOnly)
		{
			GridColumn dlColumn = this.ChartGrid.MasterTableView.Columns.FindByUniqueName("DeleteColumn");
			dlColumn.Visible = false;
		}
			
		this.ChartGrid.DataSource = dtCounter;
		
		//saves states
		this.ViewState["_graphId"] = this._graphId;
		this.ViewState["_beginDate"] = this._beginDate;
		this.ViewState["_endDate"] = this._endDate;
		this.ViewState["_readOnly"] = this._readOnly;
	}
	
	protected void ChartGrid_ItemDataBound(object sender, GridItemEventArgs e)
	{
		if (e.Item is GridDataItem)
		{
			GridDataItem item = (GridDataItem)e.Item;
			// The device_name cell's second control is expected to be a Literal whose text is
			// "id|name". The id feeds the TreeNodeHighlight link, and the name alone is shown when
			// read-only.
			Literal ltlComputerName = ((GridEditableItem)item)["device_name"].Controls[1] as Literal;
			if (ltlComputerName != null)
			{
				string[] strDeviceName = ltlComputerName.Text.Split('|');
				if (this._readOnly)
				{
					ltlComputerName.Text = strDeviceName[1];
				}
				else
				{
					ltlComputerName.Text = string.Format("<a href='javascript:TreeNodeHighlight(\"device\",{0})'>{1}</a>", 
						strDeviceName[0], strDeviceName[1]);
				}
			}
			
			// Same "id|name" handling as the device cell, using a "sensor" node kind in the link.
			Literal ltlSensorName = ((GridEditableItem)item)["sensor_name"].Controls[1] as Literal;
			if (ltlSensorName != null)
			{
				string[] strSensorName = ltlSensorName.Text.Split('|');
				if (_readOnly)
				{
					ltlSensorName.Text = strSensorName[1];
				}
				else
				{
					ltlSensorName.Text = string.Format("<a href='javascript:TreeNodeHighlight(\"sensor\",{0})'>{1}</a>", 
						strSensorName[0], strSensorName[1]);
				}
			}
		}	
	}
	
	protected void ChartGrid_DeleteCommand(object source, GridCommandEventArgs e)
	{
		// cgid and type are read from the grid's data keys for the clicked row. Both are needed
		// because cgid values come from a different column per type.
		int cgid = (int)ChartGrid.MasterTableView.DataKeyValues[e.Item.ItemIndex]["cgid"];
		string itemType = (string)ChartGrid.MasterTableView.DataKeyValues[e.Item.ItemIndex]["type"];
		
		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		try
		{
			conn.Open();
			
			switch (itemType)
			{
				case "highperf":
					Sosp.CounterGraphPerfDeleteById(conn, cgid);
				break;
				
				case "property":
					Sosp.CounterGraphPropDeleteById(conn, cgid);
				break;
				
				case "snmpget":
					Sosp.CounterGraphSnmpDeleteById(conn, cgid);
				break;
				
				case "internet":
					Sosp.CounterGraphInetpDeleteById(conn, cgid);
				break;
			}	
		}
		finally
		{
			conn.Close();
		}
		
		this.DrawChart();
	}

	#endregion
	
	#region Helper
	
	/// <summary>
	/// Queries a fresh counter table and scans it linearly. A match needs both type and cgid to be
	/// equal.
	/// </summary>
	private bool IsCounterInGraph(string type, int cgid)
	{
		DataTable dtCounter = this.CreateCounterTable(false);
		foreach (DataRow row in dtCounter.Rows)
		{
			if ((string)row["type"] == type && (int)row["cgid"] == cgid)
				return true;
		}
		return false;
	}
	
	//withInst: append string 'if has instance name' into item name
	private DataTable CreateCounterTable(bool withInst)
	{
		// The min, max and average columns start at 0.0 here and are filled only by
		// GenerateCommonChart.
		DataTable Counter = new DataTable("Counter");
		Counter.Columns.Add("id", typeof(System.Int32));
		Counter.Columns.Add("cgid", typeof(System.Int32));
		Counter.Columns.Add("type", typeof(System.String));
		Counter.Columns.Add("name", typeof(System.String));
		Counter.Columns.Add("color", typeof(System.Int32));
		Counter.Columns.Add("unit", typeof(System.String));
		Counter.Columns.Add("scale", typeof(System.Double));
		Counter.Columns.Add("min", typeof(System.Double));
		Counter.Columns.Add("max", typeof(System.Double));
		Counter.Columns.Add("average", typeof(System.Double));
		Counter.Columns.Add("s_id", typeof(System.Int32));
		Counter.Columns.Add("sensor_name", typeof(System.String));
		Counter.Columns.Add("d_id", typeof(System.Int32));
		Counter.Columns.Add("device_name", typeof(System.String));
		Counter.Columns.Add("var", typeof(System.String));
		
		DataSet ds = null;
		
		// The same connection object goes to all four item selects, and it is not opened in this
		// method.
		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		
		// Highperf rows take id from hp_id and cgid from cgp_id.
		ds = Sosp.CounterGraphPerfItemSelectInGraph(conn, this._graphId);
		foreach (DataRow srcRow in ds.Tables[0].Rows)
		{
			DataRow row = Counter.NewRow();
			row["id"] = srcRow["hp_id"];
			row["cgid"] = srcRow["cgp_id"];
			row["type"] = "highperf";
			
			//instance name
			string inst = (string)srcRow["gp_inst"];
			// With withInst true and a non-empty instance, item "CPU" with instance "_Total"
			// becomes "CPU (_Total)". Otherwise the plain item name is used.
			if (withInst)
			{
				if (inst != "")
				{
					row["name"] = string.Format("{0} ({1})", (string)srcRow["gp_itemname"], inst);
				}
				else
				{
					row["name"] = srcRow["gp_itemname"];
				}
			}
			else
			{
				row["name"] = srcRow["gp_itemname"];
			}
			
			// gp_linecolor is read as a Win32 color value and stored as an ARGB int.
			// GenerateCommonChart turns it back with Color.FromArgb. Because Win32 colors hold red
			// in the low byte, 255 becomes pure red.
			row["color"] = ColorTranslator.FromWin32((int)srcRow["gp_linecolor"]).ToArgb();
			row["unit"] = srcRow["gp_unit"];
			row["scale"] = srcRow["gp_scale"];
			row["min"] = 0.0;
			row["max"] = 0.0;
			row["average"] = 0.0;
			row["s_id"] = srcRow["s_id"];
			row["sensor_name"] = srcRow["sensor_name"];
			row["d_id"] = srcRow["d_id"];
			row["device_name"] = srcRow["device_name"];
			row["var"] = srcRow["gp_var"];
			Counter.Rows.Add(row);
		}
		
		// Property rows take id from prop_id. Their cgid also comes from a column named cgp_id.
		ds = Sosp.CounterGraphPropItemSelectInGraph(conn, this._graphId);
		foreach (DataRow srcRow in ds.Tables[0].Rows)
		{
			DataRow row = Counter.NewRow();
			row["id"] = srcRow["prop_id"];
			row["cgid"] = srcRow["cgp_id"];
			row["type"] = "property";
			
			//instance name
			string inst = (string)srcRow["gp_inst"];
			if (withInst)
			{
				if (inst != "")
				{
					row["name"] = string.Format("{0} ({1})", (string)srcRow["gp_itemname"], inst);
				}
				else
				{
					row["name"] = srcRow["gp_itemname"];
				}
			}
			else
			{
				row["name"] = srcRow["gp_itemname"];
			}
			
			row["color"] = ColorTranslator.FromWin32((int)srcRow["gp_linecolor"]).ToArgb();
			row["unit"] = srcRow["gp_unit"];
			row["scale"] = srcRow["gp_scale"];
			row["min"] = 0.0;
			row["max"] = 0.0;
			row["average"] = 0.0;
			row["s_id"] = srcRow["s_id"];
			row["sensor_name"] = srcRow["sensor_name"];
			row["d_id"] = srcRow["d_id"];
			row["device_name"] = srcRow["device_name"];
			row["var"] = srcRow["gp_var"];
			Counter.Rows.Add(row);
		}
		
		// SNMP rows take id from sg_id and cgid from cgs_id.
		ds = Sosp.CounterGraphSnmpItemSelectInGraph(conn, this._graphId);
		foreach (DataRow srcRow in ds.Tables[0].Rows)
		{
			DataRow row = Counter.NewRow();
			row["id"] = srcRow["sg_id"];
			row["cgid"] = srcRow["cgs_id"];
			row["type"] = "snmpget";
			
			//instance name
			string inst = (string)srcRow["gp_inst"];
			if (withInst)
			{
				if (inst != "")
				{
					row["name"] = string.Format("{0} ({1})", (string)srcRow["gp_itemname"], inst);
				}
				else
				{
					row["name"] = srcRow["gp_itemname"];
				}
			}
			else
			{
				row["name"] = srcRow["gp_itemname"];
			}
			
			row["color"] = ColorTranslator.FromWin32((int)srcRow["gp_linecolor"]).ToArgb();
			row["unit"] = srcRow["gp_unit"];
			row["scale"] = srcRow["gp_scale"];
			row["min"] = 0.0;
			row["max"] = 0.0;
			row["average"] = 0.0;
			row["s_id"] = srcRow["s_id"];
			row["sensor_name"] = srcRow["sensor_name"];
			row["d_id"] = srcRow["d_id"];
			row["device_name"] = srcRow["device_name"];
			row["var"] = srcRow["gp_var"];
			Counter.Rows.Add(row);
		}
		
		// Internet rows take id from ip_id and cgid from cgi_id.
		ds = Sosp.CounterGraphInetpItemSelectInGraph(conn, this._graphId);
		foreach (DataRow srcRow in ds.Tables[0].Rows)
		{
			DataRow row = Counter.NewRow();
			row["id"] = srcRow["ip_id"];
			row["cgid"] = srcRow["cgi_id"];
			row["type"] = "internet";
			
			//instance name
			string inst = (string)srcRow["gp_inst"];
			if (withInst)
			{
				if (inst != "")
				{
					row["name"] = string.Format("{0} ({1})", (string)srcRow["gp_itemname"], inst);
				}
				else
				{
					row["name"] = srcRow["gp_itemname"];
				}
			}
			else
			{
				row["name"] = srcRow["gp_itemname"];
			}

			row["color"] = ColorTranslator.FromWin32((int)srcRow["gp_linecolor"]).ToArgb();
			row["unit"] = srcRow["gp_unit"];
			row["scale"] = srcRow["gp_scale"];
			row["min"] = 0.0;
			row["max"] = 0.0;
			row["average"] = 0.0;
			row["s_id"] = srcRow["s_id"];
			row["sensor_name"] = srcRow["sensor_name"];
			row["d_id"] = srcRow["d_id"];
			row["device_name"] = srcRow["device_name"];
			row["var"] = srcRow["gp_var"];
			Counter.Rows.Add(row);
		}
	
		return Counter;
	}
	
	/// <summary>
	/// Splits the date range into 250 equal buckets. Each counter's collected values are reduced to
	/// the largest value per bucket, and one spline series is added per counter. The parameters
	/// shadow the fields of the same names.
	/// </summary>
	private void GenerateCommonChart(DataTable dtCounter, DateTime _beginDate, 
		DateTime _endDate, ChartValueFormat vFmt, double rangeStep)
	{
		double beginOADate = _beginDate.ToOADate();
		double endOADate = _endDate.ToOADate();
		
		// Bucket width in days: a 10-day range gives 0.04 days, which is 57.6 minutes per bucket.
		double oneRangeWidth = (endOADate - beginOADate)/250;
		int[] isDataRange = new int[250];
		this.Chart.Series.Clear();
		this.Chart.XAxis.ValueFormat = vFmt;
		this.Chart.XAxis.AddRange(_beginDate.ToOADate(), _endDate.ToOADate(), rangeStep);
		this.Chart.YAxis.Label.TextFont = new Font("sans-serif", 8);
		this.Chart.YAxis.Label.TextDirection = ChartTextDirection.Rotate270;
		this.Chart.Margins.Left = new Unit(60, UnitType.Pixel);
		
		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		
		foreach (DataRow targetCs in dtCounter.Rows)
		{
			DataSet ds = null;
			// Rows whose type matches no case are skipped, and they get no series.
			switch ((string)targetCs["type"])
			{
				case "highperf":
					ds = Sosp.WmiHighPerfValueSelectRange(conn, (int)targetCs["id"], _beginDate, _endDate);
				break;
				
				case "property":
					ds = Sosp.WmiPropertyValueSelectRange(conn, (int)targetCs["id"], _beginDate, _endDate);
				break;
				
				case "snmpget":
					ds = Sosp.SnmpGetValueSelectRange(conn, (int)targetCs["id"], _beginDate, _endDate);
				break;
				
				case "internet":
					ds = Sosp.InternetProtocolValueSelectRange(conn, (int)targetCs["id"], _beginDate, _endDate);
				break;

				default:
				continue;
			}
			
			Color c = Color.FromArgb((int)targetCs["color"]);
			ChartSeries chartSeries = new ChartSeries();
			chartSeries.Name = (string)targetCs["name"];
			chartSeries.MainColor = c;
			chartSeries.Type = ChartSeriesType.Spline;
			chartSeries.ShowLabels = false;
			chartSeries.PointMark = ChartPointMark.None;
			
			if (ds.Tables[0].Rows.Count > 0)
			{
				double scale = (double)targetCs["scale"];
				// min starts at Double.MaxValue and max at 0, so if all values are negative the
				// recorded max stays 0.
				double min = Double.MaxValue;
				double max = 0;
				double sum = 0;
				
				//init chart data
				ChartSeriesItem[] values = new ChartSeriesItem[250];
				// Every bucket starts at y = 0 with no data flag. Its x position is the bucket's
				// left edge in OLE automation days.
				for (int i = 0; i < 250; i ++)
				{
					values[i] = new ChartSeriesItem();
					values[i].XValue = beginOADate + (oneRangeWidth * i);
					values[i].YValue = 0.0;
					isDataRange[i] = 0;
				}
				
				int lastRangeNo = 0;
				foreach (DataRow rowCs in ds.Tables[0].Rows)
				{
					//collect value modified by scale
					double collectValue = (double)rowCs["collect_value"];
					
					double collectOADate = ((DateTime)rowCs["collect_time"]).ToOADate();
					
					// Truncates the offset into a bucket index. With width 0.04, a sample 1.0 day
					// after the begin date lands in bucket 25.
					int rangeNo = (int)((collectOADate - beginOADate) / oneRangeWidth);
					
					// Buckets start at 0.0, so a bucket holding only negative values still plots
					// 0.
					if (values[rangeNo].YValue < collectValue) //compare value in in the same range, record max
						values[rangeNo].YValue = collectValue;
						
					isDataRange[rangeNo] = 1;
					// The series stops at the bucket of the last row returned. With rows in time
					// order, nothing after the newest sample is plotted.
					lastRangeNo = rangeNo;
					
					if (collectValue > max) //record max
						max = collectValue;
						
					if (collectValue < min) //record min
						min = collectValue;
					
					sum += collectValue;
				}
				
				// Buckets without data are still added at 0.0, so gaps in collection show as drops
				// to zero.
				for (int i = 0; i <= lastRangeNo; i ++)
				{
					if (isDataRange[i] > 0)
					{
						//restore collect_value from scale
						double yValue = values[i].YValue * scale;
						
						//limit value to 400000000, cause ajax chart control don't support decimal format
						if (yValue > 400000000) yValue = 400000000;
						
						values[i].YValue = yValue;
					}
					chartSeries.Items.Add(values[i]);
				}
				
				//set statistic info to counter row
				targetCs["min"] = min;
				targetCs["max"] = max;
				// The average is over raw rows, not buckets: values 2, 4 and 9 give sum 15 over 3
				// rows, an average of 5.
				targetCs["average"] = sum/ds.Tables[0].Rows.Count;
			}
			else //empty chart
			{
				// With no data in range the series gets a single zero point at the begin date, so
				// it still has one item.
				ChartSeriesItem csi = new ChartSeriesItem();
				csi.XValue = _beginDate.ToOADate();
				csi.YValue = 0.0;
				chartSeries.Items.Add(csi);
			}
			
			this.Chart.AddChartSeries(chartSeries);
		}
	}
	
	/// <summary>
	/// Draws one red zero-valued series named "empty" so the axes still show the range when the
	/// graph has no counters.
	/// </summary>
	private void GenerateEmptyChart(DateTime _beginDate, DateTime _endDate, ChartValueFormat vFmt, double rangeStep)
	{
		double beginOADate = _beginDate.ToOADate();
		double endOADate = _endDate.ToOADate();		
		
		Chart.Series.Clear();
		this.Chart.XAxis.ValueFormat = vFmt;
		Chart.XAxis.AddRange(beginOADate, endOADate, rangeStep);
		
		ChartSeries ser = new ChartSeries();
		ser.Name = "empty";
		ser.MainColor = Color.Red;
		ser.Type = ChartSeriesType.Spline;
		ser.ShowLabels = false;
		ser.PointMark = ChartPointMark.None;
		
		// Adds points from begin up to, but excluding, end: begin 0, end 1 and step 0.25 give x =
		// 0, 0.25, 0.5 and 0.75.
		while (beginOADate < endOADate)
		{	
			ChartSeriesItem csi = new ChartSeriesItem();
			csi.XValue = beginOADate;
			csi.YValue = 0.0;
			ser.Items.Add(csi);
			beginOADate += rangeStep;
		}
		
		// If begin is not before end, the loop adds nothing, so a single zero point at begin is
		// added instead.
		if (ser.Items.Count == 0)
		{
			ChartSeriesItem csi = new ChartSeriesItem();
			csi.XValue = beginOADate;
			csi.YValue = 0.0;
			ser.Items.Add(csi);
		}
		
		Chart.AddChartSeries(ser);
	}
	#endregion
}
