/*
 * Shows one problem record chosen by the pid query value and lets the user mark it reviewed with a
 * comment. Page_Load reads the query values into fields on every request. On the first request
 * LoadProblemDetail fills the labels from the first returned row and stores the sensor id and
 * occurrence time, which ActionGrid_NeedDataSource then uses to load the matching action log.
 * ApplyButton_Click saves the review when the box is ticked, then either closes the popup or
 * returns to Problems.aspx with the list's type, id and page index.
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
using Telerik.WebControls;
using TORVINIA.WELTENO;
using TORVINIA.WELTENO.DataStore;

public partial class View_Problem_ProblemDetail: System.Web.UI.Page
{
    #region protected variables
    /// <summary>
    /// Read from the type query value and only handed back to the list page in the redirect.
    /// </summary>
    protected string _type;

    protected int        _problemId;
    /// <summary>
    /// From pidx, so the redirect returns the user to the same list page.
    /// </summary>
    protected int        _pageNo;
    protected bool       _popup;

    /// <summary>
    /// Read from the id query value and, like _type, only passed back in the redirect.
    /// </summary>
    protected int        _id;
    /// <summary>
    /// Set by LoadProblemDetail and read by the grid handler; until then they hold 0 and
    /// DateTime.MinValue.
    /// </summary>
    protected int        _sensorId;
    protected DateTime   _problemTime;
    #endregion

    #region Page event handlers
    protected void Page_PreInit(Object sender, EventArgs e)
    {
        // The theme has to be set in PreInit, before controls are built; without the Theme cookie
        // the configured theme stays.
        HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
            this.Page.Theme = themeCookie.Value;
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        _type       = WebParam.GetStrParamValue("type");
        _problemId  = WebParam.GetIntParamValue("pid", 0);
        _id         = WebParam.GetIntParamValue("id", 0);
        _pageNo     = WebParam.GetIntParamValue("pidx", 0);
        // The comparison is exact, so "True" or "1" leave the page in normal mode.
        _popup      = WebParam.GetStrParamValue("popup")=="true";

        if (!IsPostBack)
        {
            if (_popup)
            {
                // A popup closes itself after Apply, so the way back to the list is hidden.
                ListButton.Visible = false;
            }
            LoadProblemDetail();
        }
    }

    private void LoadProblemDetail()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet problemSet = Sosp.ProblemSelectById2(
            conn,
            _problemId
        );
        // With no matching row, every control keeps the text it has in the markup.
        if (problemSet.Tables[0].Rows.Count>0)
        {
            DataRow problemRow = problemSet.Tables[0].Rows[0];

            _sensorId = (int)problemRow["s_id"];
            string deviceName = (string)problemRow["device_name"];
            string sensorName = (string)problemRow["sensor_name"];
            _problemTime = (DateTime)problemRow["occur_time"];

            // Only the value 1 counts as reviewed; any other number shows the not-reviewed state.
            bool reviewed     = (int)problemRow["reviewed"] == 1;
            string problemVar = (string)problemRow["problem_var"];
            string problemDesc= (string)problemRow["problem_desc"];
            string ruleName   = (string)problemRow["rule_name"];
            string ruleScript = (string)problemRow["rule_script"];
            // Reviewer and comment may be null in the row and fall back to empty text, while the
            // other columns are cast directly.
            string reviewer   = Sosp.IsNull(problemRow["reviewer"],"");
            string reviewComment = Sosp.IsNull(problemRow["review_comment"], "");

            TitleLabel.Text    = (string)GetLocalResourceObject("TitleText");
            OccurTimeLabel.Text = _problemTime.ToString();

            if (reviewed)
            {
                ReviewLabel.Text     = (string)GetLocalResourceObject("ReviewText");
                ReviewImage.ImageUrl = "../../Images/View/Problem/reviewed.gif";
                // The review time may be null, so its label is shown only when a time is stored.
                if (!Sosp.IsNull(problemRow["review_time"]))
                {
                    ReviewTimeLabel.Text = String.Format("({0})",
                        (DateTime)problemRow["review_time"]);
                    ReviewTimeLabel.Visible = true;
                }
                // Apply saves only when this box is ticked, so hiding it means an already reviewed
                // problem is not saved again.
                ReviewCheckBox.Visible = false;

            }
            else
            {
                ReviewLabel.Text     = (string)GetLocalResourceObject("NotReviewText");
                ReviewImage.ImageUrl = "../../Images/View/Problem/notreviewed.gif";
                ReviewTimeLabel.Visible = false;
                ReviewCheckBox.Visible = true;
            }

            DeviceLabel.Text     = HttpUtility.HtmlEncode(deviceName);
            SensorLabel.Text     = HttpUtility.HtmlEncode(sensorName);
            VarLabel.Text        = HttpUtility.HtmlEncode(problemVar);
            DescLabel.Text       = HttpUtility.HtmlEncode(problemDesc);
            RuleNameLabel.Text   = HttpUtility.HtmlEncode(ruleName);
            RuleScriptTextBox.Text = ruleScript;
            CommentTextBox.Text  = reviewComment;
            ReviewerLabel.Text   = HttpUtility.HtmlEncode(reviewer);
        }
    }

    /// <summary>
    /// Escapes angle brackets, turns each tab into two spaces and each newline into a break, so
    /// "a&lt;b\n" becomes "a&amp;lt;b&lt;br&gt;".
    /// </summary>
    private string ConvertToHtml(string ruleScript)
    {
        ruleScript = ruleScript.Replace(">", "&gt;");
        ruleScript = ruleScript.Replace("<", "&lt;");
        ruleScript = ruleScript.Replace("\t", "&nbsp;&nbsp;");
        return ruleScript.Replace("\n", "<br>");
    }
    #endregion

    #region ActionGrid event handlers
    protected void ActionGrid_NeedDataSource(object source, Telerik.WebControls.GridNeedDataSourceEventArgs e)
    {
        // The action log is bound only on the first request; on a postback no data source is set
        // here.
        if (!IsPostBack)
        {
            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
            DataSet actionSet  = Sosp.ActionLogSelectByProblemTime(
                conn,
                _sensorId,
                _problemTime
            );
            ActionGrid.DataSource = actionSet;
        }
    }
    #endregion

    #region Button event handlers
    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        if (ReviewCheckBox.Checked)
        {
            // For the account "ops" the stored reviewer is "Web/ops".
            string reviewer = "Web/"+WebUser.CurrentUser.Account;
            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
            try
            {
                conn.Open();
                Sosp.ProblemUpdateReviewed(
                    conn,
                    null,
                    _problemId,
                    1,
                    reviewer,
                    CommentTextBox.Text);
            }
            finally
            {
                // The connection is closed even when the update throws.
                conn.Close();
            }
        }

        if (_popup)
        {
            string script = "window.close();";
            // The script runs when the returned page loads; the key check keeps it from being
            // registered twice.
            if (!ClientScript.IsClientScriptBlockRegistered(this.GetType(), "clientScript"))
            {
                ClientScript.RegisterClientScriptBlock(this.GetType(), "clientScript", script, true);
            }
        }
        else
        {
            // With type "x", id 5 and page 2 the target is
            // Problems.aspx?type=x&id=5&pidx=2&back=true, and the request ends here.
            Response.Redirect(String.Format("Problems.aspx?type={0}&id={1}&pidx={2}&back=true", _type, _id, _pageNo), true);
        }
    }
    #endregion
}
