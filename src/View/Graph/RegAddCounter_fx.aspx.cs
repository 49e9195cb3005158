/*
 * Adds the counters picked in the SelectSensorCounter control to the graph named by the "id"
 * request parameter. Page_Load reads that id on every request and refreshes the selector only on
 * the first load. On apply, each selected counter's scale is read from a lookup chosen by its
 * type. A graph line is then inserted in red with that scale. Firefox clients then get a script
 * that calls RefreshOpener and closes the window.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Drawing;
using System.Data.SqlClient;
using TORVINIA.WELTENO.DataStore;

public partial class View_Graph_RegAddCounter_fx : System.Web.UI.Page
{
    /// <summary>
    /// Set on every request in Page_Load, so postback handlers such as ApplyButton_Click can use
    /// the graph id.
    /// </summary>
    protected int _graphId;


    protected void Page_PreInit(object sender, EventArgs e)
    {
        // Without the Theme cookie the configured theme stays. Themes can only be set before
        // PreInit ends.
        HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
            Page.Theme = themeCookie.Value;
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Read before the postback check so the id is also there when the apply button posts back.
        _graphId = WebParam.GetIntParamValue("id");

        // Refresh runs only on the first load; on postbacks the control's existing state is left
        // as it is.
        if (!IsPostBack)
            SelectSensorCounter.Refresh();
    }


    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        DataTable counterTable = SelectSensorCounter.SelectedCounterTable;
        // With no selection nothing is inserted and no close script is registered.
        if (counterTable == null)
            return;

        foreach (DataRow counterRow in counterTable.Rows)
        {
            int counterId = (int)counterRow["counter_id"];
            string counterType = (string)counterRow["counter_type"];
            // Every new line starts red; only the scale comes from the counter's record.
            int lineColor = ColorTranslator.ToWin32(Color.Red);
            // The default of 1 is never inserted: each case overwrites it before inserting, and
            // skips the insert when no record is found.
            double lineScale = 1;

            // One connection per selected counter, closed in the finally block even when a lookup
            // or insert throws.
            SqlConnection sqlConnection = new SqlConnection(GlobalConfig.ConnString);

            try
            {
                sqlConnection.Open();

                DataSet ds;

                // Types not matched by any case are skipped without an insert. For example, a
                // "highperf" counter whose perf_scale is 0.5 gets a line with scale 0.5 and color
                // red.
                switch (counterType)
                {
                    case "highperf":
                        ds = Sosp.WmiHighPerfSelectById(sqlConnection, counterId);
                        // When the id matches no record, this counter is skipped silently and the
                        // loop goes on.
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            DataRow counterHighPerfRow = ds.Tables[0].Rows[0];

                            lineScale = (double)counterHighPerfRow["perf_scale"];

                            Sosp.CounterGraphPerfInsert(sqlConnection, _graphId, counterId,
                                lineScale, lineColor);
                        }

                        break;

                    case "property":
                        ds = Sosp.WmiPropertySelectById(sqlConnection, counterId);
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            DataRow counterPropertyRow = ds.Tables[0].Rows[0];

                            lineScale = (double)counterPropertyRow["prop_scale"];

                            Sosp.CounterGraphPropInsert(sqlConnection, _graphId, counterId,
                                lineScale, lineColor);
                        }
                        break;

                    case "snmpget":
                        ds = Sosp.SnmpGetSelectById(sqlConnection, counterId);
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            DataRow counterSnmpRow = ds.Tables[0].Rows[0];

                            lineScale = (double)counterSnmpRow["snmp_scale"];

                            Sosp.CounterGraphSnmpInsert(sqlConnection, _graphId, counterId,
                                lineScale, lineColor);
                        }
                        break;

                        case "internet":
                        ds = Sosp.InternetProtocolSelectById(sqlConnection, counterId);
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            DataRow counterProtocolRow = ds.Tables[0].Rows[0];

                            lineScale = (double)counterProtocolRow["ip_scale"];

                            Sosp.CounterGraphInetpInsert(sqlConnection, _graphId, counterId,
                                lineScale, lineColor);
                        }
                        break;
                }

            }
            finally
            {
                sqlConnection.Close();
            }
        }

        /*
            * FireFox workaround.
            */
        var browser = Request.Browser;
        // Only Firefox gets the script; other browsers keep the window open after the postback.
        if (browser.Browser == "Firefox")
        {
            string clientScript = "<script language=JavaScript>RefreshOpener(); window.close();</script>";
            // The fixed key keeps the block from being emitted twice in one response.
            if (!IsClientScriptBlockRegistered("clientScript"))
                RegisterClientScriptBlock("clientScript", clientScript);
        }
    }
}
