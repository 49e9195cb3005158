public partial class Option_Options
{
    protected Admin_WsUser_RoleManager RoleManager1;
    protected System.Web.UI.WebControls.Image Image1;
    protected System.Web.UI.WebControls.Localize Localize1;
    protected Telerik.WebControls.Tab Tab1;
    protected Telerik.WebControls.Tab Tab2;
    protected Telerik.WebControls.Tab Tab3;
    protected Telerik.WebControls.Tab Tab4;
    protected Telerik.WebControls.RadTabStrip RadTabStrip1;
    protected Option_PoEmail PoEmail1;
    protected Telerik.WebControls.PageView PageView1;
    protected Option_PoSms PoSms1;
    protected Telerik.WebControls.PageView PageView2;
    protected Option_PoArchive PoArchive1;
    protected Telerik.WebControls.PageView PageView3;
    protected Option_PoSchedule PoSchedule1;
    protected Telerik.WebControls.PageView PageView4;
    protected Telerik.WebControls.RadMultiPage RadMultiPage1;
    protected System.Web.UI.HtmlControls.HtmlForm form1;
}
