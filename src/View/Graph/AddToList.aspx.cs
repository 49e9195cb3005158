/*
 * Creates a named graph list from counters that an earlier page stored as a DataTable in session,
 * under the key given by the "id" request parameter. Apply inserts the list and links it to the
 * current user in one transaction, then adds one entry per table row and removes the session
 * entry. Cancel only removes the session entry. The theme is taken from a cookie before the page
 * builds its controls.
 */
using System;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using TORVINIA.WELTENO.DataStore;

public class View_Graph_AddToList : System.Web.UI.Page
{
    protected Telerik.WebControls.Tab Tab1;
    protected Telerik.WebControls.RadTabStrip RadTabStrip1;
    protected Localize Localize3;
    protected Localize Localize1;
    protected TextBox TextBoxName;
    protected RequiredFieldValidator RequiredFieldValidator1;
    protected Localize Localize2;
    protected TextBox TextBoxDesc;
    protected Telerik.WebControls.PageView PageView1;
    protected Telerik.WebControls.RadMultiPage RadMultiPage1;
    protected Button ApplyButton;
    protected Button CancelButton;
    protected Telerik.WebControls.RadAjaxManager RadAjaxManager1;
    protected HtmlForm form1;

    protected string _name = "";

    /// <summary>
    /// Theme can only be set during PreInit, so this cannot move to Page_Load.
    /// </summary>
    protected void Page_PreInit(Object sender, EventArgs e)
    {
        // Without the Theme cookie the configured theme stays.
        HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
            this.Page.Theme = themeCookie.Value;
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        _name = WebParam.GetStrParamValue("name");
        // The "name" parameter prefills the box only on the first request, so text the user typed
        // survives postbacks.
        if (!this.IsPostBack)
        {
            this.TextBoxName.Text = this._name;
        }

    }

    protected void CancelButton_Click(object sender, EventArgs e)
    {
        String sessionId = WebParam.GetStrParamValue("id");
        DataTable dt = (DataTable)System.Web.HttpContext.Current.Session[sessionId];
        // A missing or expired session entry leaves nothing to remove.
        if (dt != null)
        {
            System.Web.HttpContext.Current.Session.Remove(sessionId);
        }
        return;
    }
    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        String sessionId = WebParam.GetStrParamValue("id");
        DataTable dt = (DataTable)System.Web.HttpContext.Current.Session[sessionId];
        // With no table in session there is nothing to add, so the response just closes the
        // window; the key stops the script from being registered twice in one request.
        if (dt == null)
        {
            String clientScript = "<script language='JavaScript'>window.close();</script>";
            if (!IsClientScriptBlockRegistered("clientScript"))
            {
                RegisterClientScriptBlock("clientScript", clientScript);
            }          
            return;
        }

        //create new list
        //insert each items to the list


        String listName = this.TextBoxName.Text;
        String listDesc = this.TextBoxDesc.Text;
        int listId = 0;

        SqlTransaction trans = null;
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        try
        {
            conn.Open();
            trans = conn.BeginTransaction();

            // listId is filled by this call through out; if the insert throws, the error is passed
            // on after the rollback and no counter is written.
            Sosp.CounterGraphInsert(conn, trans, listName, listDesc, out listId);
            Sosp.WebAdminGraphInsert(conn, trans, WebUser.CurrentUser.ID, listId);
            trans.Commit();
        }
        catch (SqlException)
        {
            trans.Rollback();
            throw;
        }
        finally
        {
            conn.Close();
        }

        // Counters are added after the commit, each on its own connection and outside the
        // transaction, so if one row fails, the list and any rows already inserted stay.
        AddCounters2Graph(listId, dt);

        // Reached only when every row was added; an exception leaves the session table in place.
        System.Web.HttpContext.Current.Session.Remove(sessionId);
    }

    /// <summary>
    /// For each row, the counter is looked up by its type and id, and the entry is inserted with
    /// that counter's stored scale and the row's colour; the row's colour and the scale are cast
    /// straight to int and double.
    /// </summary>
    protected void AddCounters2Graph(int graphId, DataTable dtCounter)
    {
        //insert rows into Counter_Graph

        foreach (DataRow row in dtCounter.Rows)
        {
            int counter_id = (int)row["counter_id"];
            String counter_type = (String)row["counter_type"];
            // ToWin32 packs the colour as red, green and blue bytes, lowest byte first, and drops
            // alpha: 0xFF112233 becomes 0x332211.
            Color counter_color = Color.FromArgb((int)row["counter_color"]);
            int colorid = ColorTranslator.ToWin32(counter_color);

            DataSet dsCounter = new DataSet();
            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

            try
            {
                conn.Open();

                // An unrecognised counter_type matches no case and the row is skipped without
                // error.
                switch (counter_type)
                {
                    case "highperf":
                        dsCounter = Sosp.WmiHighPerfSelectById(conn, counter_id);
                        // A counter id with no row in the lookup table is skipped rather than
                        // inserted with a default scale.
                        if (dsCounter.Tables[0].Rows.Count > 0)
                        {
                            DataRow rowCounter = dsCounter.Tables[0].Rows[0];
                            Sosp.CounterGraphPerfInsert(conn, graphId, counter_id, (double)rowCounter["perf_scale"], colorid);
                        }
                        break;
                    case "property":
                        dsCounter = Sosp.WmiPropertySelectById(conn, counter_id);
                        if (dsCounter.Tables[0].Rows.Count > 0)
                        {
                            DataRow rowCounter = dsCounter.Tables[0].Rows[0];
                            Sosp.CounterGraphPropInsert(conn, graphId, counter_id, (double)rowCounter["prop_scale"], colorid);
                        }
                        break;
                    case "snmpget":
                        dsCounter = Sosp.SnmpGetSelectById(conn, counter_id);
                        if (dsCounter.Tables[0].Rows.Count > 0)
                        {
                            DataRow rowCounter = dsCounter.Tables[0].Rows[0];
                            Sosp.CounterGraphSnmpInsert(conn, graphId, counter_id, (double)rowCounter["snmp_scale"], colorid);
                        }
                        break;
                    case "internet":
                        dsCounter = Sosp.InternetProtocolSelectById(conn, counter_id);
                        if (dsCounter.Tables[0].Rows.Count > 0)
                        {
                            DataRow rowCounter = dsCounter.Tables[0].Rows[0];
                            Sosp.CounterGraphInetpInsert(conn, graphId, counter_id, (double)rowCounter["ip_scale"], colorid);
                        }
                        break;
                }
            }
            finally
            {
                // Each row opens and closes its own connection, so a failure on one row still
                // closes that row's connection before the exception leaves the loop.
                conn.Close();
            }
        }
    }
}
