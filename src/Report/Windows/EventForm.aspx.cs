/*
 * Collects the parameters for an event report and hands them to EventReport.aspx. Page_Load reads
 * the sensor id and mask from the request. On the first load it also sets the start date, sets up
 * the sensor selector and fills two combos from XML tables kept in the application cache. OK
 * stores the chosen sensors as XML under a new GUID through WebTempInsert, then redirects with
 * that GUID and the filter values. Back returns to the sensor or report list page.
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
using TORVINIA.WELTENO.DataStore;
using System.Globalization;

public partial class Report_Wmi_EventForm : System.Web.UI.Page
{
    /// <summary>
    /// Default mask, replaced in Page_Load by the request's sensormask value.
    /// </summary>
    protected string _sensorMask = "*";
    protected int _sensorId;

    protected void Page_PreInit(object sender, EventArgs e)
    {
        // Without the Theme cookie the configured theme stays.
        HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
            this.Page.Theme = themeCookie.Value;
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        // Read on every request, postbacks included, so PrevButton_Click still has the id and
        // mask.
        _sensorId = WebParam.GetIntParamValue("id");
        _sensorMask = WebParam.GetStrParamValue("sensormask");

        // Only the first load sets up the controls; on postbacks they keep the user's choices.
        if (!IsPostBack)
        {
           BeginDate.Culture = System.Globalization.CultureInfo.CurrentCulture;
            BeginDate.SelectedDate = DateTime.Today;


            SelectSensorControl1.SensorMask = _sensorMask;
            // A positive id fixes the selector on that one sensor and locks it; 0 or less leaves
            // it free under the mask.
            if (_sensorId > 0)
            {
                SelectSensorControl1.SensorId = _sensorId;
                SelectSensorControl1.Disabled = true;
            }
            SelectSensorControl1.Refresh();


            InitEventFilter();
        }
    }

    //----------------------------------------------------
    //     Инициализация фильтра событий
    //----------------------------------------------------
    protected DataView EventTypeData
    {
        // читаем из XML-файла таблицу сопоставления
        // читать из файла можно всего 1 раз за работу данного сайта
        get
        {
            string xmlFile = (string)GetLocalResourceObject("EventTypeFile");

            HttpContext context = HttpContext.Current;

            // The cache key is the resource path, so the file is read again only after the cache
            // drops the entry.
            DataView data = (DataView)context.Cache[xmlFile];
            if (data == null)
            {
                string fileName = context.Request.MapPath(xmlFile);
                DataSet ds = new DataSet();
                ds.ReadXml(fileName);
                // Only the first table of the XML file is used.
                data = new DataView(ds.Tables[0]);

                context.Cache[xmlFile] = data;
            }

            return data;
        }
    }

    protected DataView EventLogData
    {
        // читаем из XML-файла таблицу сопоставления
        // читать из файла можно всего 1 раз за работу данного сайта
        get
        {
            string xmlFile = (string)GetLocalResourceObject("EventLogFile");

            HttpContext context = HttpContext.Current;

            DataView data = (DataView)context.Cache[xmlFile];
            if (data == null)
            {
                string fileName = context.Request.MapPath(xmlFile);
                DataSet ds = new DataSet();
                ds.ReadXml(fileName);
                data = new DataView(ds.Tables[0]);

                context.Cache[xmlFile] = data;
            }

            return data;
        }
    }

    // прочитать из таблицы Cache значения, заполнить фильтр
    private void InitEventFilter()
    {
        DataView dv;

        // источники журнала событий
        dv = EventLogData;
        // Select() with no filter returns every row; a DBNull in Name or Value makes the string
        // cast throw.
        foreach (DataRow row in dv.Table.Select())
        {
            EventFileCombo.Items.Add(new Telerik.WebControls.RadComboBoxItem ((string)row["Name"], (string)row["Value"]));
        }

        // выполняемый тип события
        {
            dv = EventTypeData;
            foreach (DataRow row in dv.Table.Select())
            {
                EventTypeCombo.Items.Add(new Telerik.WebControls.RadComboBoxItem((string)row["Name"], (string)row["Value"]));
            }
        }
    }

    protected void OkButton_Click(object sender, EventArgs e)
    {
        // 1) перенести датчики во временную таблицу
        System.Data.DataTable dtCounter = SelectSensorControl1.GetSensorTable();
        // A fresh GUID each click keys this batch of stored sensors and goes into the URL as
        // sensorlist.
        System.Guid guid = System.Guid.NewGuid();
        InsertIntoWebTemp(guid, dtCounter);

        // 2) перейти на страницу отчета
        int reportType;
        // Type 3 is chosen when neither the first nor the second button is checked.
        if (ReportTypeButton1.Checked)
            reportType = 1;
        else
            if (ReportTypeButton2.Checked)
            reportType = 2;
        else
            reportType = 3;

        // The date uses the current culture's short format, so the report page must parse it with
        // the same culture.
        string sUrl = string.Format(
            "EventReport.aspx?sensorlist={0}&reporttype={1}&begin={2}&pcchecked={3}&evtfile={4}&evttype={5}", 
            guid.ToString(), reportType,
            BeginDate.SelectedDate.ToShortDateString(),
            PcCheckBox.Checked ? "true" : "false",
            EventFileCombo.SelectedValue,
            EventTypeCombo.SelectedValue);
        Response.Redirect(sUrl);
    }

    protected void PrevButton_Click(object sender, EventArgs e)
    {
        string url = "../ReportList.aspx";
        // With id 5 and mask "*", this gives ../SensorReport.aspx?sensormask=*&id=5.
        if (_sensorId > 0)
        {
            url = string.Format("../SensorReport.aspx?sensormask={0}&id={1}", _sensorMask, _sensorId);
        }
        else
        {
            url = string.Format("../ReportList.aspx?sensormask={0}&id={1}", _sensorMask, _sensorId);
        }

        Response.Redirect(url, true);
    }

    protected void InsertIntoWebTemp(System.Guid guid, System.Data.DataTable dtCounter)
    {
        System.Data.DataSet ds = new System.Data.DataSet("Sensors");
        // A DataTable can belong to only one DataSet, so this throws if the table already has one.
        // GetXml wraps the rows in a Sensors root.
        ds.Tables.Add(dtCounter);
        string xmlSensors = ds.GetXml();

        System.Data.SqlClient.SqlConnection cn = new System.Data.SqlClient.SqlConnection(GlobalConfig.ConnString);
        try
        {
            cn.Open();
            TORVINIA.WELTENO.DataStore.Sosp.WebTempInsert(cn, guid, xmlSensors);
        }
        finally
        {
            // The finally block closes the connection even when the insert throws.
            cn.Close();
        }
    }
}
