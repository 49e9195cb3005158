/*
 * A page for creating or editing an alert. On the first request it loads the alert's name,
 * description and recipient accounts (from its alert_param XML), the alert template's icon and
 * description, and the alerts that can be picked as recipient sources. Recipients live in the
 * RecvList tree between postbacks. The add and delete buttons edit that tree. OkButton turns the
 * tree into parameter XML, saves the alert, records an option-changed notification and returns to
 * the alert list.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Xml;

using System.Data.SqlClient;
using TORVINIA.WELTENO.DataStore;
using Telerik.WebControls;

public partial class Admin_Option_AlertForm : System.Web.UI.Page
{
    /// <summary>
    /// Set on every request from the "action" parameter: only "new" gives insert mode, and any
    /// other value, including none, gives edit mode.
    /// </summary>
    protected bool _editMode;
    protected int _templateId;
    protected int _alertId;

    protected void Page_PreInit(object sender, EventArgs e)
    {
        HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
            this.Page.Theme = themeCookie.Value;
    }

    protected void Page_Load(object sender, EventArgs e)
    {

        // These fields are not persisted, so they are read from the query string on every request,
        // postbacks included; the button handlers depend on them.
        _alertId = WebParam.GetIntParamValue("id", 0);
        _templateId = WebParam.GetIntParamValue("atid");

        if (WebParam.GetStrParamValue("action") == "new")
        {
            _editMode = false;
        }
        else
        {
            _editMode = true;
        }

        // Loading runs only on the first request, so values the user has changed are not
        // overwritten by stored data on postback.
        if (!IsPostBack)
        {
            DataSet dsAlertTemplate;
            SqlConnection sconn = new SqlConnection(GlobalConfig.ConnString);
            if (_editMode)
            {
                //Alert 정보를 읽어온다.
                dsAlertTemplate = Sosp.AlertSelectById(sconn, _alertId);

                // Fields are filled only when exactly one row comes back; otherwise the form stays
                // empty.
                if (dsAlertTemplate.Tables[0].Rows.Count == 1)
                {
                    DataRow dr = dsAlertTemplate.Tables[0].Rows[0];

                    TextBoxName.Text = (string)dr["alert_name"];
                    TextBoxDesc.Text = (string)dr["alert_desc"];

                    //Alert Parameter 정보를 읽어온다.
                    AlertParam ap = new AlertParam((string)dr["alert_param"]);
                    // Each to-account node's "value" attribute becomes one recipient node.
                    foreach (XmlNode xn in ap.GetToAccounts())
                    {
                        RecvList.Nodes.Add(new RadTreeNode(xn.Attributes["value"].Value));
                    }
                }
            }

            //AlertTemplate 정보를 읽어온다.
            dsAlertTemplate = Sosp.AlertTmplateSelectById(sconn, _templateId);
            // The template is looked up in both modes, using the "atid" parameter rather than the
            // alert row's template.
            if (dsAlertTemplate.Tables[0].Rows.Count == 1)
            {
                DataRow dr = dsAlertTemplate.Tables[0].Rows[0];

                //알림 유형 아이콘 이미지 표시
                switch ((Sosp.AlertTemplate)dr["at_id"])
                {
                    case Sosp.AlertTemplate.Email:
                        AlertImage.ImageUrl = "~/Images/Admin/email_32.gif";
                        break;

                    case Sosp.AlertTemplate.Sms:
                        AlertImage.ImageUrl = "~/Images/Admin/sms_32.gif";
                        break;

                    case Sosp.AlertTemplate.WinPopup:
                        AlertImage.ImageUrl = "~/Images/Admin/winpopup_32.gif";
                        break;

                    default:
                        AlertImage.ImageUrl = "~/Images/Admin/alerttmpl_32.gif";
                        break;
                }

                //Alert 제목과 설명
                SubTitleLabel.Text = (string)dr["at_name"];
                // The DescLabel1 resource is a format string whose placeholder receives the
                // template description.
                DescLabel.Text = string.Format((string)GetLocalResourceObject("DescLabel1"), (string)dr["at_desc"]);
            }

            //받는 사람 목록을 바인딩한다.
            RecvComboBoxBind();

        }
    }

    /// <summary>
    /// 수신자 목록을 바인딩한다.
    /// </summary>
    private void RecvComboBoxBind()
    {
        SqlConnection sconn = new SqlConnection(GlobalConfig.ConnString);

        //모든 Alert 정보를 읽어와 같은 AlertTemplate의 Alert만 목록에 추가한다.
        DataSet ds = Sosp.AlertSelectAll(sconn);
        foreach (DataRow dr in ds.Tables[0].Rows)
        {
            int alert_id = (int)dr["alert_id"];
            int at_id = (int)dr["at_id"];
            // For example, when editing alert 5 with template 2, alert 7 of template 2 is listed,
            // while alert 5 itself and alert 8 of template 3 are skipped.
            if (alert_id != _alertId && at_id == _templateId)   // 자기자신과 다른 AlertTemplate의 Alert는 조회하지 않는다.
            {
                RadComboBoxItem rc = new RadComboBoxItem((string)dr["alert_name"], alert_id.ToString());
                RecvComboBox.Items.Add(rc);
            }
        }
    }

    /// <summary>
    /// AddButton 버튼 클릭시 처리.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void AddButton_Click(object sender, System.EventArgs e)
    {
        // With nothing selected, non-empty typed text is added as an account. If the text was
        // edited after a selection, the typed text is added. Otherwise the selected alert's
        // recipients are copied. None of these paths checks for duplicates.
        if (RecvComboBox.SelectedValue == "")
        {
            if (RecvComboBox.Text != "")
            {
                RecvList.Nodes.Add(new RadTreeNode(RecvComboBox.Text));
            }
        }
        else if (RecvComboBox.Text != RecvComboBox.SelectedItem.Text)
        {
            RecvList.Nodes.Add(new RadTreeNode(RecvComboBox.Text));
        }
        else
        {
            //다른 Alert의 계정 목록을 추가한다.
            int alert_id = int.Parse(RecvComboBox.SelectedValue);
            SqlConnection sconn = new SqlConnection(GlobalConfig.ConnString);
            DataSet dsAlert = Sosp.AlertSelectById(sconn, alert_id);
            if (dsAlert.Tables[0].Rows.Count == 1)
            {
                DataRow dr = dsAlert.Tables[0].Rows[0];

                AlertParam ap = new AlertParam((string)dr["alert_param"]);
                foreach (XmlNode xn in ap.GetToAccounts())
                {
                    RecvList.Nodes.Add(new RadTreeNode(xn.Attributes["value"].Value));
                }
            }
        }
    }

    /// <summary>
    /// DelButton 버튼 클릭시 처리.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void DelButton_Click(object sender, System.EventArgs e)
    {
        // Only the selected node is removed; clicking with no selection does nothing.
        if (RecvList.SelectedNode != null)
        {
            RecvList.SelectedNode.Remove();
        }
    }

    /// <summary>
    /// OkButton 버튼 클릭시 처리.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void OkButton_Click(object sender, System.EventArgs e)
    {
        SqlConnection sconn = new SqlConnection(GlobalConfig.ConnString);

        try
        {
            //Param XML 을 만든다.
            AlertParam ap = new AlertParam();
            // Accounts go into the XML in the tree's node order.
            foreach (RadTreeNode tn in RecvList.Nodes)
            {
                ap.AddToAccount(tn.Text);
            }

            sconn.Open();
            if (_editMode)
            {
                Sosp.AlertUpdate(sconn, _alertId, TextBoxName.Text, TextBoxDesc.Text, ap.GetXmlString());
                // The connection is closed before StaNotifyInsert receives it. The finally block
                // closes it again, and closing an already closed SqlConnection has no effect.
                sconn.Close();

                //설정 변경을 알림
                Sosp.StaNotifyInsert(sconn, Sosp.NotifyCode.OptionChanged, 0, WebUser.CurrentUser.Account);
            }
            else
            {
                Sosp.AlertInsert(sconn, TextBoxName.Text, TextBoxDesc.Text, ap.GetXmlString(), _templateId);
                sconn.Close();

                //설정 변경을 알림
                Sosp.StaNotifyInsert(sconn, Sosp.NotifyCode.OptionChanged, 0, WebUser.CurrentUser.Account);
            }
        }
        finally
        {
            sconn.Close();
        }

        // Runs only after a successful save, since an exception skips it. It returns the list's
        // "page" parameter, defaulting to "0", and ends the response.
        Response.Redirect("AlertList.aspx?page=" + WebParam.GetStrParamValue("page", "0"), true);
    }
}
