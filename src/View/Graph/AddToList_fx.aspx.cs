/*
 * Saves a set of selected counters as a new named graph. The page reads a DataTable of counters
 * from the session, under the key given by the "id" query parameter. Apply inserts the graph and
 * its link to the user in one transaction, then adds each counter row to that graph and drops the
 * session entry. Cancel only drops the entry. In Firefox, both buttons then emit a script that
 * closes the window.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;
using TORVINIA.WELTENO.DataStore;

public partial class View_Graph_AddToList_fx : System.Web.UI.Page
{
    /// <summary>
    /// Default graph name from the "name" query parameter, reread on every request.
    /// </summary>
    protected string _name = "";

    protected void Page_PreInit(object sender, EventArgs e)
    {
        // Without the Theme cookie the configured theme stays.
        HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
            Page.Theme = themeCookie.Value;
    }

    protected void Page_Load(object sender, EventArgs e)
    {
		_name = WebParam.GetStrParamValue("name");

        if (!IsPostBack)
        {
            // The box is filled only on the first request, so a name the user typed survives the
            // postback that Apply triggers.
            TextBoxName.Text = _name;
        }
    }



    protected void CancelButton_Click(object sender, EventArgs e)
    {
        // remove the session of counters
        string sessId = WebParam.GetStrParamValue("id");
        // The session key comes from the "id" query parameter, and the cast expects whatever is
        // stored there to be a DataTable.
        DataTable dtCounter = (DataTable)HttpContext.Current.Session[sessId];
        if (dtCounter != null) HttpContext.Current.Session.Remove(sessId);

        // close the window if Firefox
        HttpBrowserCapabilities browserCapabilities = Request.Browser;
        if (browserCapabilities.Browser == "Firefox")
        {
            string strScript = "<script language=JavaScript>window.close();</script>";
            // The shared key "clientScript" keeps the close script from being registered twice in
            // one response.
            if (!IsClientScriptBlockRegistered("clientScript"))
            {
                RegisterClientScriptBlock("clientScript", strScript);
            }
        }
    }

    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        // get the session of counters
        string sessId = WebParam.GetStrParamValue("id");
        DataTable dtCounter = (DataTable)HttpContext.Current.Session[sessId];
        // With no selection left in the session there is nothing to insert, so the window is
        // closed and no graph is created.
        if (dtCounter == null)
        {
            string strScript = "<script language='JavaScript'>window.close();</script>";
            if (!IsClientScriptBlockRegistered("clientScript"))
            {
                RegisterClientScriptBlock("clientScript", strScript);
            }
            return;
        }

        string graphName = TextBoxName.Text;
        string graphDesc = TextBoxDesc.Text;

        // Filled by CounterGraphInsert through its out parameter and then used as the graph key
        // for every counter insert.
        int newGraphId = 0;

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        SqlTransaction tr = null;
        try
        {
            conn.Open();
            tr = conn.BeginTransaction();
            Sosp.CounterGraphInsert(conn, tr, graphName, graphDesc, out newGraphId);
            // Links the new graph to the signed-in user inside the same transaction, so both rows
            // are committed together or not at all.
            Sosp.WebAdminGraphInsert(conn, tr, WebUser.CurrentUser.ID, newGraphId);            
            tr.Commit();
        }
        catch (SqlException ex)
        {
            // Only a SqlException rolls back; the error is then passed on, so no counter is added
            // and the selection stays in the session.
            tr.Rollback();
            throw;
        }
        finally
        {
            conn.Close();
        }

        // Runs after the commit and outside the transaction, with each counter on its own
        // connection. If it throws, the graph stays saved with only the counters added so far.
        AddCounters2Graph(newGraphId, dtCounter);

        // remove the sesion
        HttpContext.Current.Session.Remove(sessId);

        // close the window if Firefox
        HttpBrowserCapabilities browserCapabilities = Request.Browser;
        if (browserCapabilities.Browser == "Firefox")
        {
            string strScript = "<script language=JavaScript>window.close();</script>";
            if (!IsClientScriptBlockRegistered("clientScript"))
            {
                RegisterClientScriptBlock("clientScript", strScript);
            }
        }
    }

    /// <summary>
    /// Adds each selected counter row to graph graphId. The counter_type column picks which lookup
    /// and insert pair is used, and the counter's stored scale is copied into the graph entry. Rows
    /// with an unlisted type, or whose counter is no longer found, are skipped without error.
    /// </summary>
    protected void AddCounters2Graph(int graphId, DataTable dtCounter)
    {
        int counterId;
        string counterType;
        System.Drawing.Color color;
        int colorId;
        DataSet ds;

        SqlConnection conn;
        DataRow r;

        foreach (DataRow dr in dtCounter.Rows)
        {
            counterId = (int)dr["counter_id"];
            counterType = (string)dr["counter_type"];
            // counter_color holds an ARGB integer. ToWin32 drops alpha and packs it as red |
            // green<<8 | blue<<16, so opaque blue 0xFF0000FF becomes 0x00FF0000, which is
            // 16711680.
            color = System.Drawing.Color.FromArgb((int)dr["counter_color"]);
            colorId = System.Drawing.ColorTranslator.ToWin32(color);

            // A new connection is opened for each row and closed in finally, even if a lookup or
            // insert throws.
            conn = new SqlConnection(GlobalConfig.ConnString);
            try
            {
                conn.Open();

                switch (counterType)
                {
                    case "highperf":
                        ds = Sosp.WmiHighPerfSelectById(conn, counterId);
                        // Only the first returned row is used.
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            r = ds.Tables[0].Rows[0];
                            Sosp.CounterGraphPerfInsert(conn, graphId, counterId, (double)r["perf_scale"], colorId);
                        }
                        break;

                    case "property":
                        ds = Sosp.WmiPropertySelectById(conn, counterId);
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            r = ds.Tables[0].Rows[0];
                            Sosp.CounterGraphPropInsert(conn, graphId, counterId, (double)r["prop_scale"], colorId);
                        }
                        break;

                    case "snmpget":
                        ds = Sosp.SnmpGetSelectById(conn, counterId);
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            r = ds.Tables[0].Rows[0];
                            Sosp.CounterGraphSnmpInsert(conn, graphId, counterId, (double)r["snmp_scale"], colorId);
                        }
                        break;

                    case "internet":
                        ds = Sosp.InternetProtocolSelectById(conn, counterId);
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            r = ds.Tables[0].Rows[0];
                            Sosp.CounterGraphInetpInsert(conn, graphId, counterId, (double)r["ip_scale"], colorId);
                        }
                        break;

                    default:
                        break;
                }
            }
            finally
            {
                conn.Close();
            }
        }

    }


}
