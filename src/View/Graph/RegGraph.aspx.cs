/*
 * Shows one of the signed-in admin's saved counter graphs over a date range. Page_Load reads id,
 * begin, end and popup from the query string and uses IsOwnGraph to check that the id is among the
 * current user's graphs, redirecting to the role error page if not. On the first request it sets
 * the title and the date pickers, then draws through DrawCounterChart, which apply postbacks also
 * call. RealtimeButton saves the chart's selected counters as XML under a new GUID.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using TORVINIA.WELTENO.DataStore;

public class View_Graph_RegGraph : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected System.Web.UI.WebControls.Image Image1;
    protected Localize Localize1;
    protected Label TitleLabel;
    protected System.Web.UI.WebControls.Image Image2;
    protected Localize Localize2;
    protected Localize Localize3;
    protected Telerik.WebControls.RadDatePicker BeginDatePicker;
    protected Telerik.WebControls.RadDatePicker EndDatePicker;
    protected Button ApplyButton;
    protected Help_HelpButtonControl HelpButtonControl1;
    protected Button RegAddCounterButton;
    protected Button RealtimeButton;
    protected Button NewOpenButton;
    protected Button GotoListButton;
    protected Panel Panel1;
    protected View_Graph_RegCounterChartControl CounterChart;
    protected TextBox RtGraphIdTextBox;
    protected Telerik.WebControls.RadAjaxManager RadAjaxManager1;
    protected HtmlForm form1;

    protected int _graphId;
    protected DateTime _begin;
    protected DateTime _end;
    protected bool _popup;
    protected string _browser;

    protected System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile) this.Context.Profile; }
    }
    protected ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax) this.Context.ApplicationInstance; }
    }

    protected void Page_PreInit(object sender, EventArgs e)
    {
        // 테마를 쿠키특성들에서 읽어들여 적용   
        HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
        {
            Page.Theme = themeCookie.Value;
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // 브라우저가 IE가 아니면 실시간 차트 버튼은 비활성화
        HttpBrowserCapabilities browser = Request.Browser;
        _browser = browser.Browser;

        if (_browser != "IE")
        {
            RealtimeButton.Enabled = false;
        }

        // 쿼리 인자 가져옴
        _graphId = WebParam.GetIntParamValue("id");
        // Today is the fallback for both dates, so with neither given the chart covers just today,
        // because DrawCounterChart extends the end by a day.
        _begin = WebParam.GetDateParamValue("begin", DateTime.Today);
        _end = WebParam.GetDateParamValue("end", DateTime.Today);
        // Only the exact lowercase text "true" turns popup mode on; "True" or an absent value
        // leaves it off.
        _popup = WebParam.GetStrParamValue("popup") == "true";

        // Ownership is checked on the first request below and again on each postback, which reuses
        // the chart set up then and redraws from the picker values.
        if (IsPostBack && !IsOwnGraph(_graphId, out _))
        {
            Response.Redirect("~/RoleError.aspx");
        }
        if (!IsPostBack)
        {
            string graphName;

            if (IsOwnGraph(_graphId, out graphName))
            {
                // 제목
                TitleLabel.Text = graphName;

                // 기간, 옵션 초기화
                InitFilterUI();

                // 차트 그림
                DrawCounterChart();
            }
            else
            {
                Response.Redirect("~/RoleError.aspx");
            }
        }
    }

    /// <summary>
    /// Loads every graph owned by the current web user, then filters them in memory; the parameter
    /// hides the field of the same name. When no row matches, graphName is set to an empty string.
    /// </summary>
    private bool IsOwnGraph(int _graphId, out string graphName)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Sosp.CounterGraphSelectByWebAdmin(conn, WebUser.CurrentUser.ID);

        // The id is an int, so the filter expression is purely numeric, for example "gp_id=42".
        DataRow[] rows = ds.Tables[0].Select(string.Format("gp_id={0}", _graphId));

        if (rows.Length > 0)
        {
            graphName = (string)rows[0]["gp_name"];
            return true;
        }
        graphName = "";
        return false;
    }

    private void InitFilterUI()
    {
        BeginDatePicker.Culture = System.Globalization.CultureInfo.CurrentCulture;
        EndDatePicker.Culture = System.Globalization.CultureInfo.CurrentCulture;

        BeginDatePicker.SelectedDate = _begin;
        EndDatePicker.SelectedDate = _end;

        // Popup mode hides the panel here and also makes the chart read-only in DrawCounterChart.
        if (_popup)
        {
            // Panel 숨김
            Panel1.Visible = false;
        }
    }

    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        DrawCounterChart();
    }

    private void RefreshButton_Click(object sender, EventArgs e)
    {
        DrawCounterChart();
    }

    protected void RealtimeButton_Click(object sender, EventArgs e)
    {
        // 임시 아이디 생성
        System.Guid tempGraphId = System.Guid.NewGuid();

        // 선택된 카운터만 있는 테이블 가져옴
        DataTable table = CounterChart.SelectedCounterTable;

        // 테이블을 데이터셋에 할당, 그리고 Xml로 변환
        DataSet ds = new DataSet("Counters");
        ds.Tables.Add(table);
        // The XML root element takes the DataSet name, "Counters", and holds one element per
        // selected counter row.
        string graphXml = ds.GetXml();

        // 임시 테이블에 삽입
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        // The finally block closes the connection even if Open or the insert throws.
        try
        {
            conn.Open();
            Sosp.WebTempInsert(conn, tempGraphId, graphXml);
        }
        finally
        {
            conn.Close();
        }

        // 새창 열도록 텍스트박스에 저장함
        RtGraphIdTextBox.Text = tempGraphId.ToString();
    }

    private void DrawCounterChart()
    {
        CounterChart.GraphID = _graphId;
        CounterChart.BeginDate = BeginDatePicker.SelectedDate;
        // Adding a day makes the picked end date count in full. If begin and end are the same day,
        // the chart spans 24 hours from that midnight.
        CounterChart.EndDate = EndDatePicker.SelectedDate.AddDays(1);

        CounterChart.ReadOnly = _popup; 
        CounterChart.DrawChart();
    }
}
