public partial class Report_Common_PortTransReport
{
    protected global::System.Web.UI.WebControls.Label LabelTerm;
    protected global::System.Web.UI.WebControls.Localize Localize1;
    protected global::System.Web.UI.WebControls.PlaceHolder PlaceHolder1;
}
