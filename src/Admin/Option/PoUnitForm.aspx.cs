/// <summary>
/// Lets a user add or edit one unit-change record, made of a unit, a change unit, a calculation
/// choice and a numeric value. Page_Load reads the "id" and "new" parameters through WebParam into
/// fields on every request. On first display it either leaves the form as it is for a new record or
/// fills the four inputs from the stored row. On postback, ApplyButton_Click uses the same flag to
/// insert a row or update the row with that id, parsing the calculation and the value from the
/// form.
/// </summary>
public class Admin_Option_PoUnitForm : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {
    #region  Designer generated code 
    //-------------------------------------------------------------
    //
    // Designer generated code is instrumental in setting up the default
    // page interface as well as allowing you to invoke code behind
    // from anywhere within the page.  For more information on
    // the designer code behind interface, see the
    // MSDN article at:
    //
    // http://msdn.microsoft.com/library/default.asp?url=/library/en-us/dnvs05/html/CodeBehindWinWeb.asp
    //
    //--------------------------------------------------------------

    protected Admin_WsUser_RoleManager RoleManager1;
    protected Telerik.WebControls.Tab Tab1;
    protected Telerik.WebControls.RadTabStrip RadTabStrip1;
    protected System.Web.UI.WebControls.Localize Localize3;
    protected Telerik.WebControls.RadComboBox UnitComboBox;
    protected System.Web.UI.WebControls.Localize Localize4;
    protected Telerik.WebControls.RadComboBox ChangeUnitComboBox;
    protected System.Web.UI.WebControls.Localize Localize1;
    protected Telerik.WebControls.RadComboBox CalcComboBox;
    protected System.Web.UI.WebControls.Localize Localize2;
    protected System.Web.UI.WebControls.TextBox ValueTextBox;
    protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
    protected Telerik.WebControls.PageView PageView1;
    protected Telerik.WebControls.RadMultiPage RadMultiPage1;
    protected System.Web.UI.WebControls.Button ApplyButton;
    protected System.Web.UI.WebControls.Button CancelButton;
    protected Telerik.WebControls.RadAjaxManager RadAjaxManager1;
    protected System.Web.UI.WebControls.XmlDataSource XmlUnit;
    protected System.Web.UI.WebControls.XmlDataSource XmlCalc;
    protected System.Web.UI.HtmlControls.HtmlForm form1;
    protected System.Web.Profile.DefaultProfile Profile {
        get {
            return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
        }
    }
    protected ASP.global_asax ApplicationInstance {
        get {
            return ((ASP.global_asax)(this.Context.ApplicationInstance));
        }
    }
    #endregion
    
    
    /// <summary>
    /// Id of the record being edited. It is re-read in each Page_Load because every request gets a
    /// new page instance, so it is set before ApplyButton_Click runs on a postback.
    /// </summary>
    private int _ucId;
    /// <summary>
    /// True only when the "new" parameter is exactly the lowercase "true"; "True" or a missing
    /// value selects edit mode.
    /// </summary>
    private bool _new;


    protected void Page_PreInit(object sender, System.EventArgs e)
    {
        // Runs before themes are applied, which is the latest point a page theme may be set. A
        // request without a "Theme" cookie keeps the configured theme.
        System.Web.HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
            this.Page.Theme = themeCookie.Value;
    }

    protected void Page_Load(object sender, System.EventArgs e)
    {
        _ucId = WebParam.GetIntParamValue("id");
        _new = (WebParam.GetStrParamValue("new") == "true");

        // Inputs are filled only on first display. On postback, view state keeps the user's
        // choices, and reloading here would overwrite the edits before ApplyButton_Click reads
        // them.
        if (!this.IsPostBack)
        {
            if (_new)
            {
                InitNewChangeUnit();
            }
            else
            {
                LoadChangeUnit();
            }
        }
    }

    /// <summary>
    /// Page_Load has already run for this postback, so _new and _ucId hold values from the current
    /// request.
    /// </summary>
    protected void ApplyButton_Click(object sender, System.EventArgs e)
    {
        if (_new)
        {
            CreateChangeUnit();
        }
        else
        {
            UpdateChangeUnit();
        }
    }

    private void InitNewChangeUnit()
    {
    }
    
    private void LoadChangeUnit()
    {
        System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(GlobalConfig.ConnString);

        System.Data.DataSet ds = TORVINIA.WELTENO.DataStore.Sosp.UnitChangeSelectById(conn, _ucId);
        // Any row count other than exactly one, including zero for an unknown id, leaves the form
        // unfilled.
        if (ds.Tables[0].Rows.Count == 1)
        {
            System.Data.DataRow row = ds.Tables[0].Rows[0];
            this.UnitComboBox.SelectedValue = ((string)(row["unit_name"]));
            this.ChangeUnitComboBox.SelectedValue = ((string)(row["unit_name_change"]));
            // The integer column becomes a string so it can match a combo item's value; for
            // example, 2 becomes "2".
            this.CalcComboBox.SelectedValue = ((int)(row["unit_calc"])).ToString();
            // ToString uses the current culture, as Double.Parse does on save. Under a
            // comma-decimal culture, 2.5 shows as "2,5" and still parses back.
            this.ValueTextBox.Text = ((double)(row["unit_value"])).ToString();
        }
    }

    private void CreateChangeUnit()
    {
        System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(GlobalConfig.ConnString);
        try
        {
            string unitName = this.UnitComboBox.SelectedValue;
            string changeUnitName = this.ChangeUnitComboBox.SelectedValue;
            // Both parses run before Open, so a non-numeric entry throws FormatException while the
            // connection is still closed, and the Close in finally then does nothing.
            int unitCalc = System.Int32.Parse(this.CalcComboBox.SelectedValue);
            double unitVal = System.Double.Parse(this.ValueTextBox.Text);
            conn.Open();
            TORVINIA.WELTENO.DataStore.Sosp.UnitChangeInsert(conn,
                null,
                unitName,
                changeUnitName,
                unitCalc,
                unitVal
            );
        }
        finally
        {
            // Closing in finally releases the connection even when parsing or the insert throws.
            conn.Close();
        }
    }

    private void UpdateChangeUnit()
    {
        System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(GlobalConfig.ConnString);
        try {
            
            string unitName = this.UnitComboBox.SelectedValue;
            string changeUnitName = this.ChangeUnitComboBox.SelectedValue;
            int unitCalc = System.Int32.Parse(this.CalcComboBox.SelectedValue);
            // The same culture-dependent parse as on insert, so the text shown by LoadChangeUnit
            // round-trips.
            double unitVal = System.Double.Parse(this.ValueTextBox.Text);
            conn.Open();
            // Same arguments as the insert, with _ucId added to pick the row that is overwritten.
            TORVINIA.WELTENO.DataStore.Sosp.UnitChangeUpdate(conn,
                null,
                _ucId,
                unitName,
                changeUnitName,
                unitCalc,
                unitVal);
        }
        finally
        {
            conn.Close();
        }
    }
}
