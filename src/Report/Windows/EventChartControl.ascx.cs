/*
 * Shows the Windows event log entries for one sensor over a date range, as a chart of counts per
 * event type and, optionally, a list of the events. The host sets the write-only properties before
 * Page_Load runs. On the first load, LoadEventData fetches the rows, filters them by log file and
 * event type, and hands the same view to both the chart and the repeater. Protected helpers turn
 * type numbers into names and images from a cached XML table, and tidy category and user strings.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.WebControls;

public class Report_Windows_EventChartControl : System.Web.UI.UserControl {

    protected global::System.Web.UI.WebControls.Label LabelTitle;
    protected global::System.Web.UI.WebControls.Localize Localize2;
    protected global::Telerik.WebControls.RadChart EventChart;
    protected global::System.Web.UI.WebControls.Localize Localize1;
    protected global::System.Web.UI.WebControls.Repeater EventRepeater;
    protected global::System.Web.UI.WebControls.Panel Panel1;

    protected int _reportType;
    protected int _sensorId;
    protected string _sensorName;
    protected string _deviceName;
    protected DateTime _beginDate;
    protected DateTime _endDate;
    /// <summary>
    /// "All" means no log-file filter; any other value must match evt_logfile exactly.
    /// </summary>
    protected string _evtLogFile = "All";
    /// <summary>
    /// Zero or less means no event-type filter.
    /// </summary>
    protected int _evtType;
    /// <summary>
    /// When false, the list panel is hidden and the repeater is never bound.
    /// </summary>
    protected bool _pcChecked = true;

    public int SensorId {
        set {
            _sensorId = value;
        }
    }

    public string SensorName {
        set {
            _sensorName = value;
        }
    }

    public string DeviceName {
        set {
            _deviceName = value;
        }
    }

    public int ReportType {
        set {
            _reportType = value;
        }
    }

    public DateTime BeginDate {
        set {
            _beginDate = value;
        }
    }

    public DateTime EndDate {
        set {
            _endDate = value;
        }
    }

    public string EvtLogFile {
        set {
            _evtLogFile = value;
        }
    }

    public int EvtType {
        set {
            _evtType = value;
        }
    }

    public bool PcChecked {
        set {
            _pcChecked = value;
        }
    }

    protected void Page_PreInit(object sender, EventArgs e) {
        this.Page.Theme = Request.Cookies["Theme"].Value;
    }

    protected void Page_Load(object sender, EventArgs e) {
        // The title is set on every request, but the data is loaded only on the first request, not
        // on postbacks.
        LabelTitle.Text = string.Format("{0} / {1}", _deviceName, _sensorName);
        if (!IsPostBack) {
            LoadEventData();
        }
    }

    private void LoadEventData() {
        SqlConnection connection = new SqlConnection(GlobalConfig.ConnString);
        DataSet dataSet = TORVINIA.WELTENO.DataStore.Sosp.WmiEventValueSelectSensorRange(connection, _sensorId, _beginDate, _endDate);
        DataTable table = dataSet.Tables["WmiEventValue"];
        // Empty strings stand for "no condition"; an empty DataView filter keeps every row.
        string typeFilter = "";
        string logFileFilter = "";
        if (_evtType > 0) {
            typeFilter = string.Format("event_type={0}", _evtType);
        }
        if (_evtLogFile != "All") {
            // Quotes are doubled so that a name containing one stays a single string literal in
            // the filter expression.
            logFileFilter = string.Format("evt_logfile='{0}'", (_evtLogFile ?? "").Replace("'", "''"));
        }
        // For example, type 2 with log file System gives "evt_logfile='System' and event_type=2".
        // Either condition alone is used as is, and neither gives "".
        string filter = logFileFilter;
        if (filter.Length > 0 && typeFilter.Length > 0) {
            filter += " and ";
            filter += typeFilter;
        }
        else if (filter.Length == 0) {
            filter = typeFilter;
        }
        DataView view = new DataView(table, filter, "", DataViewRowState.CurrentRows);
        // The chart counts come from the same filtered view, so they match the listed rows.
        SetEventChart(view);
        if (_pcChecked) {
            EventRepeater.DataSource = view;
            EventRepeater.DataBind();
            return;
        }
        Panel1.Visible = false;
    }

    private void SetEventChart(DataView dv) {
        // These labels must line up with the series loop below, which adds types 5 down to 1. That
        // puts type 5 in x-axis item 0 and type 1 in item 4, so the chart needs at least five
        // x-axis items.
        EventChart.XAxis.Items[0].Label = (string)this.GetLocalResourceObject("TypeAuditFailure");
        EventChart.XAxis.Items[1].Label = (string)this.GetLocalResourceObject("TypeAuditSuccess");
        EventChart.XAxis.Items[2].Label = (string)this.GetLocalResourceObject("TypeInformation");
        EventChart.XAxis.Items[3].Label = (string)this.GetLocalResourceObject("TypeWarning");
        EventChart.XAxis.Items[4].Label = (string)this.GetLocalResourceObject("TypeError");

        // The array has six slots so an event type can be its own index; slot 0 stays unused, and
        // types outside 1–5 are not counted.
        int[] counts = new int[6];
        foreach (DataRowView row in dv) {
            int eventType = (int)row["event_type"];
            if (eventType >= 1 && eventType <= 5) {
                counts[eventType]++;
            }
        }

        ChartSeries series = EventChart.GetChartSeries(0);
        for (int i = 5; i >= 1; i--) {
            ChartSeriesItem item = new ChartSeriesItem();
            item.XValue = 0d;
            item.YValue = counts[i];
            series.Items.Add(item);
        }
    }

    /// <summary>
    /// Reads the XML file named by a resource once, then keeps it in the application cache under
    /// that file name for later requests. Its first table needs Value, Name and Image columns.
    /// </summary>
    protected DataView EventTypeData {
        get {
            string fileName = (string)this.GetLocalResourceObject("EventTypeFile");
            HttpContext context = HttpContext.Current;
            DataView view = (DataView)context.Cache[fileName];
            if (view == null) {
                string path = context.Request.MapPath(fileName);
                DataSet dataSet = new DataSet();
                dataSet.ReadXml(path);
                view = new DataView(dataSet.Tables[0]);
                context.Cache[fileName] = view;
            }
            return view;
        }
    }

    protected string GetEventType(int evtType) {
        // Returns the Name of the first row whose Value matches, or "" when no row matches.
        DataRow[] rows = EventTypeData.Table.Select(string.Format("Value={0}", evtType));
        if (rows.GetLength(0) > 0) {
            return (string)rows[0]["Name"];
        }
        return "";
    }

    protected string GetEventImage(int evtType) {
        DataRow[] rows = EventTypeData.Table.Select(string.Format("Value={0}", evtType));
        if (rows.GetLength(0) > 0) {
            return (string)rows[0]["Image"];
        }
        return "";
    }

    /// <summary>
    /// An empty category is replaced by localized text.
    /// </summary>
    protected string GetCategory(string category) {
        if (category.Length < 1) {
            return (string)this.GetLocalResourceObject("EmtpyCategory");
        }
        return category;
    }

    /// <summary>
    /// An empty user becomes "N/A" and the local system account is shortened to "SYSTEM"; any other
    /// name is returned unchanged.
    /// </summary>
    protected string GetUser(string user) {
        if (user.Length < 1) {
            return "N/A";
        }
        string result = user;
        if (result == "NT AUTHORITY\\SYSTEM") {
            result = "SYSTEM";
        }
        return result;
    }
}
