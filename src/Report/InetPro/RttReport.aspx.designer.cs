public partial class Report_InetPro_RttReport
{
    protected System.Web.UI.WebControls.Localize Localize1;
    protected System.Web.UI.WebControls.Localize Localize2;
    protected System.Web.UI.WebControls.Label LabelTerm;
    protected System.Web.UI.WebControls.PlaceHolder PlaceHolder1;
    protected System.Web.UI.HtmlControls.HtmlForm form1;
}
